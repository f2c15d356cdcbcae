using System.ComponentModel;
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// Flags and limits read from the Configurations element; properties absent from the XML keep
    /// their C# defaults.
    /// </summary>
    public class OemConfigurations
    {
        /// <summary>
        /// If true, the diagnostic variables are removed from PDO Editor and instead the old Variables editor is used
        /// </summary>
        [DefaultValue(true)]
        public bool OldProjectsSeparatedDiagnosticVariables { get; set; } = true;

        /// <summary>
        /// Has no DefaultValue attribute, so an absent element leaves it false.
        /// </summary>
        public bool ShowCommunicationProtocolFieldInWizard { get; set; }

        /// <summary>
        /// If true, IO page is visible in the project wizard. Irrelevant for HC
        /// </summary>
        public bool ShowIOPageInWizard { get; set; }

        /// <summary>
        /// Number of IO points available for download in lite version
        /// </summary>
        public int LimitOfIOPointsInLiteVersion { get; set; }

        /// <summary>
        /// Maximum number of recipe variables allowed without requiring compliance with additional rules or confirmation. 
        /// </summary>
        public int LimitOfVariablesPerRecipeDefinitionsDefault { get; set; }

        /// <summary>
        /// Removes the diag variable parameter from local symbol ConfigurationLevel for ST achse object plugin
        /// </summary>
        public bool RemoveDiagnosticVariableParameter { get; set; }

        /// <summary>
        /// The help page that is shown in the Help button in the ProcessDataObject Dialog
        /// </summary>
        public string ProcessDataHelpPage { get; set; }

        /// <summary>
        /// If defined, the help page is shown in the Help dialog when the Show Parameter Documentation button is clicked in the ST_ModulParametrierung dialog.
        /// </summary>
        public string ModuleParametersHelpPage { get; set; }

        /// <summary>
        /// Fieldbus device names to be removed from the device repository.
        /// </summary>
        [XmlArray("DevicesToRemove")]
        [XmlArrayItem("Name")]
        public OemValue[] DevicesToRemove { get; set; }
    }
}
