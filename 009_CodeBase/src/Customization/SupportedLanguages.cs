using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeBase.Customization
{
    /// <summary>
    /// The languages a wizard object offers: its included languages less its excluded ones. An
    /// entry marked OnlyRedundantProject counts in redundant projects only.
    /// </summary>
    internal class SupportedLanguages
    {
        private readonly IWizardObject _wizardObject;

        internal SupportedLanguages(IWizardObject wizardObject)
        {
            _wizardObject = wizardObject;
        }

        /// <summary>
        /// Gets the supported languages of a redundant or simple project.
        /// </summary>
        public IEnumerable<Guid> this[bool redundantProject]
        {
            get
            {
                var excluded = _wizardObject.ExcludedLanguages
                    .Where(lang => redundantProject || !lang.OnlyRedundantProject)
                    .Select(lang => lang.Value)
                    .ToList();

                return _wizardObject.IncludedLanguages
                    .Where(lang => redundantProject || !lang.OnlyRedundantProject)
                    .Select(lang => lang.Value)
                    .Where(lang => !excluded.Contains(lang))
                    .Distinct()
                    .ToList();
            }
        }

        public bool IsValidLanguage(Guid language, bool redundantProject)
        {
            return this[redundantProject].Contains(language);
        }
    }
}
