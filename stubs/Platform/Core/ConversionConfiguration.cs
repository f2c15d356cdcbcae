// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ConversionConfiguration
    {
        public ConversionConfiguration(object options, object java, string empty, PELTELOR.ElreVia.IECCodeConverter.ConversionFlags flags, PELTELOR.ElreVia.Core.Objects.InstallableVisualElement[] visualElements, PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation[] inputs, System.Collections.Generic.Dictionary<string, object> additionalInterfaceAssemblies, System.Collections.Generic.Dictionary<PELTELOR.ElreVia.Core.FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces, System.Collections.Generic.Dictionary<PELTELOR.ElreVia.Core.RequiredIdentifier, object> additionalRequiredIdentifiers)
        {
        }
        public string TempFolder { get; set; }
    }
}
