// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEL6900ManagementIndex
    {
        object SFU_MAN_NAME { get; }

        object SFU_MAN_LOG { get; }
    }
}
