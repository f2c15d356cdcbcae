// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SingleLibraryInformation
    {
        public SingleLibraryInformation(string key, object value)
        {
        }
        public string DisplayName { get; set; }

        public Version Version { get; set; }

        public object UsageType { get; set; }

        public object Company { get; set; }

        public object Title { get; set; }

        public string PlaceholderName { get; set; }
    }
}
