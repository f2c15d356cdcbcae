/*
 * Holds the identifier strings of two editor pages as constants callers can share.
 */
namespace CodeBase.Helper
{
    using System.Diagnostics.CodeAnalysis;

    public static class EditorPagesHelper
    {
        public const string AllParametersPageIdentifier = "AllParametersPage";

        public const string ModuleParametersPageIdentifier = "ModuleParametersPage";
    }
}
