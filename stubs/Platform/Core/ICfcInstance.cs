// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICfcInstance
    {
        PELTELOR.ElreVia.Core.ICfcName CfcName { get; }

        System.Guid CfcGuid { get; }
    }
}
