// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem7 : IVisualElem6
    {
        event VisualElementHotkeyConfigurationChangedEventHandler HotkeysChanged;

        void SetHotkeysInformation(object availableKeysProvider, object hotkeysConfig);
    }
}
