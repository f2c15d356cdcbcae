// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public interface ITopNode
    {
        bool Selected { get; set; }
    }
}
