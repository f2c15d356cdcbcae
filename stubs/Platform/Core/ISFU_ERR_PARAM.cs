// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISFU_ERR_PARAM
    {
        object SFU_ERR_PARAM_LENGTH { get; }

        object SFU_ERR_PARA_OUTPADDR { get; }

        object SFU_ERR_PARAM_INPADDR { get; }
    }
}
