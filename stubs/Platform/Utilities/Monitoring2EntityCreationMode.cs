// Stand-in for the platform's way a written or forced value is applied by the device.
namespace PELTELOR.ElreVia.Utilities
{
    public enum Monitoring2EntityCreationMode : ushort
    {
        Write = 0,
        Force = 1,
        ForceOld = 2,
        ForceOldRestore = 3
    }
}
