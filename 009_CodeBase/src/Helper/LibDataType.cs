/*
 * Names a library namespace and two of its types; QualityCommon joins Namespace, a dot and QUALITY
 * into LibDataTypes.QUALITY.
 */
namespace CodeBase.Helper
{
    using System.Diagnostics.CodeAnalysis;

    public static class LibDataType
    {
        public const string Namespace = "LibDataTypes";

        public const string Quality = "QUALITY";

        public const string Dbp = "DBP";
    }
}
