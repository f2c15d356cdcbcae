// Stand-in for the platform (declared from what its callers use): what a code conversion converts
// (the language and the elements) and its temporary folder (the one given, else a new folder name
// under the machine's temporary folder, made by the converter when it writes there).
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class ConversionConfiguration
    {
        public ConversionConfiguration(object options, object language, string stTempPath, ConversionFlags flags, InstallableVisualElement[] visualElements, IVisualElementInputInformation[] inputs, Dictionary<string, object> additionalInterfaceAssemblies, Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces, Dictionary<RequiredIdentifier, object> additionalRequiredIdentifiers)
        {
            Language = language;
            VisualElements = visualElements ?? new InstallableVisualElement[0];
            TempFolder = string.IsNullOrEmpty(stTempPath) ? Path.Combine(Path.GetTempPath(), "VisuConversion-" + Guid.NewGuid().ToString("N")) : stTempPath;
        }

        public object Language { get; private set; }

        public InstallableVisualElement[] VisualElements { get; private set; }

        public string TempFolder { get; set; }
    }
}
