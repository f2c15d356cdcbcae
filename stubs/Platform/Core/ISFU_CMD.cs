// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISFU_CMD
    {
        object SFU_CMD_VERIFY_APP { get; }

        object SFU_CMD_DESTROY_PROJECT { get; }
    }
}
