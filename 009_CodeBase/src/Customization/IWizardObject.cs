/*
 * Contract for a wizard item describing a program: its name, group, POU comment, the program it
 * depends on, whether it is optional, and flags limiting it to redundant or simple projects. It
 * carries included and excluded language arrays, keeps a label and combo box handed in through
 * SetControls, and answers which language GUIDs apply, or whether one is valid, for a redundant or
 * non-redundant project.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CodeBase.Customization
{
    public interface IWizardObject
    {
        bool OptionalObject { get; }
        string ProgramName { get; }
        string GroupString { get; }
        bool OnlyRedundantProject { get; }
        bool OnlySimpleProject { get; }
        string DependsOnProgram { get; }
        string PouComment { get; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It's better to be a property that a method.")]
        IncludedLanguage[] IncludedLanguages { get; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It's better to be a property that a method.")]
        ExcludedLanguage[] ExcludedLanguages { get; }

        System.Windows.Forms.Label LabelControl { get; }
        System.Windows.Forms.ComboBox LanguageControl { get; }

        void SetControls(System.Windows.Forms.Label labelControl, System.Windows.Forms.ComboBox comboControl);
        IEnumerable<Guid> GetLanguages(bool redundantProject);
        bool IsValidLanguage(Guid language, bool redundantProject);
    }
}
