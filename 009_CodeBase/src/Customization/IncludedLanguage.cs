using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents the IncludedLanguage element in OEM.
    /// </summary>
    public class IncludedLanguage
    {
        private OemIncludedLanguage _includedLanguage;

        internal IncludedLanguage(OemIncludedLanguage includedLanguage)
        {
            _includedLanguage = includedLanguage;
        }

        /// <summary>
        /// Gets a value indicating whether is included only in redundant projects.
        /// </summary>
        public bool OnlyRedundantProject
        {
            get { return _includedLanguage.OnlyRedundantProject; }
        }

        /// <summary>
        /// Gets the ID of included language.
        /// </summary>
        public System.Guid Value
        {
            get { return new System.Guid(_includedLanguage.Value); }
        }
    }
}
