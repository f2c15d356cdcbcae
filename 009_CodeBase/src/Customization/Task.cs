using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents a task element in OEM.
    /// </summary>
    /// <seealso cref="CodeBase.Customization.BaseTask" />
    public class Task : BaseTask, IWizardObject
    {
        private readonly SupportedLanguages _supportedLanguages;
        private OemTask _task;

        /// <summary>
        /// BaseTask receives the same element, so the shared task properties come from the same
        /// source.
        /// </summary>
        internal Task(OemTask task)
            : base(task)
        {
            _task = task;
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
            get { return _task.Optional; }
        }

        /// <summary>
        /// Gets the name of the visible program.
        /// </summary>
        /// <value>The name of the visible program.</value>
        public string VisibleProgramName
        {
            get { return _task.VisibleProgramName; }
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupString
        {
            get { return _task.GroupString; }
        }

        /// <summary>
        /// Gets a value indicating whether is visible in redundant projects only.
        /// </summary>
        /// <value>
        /// <c>true</c> if it is visible in redundant projects only otherwise, <c>false</c>.
        /// </value>
        public bool OnlyRedundantProject
        {
            get { return _task.OnlyRedundantProject; }
        }

        /// <summary>
        /// Gets a value indicating whether is visible only in simple projects.
        /// </summary>
        /// <value>
        /// <c>true</c> if it is visible only in classic projects; otherwise, <c>false</c>.
        /// </value>
        public bool OnlySimpleProject
        {
            get { return _task.OnlySimpleProject; }
        }

        /// <summary>
        /// Gets the default language id.
        /// </summary>
        /// <value>
        /// The Guid language.
        /// </value>
        public System.Guid? DefaultLanguage
        {
            get
            {
                // A missing or empty attribute means no preferred language rather than an error.
                if (string.IsNullOrEmpty(_task.DefaultLanguage))
                {
                    return null;
                }

                // A malformed GUID string throws here on each read.
                return new System.Guid(_task.DefaultLanguage);
            }
        }

        /// <summary>
        /// Gets the name of the dependent program.
        /// </summary>
        /// <value>The name of the dependent program.</value>
        public string DependsOnProgram
        {
            get { return _task.DependsOnProgram; }
        }

        /// <summary>
        /// Gets the pou comment.
        /// </summary>
        /// <value>The pou comment.</value>
        public string PouComment
        {
            get { return _task.PouComment; }
        }

        /// <summary>
        /// Gets the supported languages.
        /// </summary>
        /// <value>The supported languages.</value>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1819:PropertiesShouldNotReturnArrays",
            Justification = "Implementation required by implemented interface.")]
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public IncludedLanguage[] IncludedLanguages
        {
            get
            {
                if (_task.IncludedLanguages != null)
                {
                    // Built anew on each read from the deserialized element.
                    return (from lang in _task.IncludedLanguages
                            select new IncludedLanguage(lang)).ToArray();
                }

                // An absent element gives an empty array, never null.
                return new IncludedLanguage[] { };
            }
        }

        /// <summary>
        /// Gets the excluded language.
        /// </summary>
        /// <value>The excluded language.</value>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1819:PropertiesShouldNotReturnArrays",
            Justification = "Implementation required by implemented interface.")]
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public ExcludedLanguage[] ExcludedLanguages
        {
            get
            {
                if (_task.ExcludedLanguages != null)
                {
                    return (from lang in _task.ExcludedLanguages
                            select new ExcludedLanguage(lang)).ToArray();
                }

                // An absent element gives an empty array, never null.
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
            // Stored for later reads by the wizard; both stay null until this is called.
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
            // Indexed by the redundant-project flag, so entries marked OnlyRedundantProject apply
            // only when it is true.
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
            // Uses the same SupportedLanguages rules as GetLanguages, keeping the list and the
            // check consistent.
            return _supportedLanguages.IsValidLanguage(language, redundantProject);
        }
    }
}
