// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISFU_ERR_CODE
    {
        object SFU_ERR_PARAMINCONS { get; }

        object SFU_ERR_INVALIDPARAM { get; }

        object SFU_ERR_ENABLE { get; }

        object SFU_ERR_CONNECTION { get; }

        object SFU_ERR_TEMPLATE { get; }

        object SFU_ERR_INCONGRPDATA { get; }

        object SFU_ERR_OUTHWMAP { get; }

        object SFU_ERR_VERSIONCNTL { get; }

        object SFU_ERR_ACCESS { get; }

        object SFU_ERR_PWDPROT { get; }

        object SFU_ERR_SERIALNUM { get; }

        object SFU_ERR_CRC { get; }

        object SFU_ERR_WRONGUSER { get; }

        object SFU_ERR_WRONGPWD { get; }

        object SFU_ERR_NONE { get; }
    }
}
