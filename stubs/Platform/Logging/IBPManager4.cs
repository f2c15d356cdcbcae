// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public interface IBPManager4 : PELTELOR.ElreVia.Logging.IBPManager3
    {
        uint GetExecutionpointsCRC(System.Guid applicationGuid);
    }
}
