// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem7 : PELTELOR.ElreVia.VisualElem.IVisualElem6
    {
        event PELTELOR.ElreVia.VisualElem.VisualElementHotkeyConfigurationChangedEventHandler HotkeysChanged;

        void Update(PELTELOR.ElreVia.Core.VisualUpdateFlags paintCommandData);

        void SetHotkeysInformation(object availableKeysProvider, object hotkeysConfig);
    }
}
