// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeysConfiguration
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.VisualObject.IHotkeyInput> ConfiguredHotkeys { get; }

        PELTELOR.ElreVia.VisualEditor.Hotkeys.IHotkeyActionFactory ActionFactory { get; }

        long IdRangeMask { get; }

        void SetHotkeyInputId(PELTELOR.ElreVia.VisualObject.IHotkeyInput newInput, long hotkeyInputId);

        PELTELOR.ElreVia.VisualObject.IHotkeyInput InsertHotkeyAt(int iInsertIndex, PELTELOR.ElreVia.VisualObject.IHotkeyInput input);

        PELTELOR.ElreVia.VisualObject.IHotkeyInput CreateHotkey(string newCanonicalKeyName, PELTELOR.ElreVia.VisualObject.HotkeyModifiers newKewModifiers, bool newReactToKeyDown, PELTELOR.ElreVia.VisualObject.IHotkeyAction newInputAction, int newVisualizationElementId);

        PELTELOR.ElreVia.VisualObject.IHotkeyInput AddHotkeyInput(PELTELOR.ElreVia.VisualObject.IHotkeyInput hotkey);

        void RemoveHotkeyInput(long hotkeyInputId);

        PELTELOR.ElreVia.VisualObject.IHotkeyInput GetHotkey(long id);

        PELTELOR.ElreVia.VisualObject.IHotkeyInput RemoveHotkeyAt(int iOldIndex);
    }
}
