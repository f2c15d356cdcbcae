// Stand-in for the platform's code converter (declared from what its callers use): an element of a
// repository content as the code conversion sees it: its type, libraries and inputs (the stand-in
// knows no conversion attributes, so it needs no additional POUs, assemblies or identifiers).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class InstallableVisualElement
    {
        /// <summary>One for each element of the content (an IRepositoryContent2).</summary>
        public static InstallableVisualElement[] CreateInstances(object content)
        {
            IRepositoryContent2 repositoryContent = (IRepositoryContent2)content;
            return repositoryContent.Elements.Select(Create).ToArray();
        }

        static InstallableVisualElement Create(IVisualElementIdentification element)
        {
            INeedsAdditionalLibraries additional = element as INeedsAdditionalLibraries;
            return new InstallableVisualElement
            {
                InstallationLibrary = element.InstallationLibrary,
                TypeName = element.TypeName,
                AvailableInputs = element.AvailableInputs ?? new object[0],
                NecessaryLibraries = new[] { element.InstallationLibrary }.Concat(additional != null && additional.AdditionalLibrariesToLoad != null ? additional.AdditionalLibrariesToLoad : new string[0]).ToArray(),
                RequiredIdentifiers = new RequiredIdentifier[0],
            };
        }

        public string InstallationLibrary { get; set; }

        public IEnumerable<string> NecessaryLibraries { get; set; }

        public object[] AvailableInputs { get; set; }

        public string PublicObjectFactoryInterface { get; set; }

        public bool NeedsPublicObjectFactoryInterface { get; set; }

        public string InterfaceAssembly { get; set; }

        public bool NeedsInterfaceAssembly { get; set; }

        public string AdditionalPous { get; set; }

        public bool NeedsAdditionalPous { get; set; }

        public object TypeName { get; set; }

        public IEnumerable<RequiredIdentifier> RequiredIdentifiers { get; set; }

        public bool NeedsRequiredIdentifiers { get; set; }
    }
}
