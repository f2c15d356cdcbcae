// Stand-in for the installation side of the platform's component manager, all under its root
// folder: the plug-ins folder (PlugIns\{guid}\{version}\file), the plug-in cache file that lists
// what is installed there (Settings\PlugInCache.xml), installing and uninstalling a plug-in, the
// profiles (Profiles\NAME.profile) and their check, and the start culture (Settings\StartupCulture.txt).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {
        PlugInCache _plugInCache;
        ProfileList _profileList;
        string _stProfilesFolder;
        IActiveProfile _activeProfile;
        readonly GacSearchPathes _gacSearchPathes = new GacSearchPathes();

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

        public IInformationalProfileList InformationalProfileList
        {
            get { return ProfileList; }
        }

        /// <summary>The profile set by SetActiveProfile, else the saved profile of ActiveProfileName, else null.</summary>
        public IActiveProfile ActiveProfile
        {
            get
            {
                if (_activeProfile != null)
                    return _activeProfile;
                return ActiveProfileName == null ? null : ProfileList.GetProfile(ActiveProfileName);
            }
            set { _activeProfile = value; }
        }

        public void SetActiveProfile(string stProfileName, Profile profile)
        {
            ActiveProfileName = stProfileName;
            _activeProfile = profile;
        }

        public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

        public bool DisableReferenceChecksDuringInstall { get; set; }

        /// <summary>Further folders (relative to the plug-in or absolute) where signed references are looked for during an install.</summary>
        public IAdditionalGacSearchPathesDuringInstall AdditionalGacSearchPathesDuringInstall
        {
            get { return _gacSearchPathes; }
        }

        class GacSearchPathes : List<string>, IAdditionalGacSearchPathesDuringInstall
        {
        }

        string StartupCultureFile
        {
            get { return Path.Combine(RootFolder, "Settings", "StartupCulture.txt"); }
        }

        void WriteStartupCulture(string stName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StartupCultureFile));
            File.WriteAllText(StartupCultureFile, stName);
        }

        /// <summary>An empty settings file (or none) means the culture of the system.</summary>
        public bool SameStartupCultureAsOS
        {
            get { return !File.Exists(StartupCultureFile) || File.ReadAllText(StartupCultureFile).Trim().Length == 0; }
            set
            {
                if (value)
                    WriteStartupCulture("");
                else if (SameStartupCultureAsOS)
                    WriteStartupCulture(CultureInfo.CurrentUICulture.Name);
            }
        }

        /// <summary>The culture the program starts in, or null when it follows the system.</summary>
        public CultureInfo SpecificStartupCulture
        {
            get { return SameStartupCultureAsOS ? null : CultureInfo.GetCultureInfo(File.ReadAllText(StartupCultureFile).Trim()); }
            set { WriteStartupCulture(value == null ? "" : value.Name); }
        }

        /// <summary>The plug-in cache, read when first asked for.</summary>
        public PlugInCache PlugInCache
        {
            get
            {
                if (_plugInCache == null)
                    InitializePlugInCache(null);
                return _plugInCache;
            }
            set { _plugInCache = value; }
        }

        public void InitializePlugInCache(object reporter)
        {
            bool bSuccess;
            InitializePlugInCache(reporter, out bSuccess);
        }

        public void InitializePlugInCache(object reporter, ILicensingInitializationReporter licensingReporter, ref bool bGetLicencedPluginsIncludingFloating)
        {
            InitializePlugInCache(reporter);
        }

        /// <summary>
        /// Reads the plug-in cache file; the plug-ins whose files changed, came or went since are
        /// read again from their assemblies and the file is written anew.
        /// </summary>
        public void InitializePlugInCache(object reporter, out bool bComManInitializedSucessfully)
        {
            string cacheFile = CalculatePlugInCacheFile(RootFolder, false);
            var stamps = new Dictionary<string, string>();
            List<PlugInInformation> cached = PlugInReader.Read(cacheFile, stamps);
            var plugIns = new List<PlugInInformation>();
            var current = new Dictionary<string, string>();
            bool bChanged = false;
            foreach (string file in PlugInFiles())
            {
                string stamp = PlugInReader.Stamp(file);
                current[file] = stamp;
                PlugInInformation info = cached.FirstOrDefault(p => p._stCodeBase == file);
                if (info == null || stamps[file] != stamp)
                {
                    try
                    {
                        info = PlugInReader.Read(file);
                    }
                    catch (FileIsNotAPlugInException ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                        continue;
                    }
                    bChanged = true;
                }
                plugIns.Add(info);
            }
            if (bChanged || cached.Count != plugIns.Count || !File.Exists(cacheFile))
                PlugInReader.Write(cacheFile, current, plugIns);
            _plugInCache = new PlugInCache(plugIns, ProfileConstraint);
            bComManInitializedSucessfully = true;
        }

        VersionConstraint ProfileConstraint(Guid plugInGuid)
        {
            IActiveProfile profile = ActiveProfile;
            return profile == null ? null : profile.GetVersionConstraint(plugInGuid);
        }

        /// <summary>The assemblies of the plug-ins folder, in folders named by a guid and a version.</summary>
        IEnumerable<string> PlugInFiles()
        {
            var files = new List<string>();
            if (!Directory.Exists(PlugInsFolder))
                return files;
            foreach (string guidFolder in Directory.GetDirectories(PlugInsFolder))
            {
                Guid guid;
                if (!Guid.TryParse(Path.GetFileName(guidFolder), out guid))
                    continue;
                foreach (string versionFolder in Directory.GetDirectories(guidFolder))
                {
                    Version version;
                    if (Version.TryParse(Path.GetFileName(versionFolder), out version))
                        files.AddRange(Directory.GetFiles(versionFolder, "*.dll").Where(f => !f.EndsWith(".resources.dll", StringComparison.OrdinalIgnoreCase)).Select(Path.GetFullPath));
                }
            }
            return files.OrderBy(f => f, StringComparer.Ordinal);
        }

        /// <summary>The class with the type guid in the installed plug-in version the constraint picks, loaded from its assembly; null when none.</summary>
        internal Type GetInstalledPlugInType(Guid typeGuid, VersionConstraint constraint)
        {
            TypeInformation info = PlugInCache.GetTypeInformation(typeGuid, constraint);
            OwningPlugInComponent owner = info == null ? null : info.OwningComponent as OwningPlugInComponent;
            PlugInInformation plugIn = owner == null ? null : PlugInCache.GetPlugInInformation(owner.PlugInName);
            if (plugIn == null)
                return null;
            try
            {
                return Assembly.LoadFrom(plugIn.CodeBase).GetType(info.TypeName, false);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>Deletes the cache file; the cache is read from the assemblies when next asked for.</summary>
        public void ResetPlugInCache()
        {
            File.Delete(CalculatePlugInCacheFile(RootFolder, false));
            _plugInCache = null;
        }

        /// <summary>Reads the plug-in information of an assembly file, installed or not.</summary>
        public PlugInInformation GetPlugInInformation(string plugInPath)
        {
            return PlugInReader.Read(plugInPath);
        }

        public PlugInInformationContext GetPlugInformationContext(string plugInPath)
        {
            return new PlugInInformationContext { PlugInInformation = GetPlugInInformation(plugInPath) };
        }

        /// <summary>
        /// Installs the plug-in assembly with its satellite assemblies into PlugIns/GUID/VERSION/
        /// and adds it to the cache. Unless the reference checks are off, every reference must
        /// resolve (in the GAC too where that is permitted). Returns the installed plug-in; null for
        /// an assembly that carries no plug-in guid.
        /// </summary>
        public PlugInInformation InstallPlugIn(string plugInPath)
        {
            if (PlugInGuidAttribute.FromAssembly(Assembly.LoadFrom(plugInPath)) == null)
                return null;
            PlugInInformation info = PlugInReader.Read(plugInPath);
            if (PlugInCache.GetPlugInInformation(info.Name) != null)
                throw new InvalidOperationException(string.Format("The plug-in {0} is already installed.", info.Name));
            if (!DisableReferenceChecksDuringInstall)
            {
                ICollection<string> failed;
                ICollection<ReferencedAssembly> references = ResolvePluginDependencies(plugInPath, out failed);
                var unresolved = references.Where(r => (r.ResolutionType & ReferencedAssembly.AssemblyResolutionType.Failed) != 0
                    && !(PermitUnresolvedAssembliesIfPresentInGAC && r.ResolutionType == ReferencedAssembly.AssemblyResolutionType.MissingInterfaceInstalledInGac)).ToList();
                foreach (ReferencedAssembly reference in unresolved)
                    System.Diagnostics.Trace.WriteLine(string.Format("Unresolved reference {0}: {1}", reference.FullName, reference.Explanation));
                if (unresolved.Count > 0)
                    throw new InvalidOperationException(string.Format("The plug-in {0} has {1} unresolved reference(s).", info.Name, unresolved.Count));
            }
            string target = Path.Combine(PlugInsFolder, info.Name.Guid.ToString(), info.Name.Version.ToString());
            Directory.CreateDirectory(target);
            string source = Path.GetDirectoryName(Path.GetFullPath(plugInPath));
            string fileName = Path.GetFileName(plugInPath);
            File.Copy(plugInPath, Path.Combine(target, fileName), true);
            foreach (CultureInfo culture in info.Cultures)
            {
                Directory.CreateDirectory(Path.Combine(target, culture.Name));
                string satellite = Path.Combine(culture.Name, Path.ChangeExtension(fileName, ".resources.dll"));
                File.Copy(Path.Combine(source, satellite), Path.Combine(target, satellite), true);
            }
            System.Diagnostics.Trace.WriteLine(string.Format("Installed plug-in {0} into {1}", info.Name, target));
            InitializePlugInCache(null);
            return PlugInCache.GetPlugInInformation(info.Name);
        }

        /// <summary>Removes a plug-in installed in the PlugIns folder; the parts beside the platform cannot be uninstalled.</summary>
        public void UninstallPlugIn(PlugInName name)
        {
            PlugInInformation info = PlugInCache.GetPlugInInformation(name);
            if (info == null)
                throw new InvalidOperationException(string.Format("The plug-in {0} is not installed.", name));
            string folder = Path.GetDirectoryName(info._stCodeBase);
            if (!folder.StartsWith(Path.GetFullPath(PlugInsFolder) + Path.DirectorySeparatorChar))
                throw new InvalidOperationException(string.Format("The plug-in {0} is part of the platform and cannot be uninstalled.", name));
            Directory.Delete(folder, true);
            string guidFolder = Path.GetDirectoryName(folder);
            if (!Directory.EnumerateFileSystemEntries(guidFolder).Any())
                Directory.Delete(guidFolder);
            InitializePlugInCache(null);
        }

        /// <summary>
        /// Checks that the profile's plug-ins are installed in a version its constraints pick, and
        /// that a plug-in that needs a licence key has one; there is no licence store here, so such
        /// a plug-in always lacks its key. Tells the reporter of each problem; false on any.
        /// </summary>
        public bool CheckProfile(object profile, ICheckProfileReporter reporter)
        {
            IActiveProfile active = profile as IActiveProfile;
            if (active == null)
                return false;
            bool bOk = true;
            Guid[] entries = profile is Profile ? ((Profile)profile).GetEntries() : PlugInCache.GetPlugIns().Where(g => active.GetVersionConstraint(g) != null).ToArray();
            foreach (Guid plugInGuid in entries)
            {
                Version version = active.GetVersionConstraint(plugInGuid).FindVersionFast(PlugInCache.GetPlugInVersionsFast(plugInGuid));
                if (version == null)
                {
                    if (reporter != null && reporter.CheckMissingPlugInVersions)
                    {
                        bOk = false;
                        if (!reporter.OnPlugInVersionIsMissing(plugInGuid))
                            return false;
                    }
                    continue;
                }
                PlugInInformation info = PlugInCache.GetPlugInInformation(new PlugInName(plugInGuid, version));
                if (info.PlugInKey != null && reporter != null && reporter.CheckMissingPlugInKeys)
                {
                    bOk = false;
                    if (!reporter.OnPlugInKeyIsMissing(info))
                        return false;
                }
            }
            return bOk;
        }
    }
}
