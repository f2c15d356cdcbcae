// Stand-in for the installation side of the platform's component manager, all under its root
// folder: the plug-ins folder (PlugIns\{guid}\{version}\file), the plug-in cache file that lists
// what is installed there (Settings\PlugInCache.xml), installing a plug-in, and the profiles
// (Profiles\NAME.profile).
using System;
using System.IO;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {
        ProfileList _profileList;
        string _stProfilesFolder;

        /// <summary>Points the component manager at another installation's folders.</summary>
        public static void SetRootFolder(string rootFolder)
        {
            Singleton.RootFolder = rootFolder;
        }

        /// <summary>The plug-in cache file of the installation in that root folder (the flag makes no difference here).</summary>
        public static string CalculatePlugInCacheFile(string rootFolder, bool arg1)
        {
            return Path.Combine(rootFolder, "Settings", "PlugInCache.xml");
        }

        public string ProfilesFolder
        {
            get { return _stProfilesFolder ?? Path.Combine(RootFolder, "Profiles"); }
            set { _stProfilesFolder = value; }
        }

        public ProfileList ProfileList
        {
            get { return _profileList ?? (_profileList = new ProfileList(this)); }
        }

        /// <summary>Null until InitializePlugInCache.</summary>
        public PlugInCache PlugInCache { get; set; }

        /// <summary>Reads the cache file; without one, lists the plug-ins folder and writes the file.</summary>
        public void InitializePlugInCache(object arg0)
        {
            string stCacheFile = CalculatePlugInCacheFile(RootFolder, false);
            if (File.Exists(stCacheFile))
            {
                PlugInCache = PlugInCache.Load(stCacheFile);
                return;
            }
            PlugInCache = PlugInCache.Scan(PlugInsFolder);
            PlugInCache.Save(stCacheFile);
        }

        /// <summary>
        /// As InitializePlugInCache(arg0). The cached plug-ins carry no licence protection data, so
        /// there is no licence to ask the reporter about.
        /// </summary>
        public void InitializePlugInCache(object arg0, Licensing.ILicensingInitializationReporter reporter, ref bool bGetLicencedPluginsIncludingFloating)
        {
            InitializePlugInCache(arg0);
        }

        /// <summary>
        /// Copies the plug-in assembly to PlugIns\{guid}\{version}\ and lists it in the cache file.
        /// Null when the assembly carries no plug-in guid.
        /// </summary>
        public PlugInInformation InstallPlugIn(string extractedLocalPath)
        {
            Assembly assembly = Assembly.LoadFrom(extractedLocalPath);
            PlugInGuidAttribute guid = PlugInGuidAttribute.FromAssembly(assembly);
            if (guid == null)
                return null;
            var name = new PlugInName(guid.Guid, AssemblyName.GetAssemblyName(extractedLocalPath).Version);
            string stFolder = Path.Combine(PlugInsFolder, name.Guid.ToString(), name.Version.ToString());
            Directory.CreateDirectory(stFolder);
            File.Copy(extractedLocalPath, Path.Combine(stFolder, Path.GetFileName(extractedLocalPath)), true);
            PlugInCache = PlugInCache.Scan(PlugInsFolder);
            PlugInCache.Save(CalculatePlugInCacheFile(RootFolder, false));
            var title = (AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            return new PlugInInformation { Name = name, Title = title != null ? title.Title : Path.GetFileNameWithoutExtension(extractedLocalPath) };
        }
    }
}
