namespace CodeBase.Mappings
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Common structures of Request Diagnostic.
    /// </summary>
    public static class RequestDiagnosticCommon
    {
        /// <summary>
        /// Gvl Name for Request Variables.
        /// </summary>
        public const string GvlName = "ReqDiagnostics";

        /// <summary>
        /// Common Request Variable.
        /// </summary>
        public const string ModelVariableName = "REQDG";

        /// <summary>
        /// Custom Tag Related for Variable Type.
        /// </summary>
        public const string CustomTagVarType = "ReqDiagnosticVarType";
    }
}
