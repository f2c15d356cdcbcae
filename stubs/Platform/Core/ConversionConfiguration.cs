// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class ConversionConfiguration
    {
        public ConversionConfiguration(object options, object java, string empty, ConversionFlags flags, InstallableVisualElement[] visualElements, IVisualElementInputInformation[] inputs, Dictionary<string, object> additionalInterfaceAssemblies, Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces, Dictionary<RequiredIdentifier, object> additionalRequiredIdentifiers)
        {
        }
        public string TempFolder { get; set; }
    }
}
