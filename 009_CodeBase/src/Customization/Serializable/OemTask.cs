using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// Standard
    /// </summary>
    [XmlType("Task")]
    public class OemTask : OemBaseTask
    {
        /// <summary>
        /// Defines if the task is optional to be included
        /// </summary>
        [XmlAttribute]
        public bool Optional { get; set; }

        /// <summary>
        /// Defines the task displayed program name
        /// </summary>
        [XmlAttribute]
        public string VisibleProgramName {get;set;}

        /// <summary>
        /// Defines the POU Group
        /// </summary>
        [XmlAttribute]
        public string GroupString {get;set;}
        
        /// <summary>
        /// Defines if the POU be available only for redundant projects
        /// </summary>
        [XmlAttribute]
        public bool OnlyRedundantProject {get;set;}
        
        /// <summary>
        /// Defines if the POU be available only for simple projects
        /// </summary>
        [XmlAttribute]
        public bool OnlySimpleProject {get;set;}
        
        /// <summary>
        /// When this value is set, the POU is selected only if the DependsOnProgram POU is selected as well.
        /// </summary>
        [XmlAttribute]
        public string DependsOnProgram {get;set;}
        
        /// <summary>
        /// Pou comment that shows up on hover in wizard
        /// </summary>
        [XmlAttribute]
        public string PouComment {get;set;}

        /// <summary>
        /// Defines which language will be selected as a default for the task
        /// </summary>
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// Languages which the task contain
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        [XmlArray("IncludedLanguages")]
        [XmlArrayItem("Language")]
        public OemIncludedLanguage[] IncludedLanguages { get; set; }

        /// <summary>
        /// Languages which the task doesn't contain
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        [XmlArray("ExcludedLanguages")]
        [XmlArrayItem("Language")]
        public OemExcludedLanguage[] ExcludedLanguages { get; set; }
    }
}
