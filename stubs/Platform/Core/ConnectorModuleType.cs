// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum ConnectorModuleType
    {
        PNIO_SUBMODULE_IDENT,
        PNIO_DEVICE,
        PNIO_MODULE_IDENT
    }
}
