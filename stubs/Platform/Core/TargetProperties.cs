// Stand-in for the platform's target properties: flags that the device reports at login (the device
// properties tag).
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum TargetProperties
    {
        None = 0,
        SUPPORTED_MONITORING_V2 = 0x1,
        SupportsChangingInterfaces = 0x2
    }
}
