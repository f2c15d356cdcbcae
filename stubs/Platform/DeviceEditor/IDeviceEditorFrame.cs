// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame : PELTELOR.ElreVia.Core.Views.IView
    {
        IEditor Editor { get; }

        IDeviceObject GetDeviceObject(bool bToModify);
    }
}
