// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    public interface IFdtAdditionalControl3 : IFdtAdditionalControl2
    {
    }
}
