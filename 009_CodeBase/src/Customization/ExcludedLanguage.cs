using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents the ExludedLanguage element in OEM.
    /// </summary>
    public class ExcludedLanguage
    {
        private OemExcludedLanguage _excludedLanguage;

        /// <summary>
        /// Wraps the deserialized element without copying; each read goes back to it.
        /// </summary>
        internal ExcludedLanguage(OemExcludedLanguage excludedLanguage)
        {
            _excludedLanguage = excludedLanguage;
        }

        /// <summary>
        /// Gets a value indicating whether is excluded only in redundant projects.
        /// </summary>
        /// <value>
        ///   <c>true</c> if it is excluded only in redundant projects; otherwise, <c>false</c>.
        /// </value>
        public bool OnlyRedundantProject
        {
            get { return _excludedLanguage.OnlyRedundantProject; }
        }

        /// <summary>
        /// Gets the ID of excluded language.
        /// </summary>
        /// <value>The value.</value>
        public System.Guid Value
        {
            // Parsed on every read, so a missing or malformed ID throws here each time rather than
            // once at load.
            get { return new System.Guid(_excludedLanguage.Value); }
        }
    }
}
