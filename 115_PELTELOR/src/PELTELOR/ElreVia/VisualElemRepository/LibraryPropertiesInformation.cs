// What the project information of an element
// library says about its use in a visualization profile (read by its property keys).
using System;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Flags stay false, strings stay null and UpdateProviderGuid stays Guid.Empty unless the
    /// constructor taking an info object finds the matching key.
    /// </summary>
    public class LibraryPropertiesInformation
    {
        public LibraryPropertiesInformation()
        {
        }

        public LibraryPropertiesInformation(IProjectInfoObject info)
        {
            // A null info gives the same all-default object as the parameterless constructor.
            if (info == null)
                return;
            // A value that is present but is not a string becomes null through the as cast.
            VersionConstraintsAttributeValue = Value(info, "VisuVersionConstraints") as string;
            NecessaryLibUpdates = Value(info, "VisuNecessaryLibUpdates") as string;
            NecessaryVisuUpdates = Value(info, "VisuNecessaryVisuUpdates") as string;
            LanguageModelVersion = Value(info, "VisuLanguageModelVersion") as string;
            // A flag is true for a stored bool true or for the string true in any letter case. A
            // missing key reads as false.
            LoadLibrariesIntoProject = IsTrue(Value(info, "VisuLoadLibrariesIntoProject"));
            DoCodeConversion = IsTrue(Value(info, "VisuDoCodeConversion"));
            DevicePlaceholdersUsed = IsTrue(Value(info, "VisuDevicePlaceholdersUsed"));
            Guid guid;
            string stProvider = Value(info, "VisuUpdateProvider") as string;
            // A missing or unparsable provider string leaves UpdateProviderGuid at Guid.Empty
            // rather than throwing.
            if (stProvider != null && Guid.TryParse(stProvider, out guid))
                UpdateProviderGuid = guid;
        }

        private static object Value(IProjectInfoObject info, string stKey)
        {
            // GetValue is asked only for keys the info holds. A missing key yields null, which the
            // as string casts turn into null and IsTrue turns into false.
            return info.ContainsValue(stKey) ? info.GetValue(stKey) : null;
        }

        private static bool IsTrue(object value)
        {
            // Example: true, "True" or "TRUE" give true. "1", "yes", null or a boxed int give
            // false.
            return value is bool ? (bool)value : string.Equals(value as string, "true", StringComparison.OrdinalIgnoreCase);
        }

        public string VersionConstraintsAttributeValue { get; set; }

        public string NecessaryLibUpdates { get; set; }

        public string NecessaryVisuUpdates { get; set; }

        public Guid UpdateProviderGuid { get; set; }

        public bool LoadLibrariesIntoProject { get; set; }

        public bool DoCodeConversion { get; set; }

        public string LanguageModelVersion { get; set; }

        public bool DevicePlaceholdersUsed { get; set; }
    }
}
