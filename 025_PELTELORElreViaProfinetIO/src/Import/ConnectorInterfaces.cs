/*
 * Holds three constant strings naming the common, module and submodule PNIO2 connector interfaces.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    class ConnectorInterfaces
    {
        public const string Common_PNIO2 = "Common.PNIO2";
        public const string PNIO2_Module = "PNIO2-Module";
        public const string PNIO2_Submodule = "PNIO2-Submodule";
    }
}
