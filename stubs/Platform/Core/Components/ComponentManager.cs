// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {

        public static PELTELOR.ElreVia.Core.Components.IAssemblyResolutionType AssemblyResolutionType { get; set; }

        public static void SetRootFolder(string rootFolder)
        {
            throw new System.NotImplementedException();
        }

        public static string CalculatePlugInCacheFile(string rootFolder, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public System.Globalization.CultureInfo SpecificStartupCulture { get; set; }

        public bool SameStartupCultureAsOS { get; set; }

        public PELTELOR.ElreVia.Core.Components.PlugInCache PlugInCache { get; set; }

        public PELTELOR.ElreVia.Core.ProfileList ProfileList { get; set; }

        public bool Is64BitProcess { get; set; }

        public event System.EventHandler EffectiveCultureChanged;

        public PELTELOR.ElreVia.Core.Components.IInformationalProfileList InformationalProfileList { get; set; }

        public System.Globalization.CultureInfo EffectiveCulture { get; set; }

        public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

        public PELTELOR.ElreVia.Core.Components.IActiveProfile ActiveProfile { get; set; }

        public bool DisableReferenceChecksDuringInstall { get; set; }

        public PELTELOR.ElreVia.Core.Components.IAdditionalGacSearchPathesDuringInstall AdditionalGacSearchPathesDuringInstall { get; set; }

        public string ProfilesFolder { get; set; }

        public void InstallInterfaceSatelliteAssembly(object extractedLocalPath, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        public void InstallGACAssembly(object extractedLocalPath)
        {
            throw new System.NotImplementedException();
        }

        public void UninstallPlugInSatelliteAssembly(PELTELOR.ElreVia.Core.Components.PlugInName name, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        public void InstallPlugInSatelliteAssembly(object extractedLocalPath, PELTELOR.ElreVia.Core.Components.PlugInName name, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        public T GetInterface<T>(System.Guid projInfoProvider)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Components.PlugInInformationContext GetPlugInformationContext(object extractedLocalPath)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.ICollection<object> ResolvePluginDependencies(string extractedLocalPath, out System.Collections.Generic.ICollection<string> complainMoreInformation)
        {
            throw new System.NotImplementedException();
        }

        public void UninstallPlugIn(PELTELOR.ElreVia.Core.Components.PlugInName name)
        {
            throw new System.NotImplementedException();
        }

        public object InstallPlugIn(string extractedLocalPath)
        {
            throw new System.NotImplementedException();
        }

        public void InitializePlugInCache(object arg0, PELTELOR.ElreVia.Core.Licensing.ILicensingInitializationReporter arg1, ref bool bGetLicencedPluginsIncludingFloating)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.SFCObject.IGet Get<T>()
        {
            throw new System.NotImplementedException();
        }

        public void InitializePlugInCache(object arg0, out bool bComManInitializedSucessfully)
        {
            throw new System.NotImplementedException();
        }

        public void SetActiveProfile(string arg0, PELTELOR.ElreVia.Core.Components.Profile profile)
        {
            throw new System.NotImplementedException();
        }

        public void InitializePlugInCache(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void ResetPlugInCache()
        {
            throw new System.NotImplementedException();
        }

        public bool CheckProfile(object activeProfile, PELTELOR.ElreVia.Core.ICheckProfileReporter reporter)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Components.PlugInInformation GetPlugInInformation(string plugInPath)
        {
            throw new System.NotImplementedException();
        }
        public class RelatedFile
        {
            public string RelPath { get; set; }

            public object Type { get; set; }
        }
        public class ReferencedAssembly
        {
            public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Components.ComponentManager.RelatedFile> RelatedFiles { get; set; }

            public string Location { get; set; }

            public object FullName { get; set; }

            public PELTELOR.ElreVia.Core.Components.IResolutionType ResolutionType { get; set; }

            public string Explanation { get; set; }
            public class AssemblyResolutionType
            {
                public static object ScanFailure { get; set; }

                public static object MissingInterfaceInstalledLocally { get; set; }

                public static object MissingInterfaceNotInComponents { get; set; }

                public static object MissingAssemblyComponent { get; set; }

                public static PELTELOR.ElreVia.Core.Components.ComponentManager.ReferencedAssembly.AssemblyResolutionType MissingInterfaceInstalledInGac { get; set; }

                public static PELTELOR.ElreVia.Core.Components.ComponentManager.ReferencedAssembly.AssemblyResolutionType ValidGacBinary { get; set; }

                public static PELTELOR.ElreVia.Core.Components.ComponentManager.ReferencedAssembly.AssemblyResolutionType ValidInterfaceAssembly { get; set; }

                public static PELTELOR.ElreVia.Core.Components.ComponentManager.ReferencedAssembly.AssemblyResolutionType ValidRootPlugin { get; set; }

                public static PELTELOR.ElreVia.Core.Components.IResolutionType Assembly { get; set; }

                public static PELTELOR.ElreVia.Core.Components.IResolutionType DotnetAssembly { get; set; }

                public static PELTELOR.ElreVia.Core.Components.IResolutionType DashmanifestAssembly { get; set; }
            }
        }
    }
}
