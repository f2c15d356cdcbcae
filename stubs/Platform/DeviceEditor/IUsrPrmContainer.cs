// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IUsrPrmContainer
    {
        PELTELOR.ElreVia.DeviceEditor.IDataImage DataImage { get; }

        PELTELOR.ElreVia.DeviceEditor.IDefDataImage DefDataImage { get; }
    }
}
