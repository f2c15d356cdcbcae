// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibraryPropertiesInformation
    {
        public object VersionConstraintsAttributeValue { get; set; }

        public object NecessaryLibUpdates { get; set; }

        public object NecessaryVisuUpdates { get; set; }

        public Guid UpdateProviderGuid { get; set; }

        public bool LoadLibrariesIntoProject { get; set; }

        public bool DoCodeConversion { get; set; }

        public string LanguageModelVersion { get; set; }

        public bool DevicePlaceholdersUsed { get; set; }
    }
}
