namespace CodeBase.Mappings.Evaluation
{
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Class that stores information about a POU.
    /// </summary>
    internal class PouInfo
    {
        /// <summary>
        /// Gets or sets the variable information.
        /// </summary>
        public IVariable Variable { get; set; }

        /// <summary>
        /// Gets or sets the signature information.
        /// </summary>
        public ISignature Signature { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the name is ambiguous.
        /// </summary>
        public bool IsAmbiguous { get; set; }
    }
}
