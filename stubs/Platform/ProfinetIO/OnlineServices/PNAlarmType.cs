// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    public enum PNAlarmType
    {
        RESERVED,
        DIAGNOSIS,
        PROCESS,
        PULL,
        PLUG,
        STATUS,
        UPDATE,
        REDUNDANCY,
        CONTROLLED_BY_SUPERVISOR,
        RELEASED,
        PLUG_WRONG_MODULE,
        RETURN_OF_SUBMODULE,
        DIAGNOSIS_DISAPPEARS,
        MULTICAST_MISMATCH,
        PORT_DATA_CHANGED,
        SYNC_DATA_CHANGED,
        ISOCHRONOUS_MODE_PROBLEM,
        NETWORK_COMPONENT_PROBLEM,
        TIME_DATA_CHANGED,
        DFP_PROBLEM_NOTIFICATION,
        MRDP_PROBLEM_NOTIFICATION,
        SYSTEM_REDUNDANCY_NOTIFICATION,
        MULTIPLE_INTERFACE_MISMATCH_NOTIFICATION,
        UPLOAD_RETRIEVAL,
        PULL_MODULE
    }
}
