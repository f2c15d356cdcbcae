/*
 * One Profile element of the OEM file, chosen by Oem through an exact match on Name, holding flags
 * and the task, POU and task-pattern lists the wizard offers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlType("Profile")]
    public class OemProfile
    {
        /// <summary>
        /// Oem.GetProfile returns the first profile with this exact Name, so a later profile with a
        /// duplicate name is never reached.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool AllowCreateOtherTasks { get; set; }

        [XmlAttribute]
        public bool MachineProfile { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; }

        /// <summary>
        /// Oem checks each of these arrays for null before use; GetTask searches common, then
        /// interrupt, then free tasks and returns the first name match.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        public OemTask[] CommonTasks { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        public OemTask[] InterruptTasks { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        public OemTask[] FreeTasks { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        public OemPou[] CommonPous { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        public OemPou[] InterruptPous { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        public OemPou[] FreePous { get; set; }

        /// <summary>
        /// Order matters: Oem.GetRegexTask returns the first entry whose pattern matches the task
        /// name.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Should be a property to be deserialized.")]
        [XmlArray("TaskRegularExpressions")]
        [XmlArrayItem("Regex")]
        public OemRegularExpression[] TaskRegularExpressions { get; set; }

        /// <summary>
        /// Null when the element is absent, and GetDefaultTask then returns null.
        /// </summary>
        public OemTask DefaultTask { get; set; }
    }
}
