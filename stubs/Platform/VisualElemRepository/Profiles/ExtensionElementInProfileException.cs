// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ExtensionElementInProfileException : System.Exception
    {
        public ExtensionElementInProfileException() { }

        public ExtensionElementInProfileException(string message) : base(message) { }

        public ExtensionElementInProfileException(string message, System.Exception innerException) : base(message, innerException) { }
        public ExtensionElementInProfileException(string stVisualizationProfile, string stElementName, object displayName, PELTELOR.ElreVia.Core.Components.IRepositorySource3 src)
        {
        }
    }
}
