// Stand-in for the platform's mismatch reason of a target mismatch: the same bits as the nested
// reason of TargetMismatchException.
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum MismatchReason
    {
        DeviceType = 1,
        DeviceId = 2,
        DeviceVersion = 4
    }
}
