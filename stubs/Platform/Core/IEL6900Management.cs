// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEL6900Management
    {
        object SFU_MAN_ERR { get; }

        object SFU_MAN_USER { get; }
    }
}
