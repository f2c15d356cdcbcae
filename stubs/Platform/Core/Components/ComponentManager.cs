// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {

        public static IAssemblyResolutionType AssemblyResolutionType { get; set; }

        public CultureInfo SpecificStartupCulture { get; set; }

        public bool SameStartupCultureAsOS { get; set; }

        public bool Is64BitProcess { get; set; }

        public event EventHandler EffectiveCultureChanged;

        public IInformationalProfileList InformationalProfileList { get; set; }

        /// <summary>The culture the user interface runs in: the culture of the process until one is set.</summary>
        public CultureInfo EffectiveCulture { get; set; } = CultureInfo.CurrentUICulture;

        public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

        public IActiveProfile ActiveProfile { get; set; }

        public bool DisableReferenceChecksDuringInstall { get; set; }

        public IAdditionalGacSearchPathesDuringInstall AdditionalGacSearchPathesDuringInstall { get; set; }

        public void InstallInterfaceSatelliteAssembly(object extractedLocalPath, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void InstallGACAssembly(object extractedLocalPath)
        {
            throw new NotImplementedException();
        }

        public void UninstallPlugInSatelliteAssembly(PlugInName name, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void InstallPlugInSatelliteAssembly(object extractedLocalPath, PlugInName name, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public T GetInterface<T>(Guid projInfoProvider)
        {
            throw new NotImplementedException();
        }

        public PlugInInformationContext GetPlugInformationContext(object extractedLocalPath)
        {
            throw new NotImplementedException();
        }

        public ICollection<object> ResolvePluginDependencies(string extractedLocalPath, out ICollection<string> complainMoreInformation)
        {
            throw new NotImplementedException();
        }

        public void UninstallPlugIn(PlugInName name)
        {
            throw new NotImplementedException();
        }

        public PELTELOR.ElreVia.SFCObject.IGet Get<T>()
        {
            throw new NotImplementedException();
        }

        public void InitializePlugInCache(object arg0, out bool bComManInitializedSucessfully)
        {
            throw new NotImplementedException();
        }

        public void SetActiveProfile(string arg0, Profile profile)
        {
            throw new NotImplementedException();
        }

        public void ResetPlugInCache()
        {
            throw new NotImplementedException();
        }

        public bool CheckProfile(object activeProfile, ICheckProfileReporter reporter)
        {
            throw new NotImplementedException();
        }

        public PlugInInformation GetPlugInInformation(string plugInPath)
        {
            throw new NotImplementedException();
        }
        public class RelatedFile
        {
            public string RelPath { get; set; }

            public object Type { get; set; }
        }
        public class ReferencedAssembly
        {
            public IEnumerable<ComponentManager.RelatedFile> RelatedFiles { get; set; }

            public string Location { get; set; }

            public object FullName { get; set; }

            public IResolutionType ResolutionType { get; set; }

            public string Explanation { get; set; }
            public class AssemblyResolutionType
            {
                public static object ScanFailure { get; set; }

                public static object MissingInterfaceInstalledLocally { get; set; }

                public static object MissingInterfaceNotInComponents { get; set; }

                public static object MissingAssemblyComponent { get; set; }

                public static ComponentManager.ReferencedAssembly.AssemblyResolutionType MissingInterfaceInstalledInGac { get; set; }

                public static ComponentManager.ReferencedAssembly.AssemblyResolutionType ValidGacBinary { get; set; }

                public static ComponentManager.ReferencedAssembly.AssemblyResolutionType ValidInterfaceAssembly { get; set; }

                public static ComponentManager.ReferencedAssembly.AssemblyResolutionType ValidRootPlugin { get; set; }

                public static IResolutionType Assembly { get; set; }

                public static IResolutionType DotnetAssembly { get; set; }

                public static IResolutionType DashmanifestAssembly { get; set; }
            }
        }
    }
}
