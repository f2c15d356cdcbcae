/*
 * Fixed names for disable variables: their Gvl name, their BOOL data type, and their model
 * variable name.
 */
namespace CodeBase.Mappings
{
    using CodeBase.DeviceBinding;
    using System.Diagnostics.CodeAnalysis;

    public static class DisableCommon
    {
        public const string GvlName = "Disables";

        public const string DataType = "BOOL";

        public const string ModelVariableName = "DISABLE";
    }
}
