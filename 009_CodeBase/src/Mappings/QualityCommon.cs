namespace CodeBase.Mappings
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Common structures of Quality.
    /// </summary>
    public static class QualityCommon
    {
        /// <summary>
        /// Gvl Name for Quality Variables.
        /// </summary>
        public const string GvlName = "Qualities";

        /// <summary>
        /// Common Quality Variable.
        /// </summary>
        public const string ModelVariableName = "QUALITY";

        /// <summary>
        /// Type of <see cref="ModelVariableName"/>.
        /// </summary>
        public const string VariableType = "QUALITY";

        /// <summary>
        /// Full type of <see cref="VariableType"/>.
        /// </summary>
        public const string FullPathVariableType = Helper.LibDataType.Namespace + "." + VariableType;
    }
}
