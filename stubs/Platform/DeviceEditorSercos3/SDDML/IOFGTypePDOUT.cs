// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public interface IOFGTypePDOUT
    {
    }
}
