using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents a pou element in OEM.
    /// </summary>
    /// <seealso cref="CodeBase.Customization.IWizardObject" />
    public class Pou : IWizardObject
    {
        private readonly SupportedLanguages _supportedLanguages;
        private readonly OemPou _pou;

        /// <summary>
        /// Languages are worked out through SupportedLanguages, which is handed this object and
        /// reads the language lists below.
        /// </summary>
        internal Pou(OemPou pou)
        {
            _pou = pou;
            _supportedLanguages = new SupportedLanguages(this);
        }

        /// <summary>
        /// Gets a value indicating whether is optional project object.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is optional project object; otherwise, <c>false</c>.
        /// </value>
        public bool OptionalObject
        {
            get { return _pou.Optional; }
        }

        /// <summary>
        /// Gets the name of the program.
        /// </summary>
        /// <value>The name of the program.</value>
        public string ProgramName
        {
            get { return _pou.ProgramName; }
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupString
        {
            get { return _pou.GroupString; }
        }

        /// <summary>
        /// Gets a value indicating whether is visible in redundant projects only.
        /// </summary>
        /// <value>
        /// <c>true</c> if it is visible in redundant projects only otherwise, <c>false</c>.
        /// </value>
        public bool OnlyRedundantProject
        {
            get { return _pou.OnlyRedundantProject; }
        }

        /// <summary>
        /// Gets a value indicating whether [only simple project].
        /// </summary>
        /// <value>
        /// <c>true</c> if [only simple project]; otherwise, <c>false</c>.
        /// </value>
        public bool OnlySimpleProject
        {
            get { return _pou.OnlySimpleProject; }
        }

        /// <summary>
        /// Gets the name of the dependent program.
        /// </summary>
        /// <value>The name of the dependent program.</value>
        public string DependsOnProgram
        {
            get { return _pou.DependsOnProgram; }
        }

        /// <summary>
        /// Gets the pou comment.
        /// </summary>
        /// <value>The pou comment.</value>
        public string PouComment
        {
            get { return _pou.PouComment; }
        }

        /// <summary>
        /// Gets the supported languages.
        /// </summary>
        /// <value>The supported languages.</value>
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public IncludedLanguage[] IncludedLanguages
        {
            get
            {
                if (_pou.IncludedLanguages != null)
                {
                    // A new wrapper array is built on each read; cache it if it is read in a loop.
                    return (from lang in _pou.IncludedLanguages
                            select new IncludedLanguage(lang)).ToArray();
                }

                // An absent element gives an empty array, never null, so callers can iterate
                // without a check.
                return new IncludedLanguage[] { };
            }
        }

        /// <summary>
        /// Gets the excluded language.
        /// </summary>
        /// <value>The excluded language.</value>
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public ExcludedLanguage[] ExcludedLanguages
        {
            get
            {
                if (_pou.ExcludedLanguages != null)
                {
                    return (from lang in _pou.ExcludedLanguages
                            select new ExcludedLanguage(lang)).ToArray();
                }

                // Same as IncludedLanguages: no ExcludedLanguages element gives an empty array.
                return new ExcludedLanguage[] { };
            }
        }

        /// <summary>
        /// Gets the label control in wizard.
        /// </summary>
        /// <value>
        /// The label control.
        /// </value>
        public Label LabelControl { get; private set; }

        /// <summary>
        /// Gets the language control in wizard.
        /// </summary>
        /// <value>
        /// The language control.
        /// </value>
        public ComboBox LanguageControl { get; private set; }

        /// <summary>
        /// Sets the label and language controls in wizard.
        /// </summary>
        /// <param name="labelControl">The label control.</param>
        /// <param name="comboControl">The combo control.</param>
        public void SetControls(Label labelControl, ComboBox comboControl)
        {
            // The wizard supplies these controls after building its layout; they are held only for
            // later lookup.
            LanguageControl = comboControl;
            LabelControl = labelControl;
        }

        /// <summary>
        /// Gets the supported languages.
        /// </summary>
        /// <param name="redundantProject">if set to <c>true</c> [redundant project].</param>
        /// <returns>The supported languages.</returns>
        public IEnumerable<System.Guid> GetLanguages(bool redundantProject)
        {
            // The redundantProject flag picks which language set applies, since entries can be
            // restricted to redundant projects.
            return _supportedLanguages[redundantProject];
        }

        /// <summary>
        /// Determines whether is valid language the specified language.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="redundantProject">if set to <c>true</c> [redundant project].</param>
        /// <returns>
        ///   <c>true</c> if the language is supported; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidLanguage(System.Guid language, bool redundantProject)
        {
            // Forwarded so the check uses the same rules as GetLanguages.
            return _supportedLanguages.IsValidLanguage(language, redundantProject);
        }
    }
}
