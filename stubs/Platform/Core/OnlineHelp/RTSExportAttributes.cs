// Stand-in for the platform (declared from what its callers use): the attributes of a signature
// that the runtime system component export reads.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public static class RTSExportAttributes
    {
        /// <summary>The signature is left out of the export.</summary>
        public const string ATTRIBUTE_M4EXPORT_HIDE = "m4export_hide";

        /// <summary>The signature is exported.</summary>
        public const string ATTRIBUTE_M4EXPORT = "m4export";
    }
}
