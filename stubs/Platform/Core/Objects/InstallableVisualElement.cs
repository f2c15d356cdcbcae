// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class InstallableVisualElement
    {
        public static InstallableVisualElement[] CreateInstances(object content)
        {
            throw new NotImplementedException();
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
