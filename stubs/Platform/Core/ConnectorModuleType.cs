// Stand-in for the platform's PROFINET connector module types (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public static class ConnectorModuleType
    {
        public const int PNIO_DEVICE = 81;
        public const int PNIO_MODULE_IDENT = 82;
        public const int PNIO_SUBMODULE_IDENT = 84;
    }
}
