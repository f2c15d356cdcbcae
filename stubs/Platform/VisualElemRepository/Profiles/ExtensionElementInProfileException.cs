// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ExtensionElementInProfileException : Exception
    {
        public ExtensionElementInProfileException() { }

        public ExtensionElementInProfileException(string message) : base(message) { }

        public ExtensionElementInProfileException(string message, Exception innerException) : base(message, innerException) { }
        public ExtensionElementInProfileException(string stVisualizationProfile, string stElementName, object displayName, IRepositorySource3 src)
        {
        }
    }
}
