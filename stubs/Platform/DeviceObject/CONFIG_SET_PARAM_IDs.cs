// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum CONFIG_SET_PARAM_IDs
    {
        CONF_TYPESA_OR_NOOFPARAMS,
        CONF_BASE_VAR,
        CONF_PATH_TO_PARAM_BASE,
        CONF_PARSA_BASE
    }
}
