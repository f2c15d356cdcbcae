// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeysConfiguration
    {
        IList<IHotkeyInput> ConfiguredHotkeys { get; }

        IHotkeyActionFactory ActionFactory { get; }

        long IdRangeMask { get; }

        void SetHotkeyInputId(IHotkeyInput newInput, long hotkeyInputId);

        IHotkeyInput InsertHotkeyAt(int iInsertIndex, IHotkeyInput input);

        IHotkeyInput CreateHotkey(string newCanonicalKeyName, HotkeyModifiers newKewModifiers, bool newReactToKeyDown, IHotkeyAction newInputAction, int newVisualizationElementId);

        IHotkeyInput AddHotkeyInput(IHotkeyInput hotkey);

        void RemoveHotkeyInput(long hotkeyInputId);

        IHotkeyInput GetHotkey(long id);

        IHotkeyInput RemoveHotkeyAt(int iOldIndex);
    }
}
