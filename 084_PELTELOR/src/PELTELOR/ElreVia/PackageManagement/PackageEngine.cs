namespace PELTELOR.ElreVia.PackageManagement
{
  using PELTELOR.ElreVia.PackageManagement.Properties;
  using PELTELOR.ElreVia.Utilities;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Xml;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Compression;
  using PELTELOR.ElreVia.Compression.Zip;
  using PELTELOR.ElreVia.Core;
  using System.Linq;

  /// <summary>
  /// Instance of this class is registered in the system instance table of ElreVia.
  /// </summary>
  [TypeGuid("{EC45D9AD-B9B5-43dd-B51A-4E4EDC1C54BD}")]
  [SystemInterface(typeof(IPackageEngine))]
  public class PackageEngine : IPackageEngine8, ISystemInstanceRequiresInitialization
  {
    private static readonly byte[] BUFFER = new byte[1024768];
    private static readonly string MANIFEST = "package.manifest";
    private List<string> _tempDirs = new List<string>();
    private string _stLogFile;
    private enum ProcessProgressFileResult
    {
      ImplicitContinue,
      ExplicitContinue,
      Cancel
    }

    #region IPackageEngine Members

    /// <summary>
    /// This function is called by ElreVia.exe only. Do not use.
    /// </summary>
    public void OnAllSystemInstancesAvailable()
    {
      APEnvironment.Engine.Exiting += OnEngineExiting;
      APEnvironment.Engine.UIReady += OnUIReady;
    }

    /// <summary>
    /// Creates a package object from a package archive (, i.e. a PMI file).
    /// </summary>
    /// <param name="stream">Opened stream to the package archive (PMI). Has to be seekable.</param>
    /// <returns>The package object</returns>
    /// <exception cref="ArgumentNullException">Stream is null.</exception>
    /// <exception cref="FormatException">The format of the package archive is invalid or the manifest is missing.</exception>
    /// <exception cref="IOException">An I/O error occurred.</exception>
    public IPackage LoadCompressedPackage(Stream stream)
    {
      if (stream == null) {
        throw new ArgumentNullException("stream");
      }

      // Each loaded archive is extracted into its own GUID-named folder in the temp directory. The
      // folder is recorded so it can be deleted when the engine exits.
      string workPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
      Directory.CreateDirectory(workPath);
      _tempDirs.Add(workPath);

      try
      {
        ZipFile zipFile = new ZipFile(stream);

        // retrieve temp working path and all files from package
        foreach (ZipEntry entry in zipFile) {
          if (!String.IsNullOrEmpty(entry.Name)) {
            if (entry.IsDirectory) {
              string dir = entry.Name;
              dir = dir.Replace('/', '\\');
              dir = dir.TrimStart('\\');
              dir = GetEntryPath(workPath, dir);
              Directory.CreateDirectory(dir);
              Directory.SetCreationTime(dir, entry.DateTime);
              Directory.SetLastWriteTime(dir, entry.DateTime);
              Directory.SetLastAccessTime(dir, entry.DateTime);
            } else {
              string file = entry.Name;
              file = file.Replace('/', '\\');
              file = file.TrimStart('\\');
              file = GetEntryPath(workPath, file);

              Directory.CreateDirectory(Path.GetDirectoryName(file));

              using (Stream outputStream = AuthFile.Create(file)) {
                using (Stream inputStream = zipFile.GetInputStream(entry)) {
                  int length;

                  // Uses one shared static buffer for all extractions, so two archives must not be
                  // extracted at the same time.
                  while  ((length = inputStream.Read(BUFFER, 0, BUFFER.Length)) > 0) {
                    outputStream.Write(BUFFER, 0, length);
                  }
                }
              }

              AuthFile.SetCreationTime(file, entry.DateTime);
              AuthFile.SetLastWriteTime(file, entry.DateTime);
              AuthFile.SetLastAccessTime(file, entry.DateTime);
            }
          }
        }
      } catch (ZipException) {
        throw new FormatException(Resources.InvalidPackageFileFormat);
      } catch {
        throw;
      }

      // check if manifest file exists
      string manifestFile = Path.Combine(workPath, MANIFEST);

      if (!AuthFile.Exists(manifestFile)) {
        throw new FormatException(Resources.ManifestNotFound);
      }

      IPackage package;

      // The manifest is read from the extracted copy, so component file paths resolve against
      // workPath.
      using (Stream stream2 = AuthFile.OpenRead(manifestFile)) {
        package = LoadExtractedPackage(stream2, workPath);
      }

      return package;
    }

    private static string GetEntryPath(string workPath, string entryName)
    {
      // The base path gets exactly one trailing separator so a sibling directory whose name merely
      // starts with the work folder name does not pass the prefix test.
      string basePath = Path.GetFullPath(workPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string fullPath = Path.GetFullPath(Path.Combine(workPath, entryName));

      // Rejects any entry whose resolved path leaves the work folder, for example one containing
      // "..\", by reporting a format error instead of writing outside it.
      if (!(fullPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
        throw new FormatException(Resources.InvalidPackageFileFormat);
      }

      return fullPath;
    }

    /// <summary>
    /// Creates a package object.
    /// </summary>
    /// <param name="stream">Stream to the package's manifest file.</param>
    /// <param name="stBaseDir">The directory in which the component files are located.</param>
    /// <returns>The package object.</returns>
    /// <exception cref="ArgumentNullException">Stream is null.</exception>
    /// <exception cref="XmlException">The format of the manifest file is invalid.</exception>
    public IPackage LoadExtractedPackage(Stream stream, string stBaseDir)
    {
      if (stream == null) {
        throw new ArgumentNullException("stream");
      }

      // create document
      XmlDocument manifestDocument = new XmlDocument();
      // Disables resolving external entities and DTDs when reading the manifest.
      manifestDocument.XmlResolver = null;
      manifestDocument.Load(stream);

      // create package
      return new Package(manifestDocument.DocumentElement, stBaseDir, this, true);
    }

    /// <summary>
    /// Creates an installation context for a given package. The instantiated context object requires that package variables will be assigned.
    /// </summary>
    /// <param name="package">Package which shall be installed.</param>
    /// <returns>
    /// The instantiated context object.
    /// </returns>
    public IPackageInstallationContext CreateContext(IPackage package)
    {
      return CreateContext(package, InstallationMode.Default, false);
    }

    /// <summary>
    /// Context, that is able to use a new attribute: a package path (where the package will be stored).
    /// </summary>
    /// <param name="package">Package which shall be installed.</param>
    /// <param name="packagePath">The path where the package is stored.</param>
    /// <returns>Instantiated context object.</returns>
    public IPackageInstallationContext CreateContext(IPackage package, string packagePath)
    {
      return CreateContext(package, InstallationMode.Default, false, packagePath);
    }

    /// <summary>
    /// Creates an installation context for a given package with the given installation mode.
    /// </summary>
    /// <param name="package">Package which shall be installed.</param>
    /// <param name="mode">Installation <see cref="InstallationMode"/></param>
    /// <param name="bHideInUI">True if the package shall be hidden in the user interface.</param>
    /// <returns>Instantiated context object.</returns>
    public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI)
    {
      return CreateContext(package, mode, bHideInUI, null);
    }

    /// <summary>
    /// Creates an installation context for a given package. The instantiated context object restricts which
    /// components and target profiles can be selected successfully.
    /// </summary>
    /// <param name="package">Package which shall be installed.</param>
    /// <param name="mode">Installation <see cref="InstallationMode"/></param>
    /// <param name="bHideInUI">True if the package shall be hidden in the user interface.</param>
    /// <param name="packagePath">The path where the package is stored.</param>
    /// <returns>
    /// The instantiated context object.
    /// </returns>
    public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI, string packagePath = null)
    {
      return new PackageInstallationContext(package, mode, bHideInUI, packagePath);
    }

    /// <summary>
    /// Provides a list of installed packages.
    /// </summary>
    /// <returns>
    /// Array of <see cref="IPackageInstallationInfo"/> interfaces.
    /// </returns>
    public IPackageInstallationInfo[] GetInstalledPackages()
    {
      using (AbstractPackageDatabase pdb = new EffectivePackageDatabase()) {
        string[] installationKeys = pdb.GetInstallationKeys();
        Debug.Assert(installationKeys != null);
        IPackageInstallationInfo[] installationInfos = new IPackageInstallationInfo[installationKeys.Length];

        for (int i = 0; i < installationKeys.Length; i++) {
          installationInfos[i] = pdb.GetInstallationInfo(installationKeys[i]);
        }

        return installationInfos;
      }
    }

    /// <summary>
    /// Provides a context object for an installed package. The interface can also be used for uninstallation and for administrating target profiles.
    /// Returns null if no record is found for the given package.
    /// </summary>
    /// <param name="id">Id of the installed package.</param>
    /// <param name="version">Version of the installed package.</param>
    /// <returns>
    /// Context object.
    /// </returns>
    public IPackageInstallationContext GetInstalledPackage(Guid id, Version version)
    {
      using (AbstractPackageDatabase pdb = new EffectivePackageDatabase()) {
        string installationKey = pdb.GetInstallationKey(id, version);

        if (installationKey == null) {
          return null;
        }

        string packageFile = pdb.GetPackageFile(installationKey);

        if (packageFile == null) {
          return null;
        }

        if (!AuthFile.Exists(packageFile)) {
          return null;
        }

        // Each call extracts the stored archive again into a new temp folder.
        using (Stream stream = AuthFile.OpenRead(packageFile)) {
          IPackage package = LoadCompressedPackage(stream);

          if (package == null) {
            return null;
          }

          int[] ids = pdb.GetSelectedComponentIds(installationKey);

          if (ids == null) {
            return null;
          }

          string[] profiles = pdb.GetSelectedTargetProfiles(installationKey);

          if (profiles == null) {
            return null;
          }

          IDictionary<int, string> targetDirs = pdb.GetTargetDirectories(installationKey);

          if (targetDirs == null) {
            return null;
          }

          IPackageInstallationInfo info = pdb.GetInstallationInfo(installationKey);

          if (info == null) {
            return null;
          }

          string log = pdb.GetLog(installationKey, "Install");

          if (log == null) {
            return null;
          }

          bool hideInUI = pdb.GetHideInUI(installationKey);

          PackageInstallationContext context = new PackageInstallationContext(
            package,
            hideInUI,
            ids,
            profiles,
            targetDirs,
            info.Timestamp,
            installationKey,
            log,
            null);

          return context;
        }
      }
    }

    /// <summary>
    /// Installs a package. The context argument indicates the install settings like the components to be installed and the file locations.
    /// </summary>
    /// <remarks>
    /// Instead of <see cref="Install"/>, you can use <see cref="UACAwareInstall"/>, which runs the installation in a separate process
    /// that is elevated if required.
    /// </remarks>
    /// <param name="context">Installation context which is provided by CreateContext.</param>
    /// <returns>
    /// true if installation was successful; false otherwise.
    /// </returns>
    public bool Install(IPackageInstallationContext context)
    {
      bool bInstall = false;

      try {
        bInstall = _Install(context, false);
      }
      finally {
        // Caches are rebuilt or the library compound operation is closed even when installation
        // fails or throws, so that operation is not left open.
        UpdateCaches(context);
      }

      return bInstall;
    }

    private void UpdateCaches(IPackageInstallationContext context)
    {
      // rebuild device cache
      if (IsToRebuild(context, KindOfCaches.Device)) {
        APEnvironment.DeviceRepository.SaveDeviceCache();
      }

      // rebuild library cache
      if (IsToRebuild(context, KindOfCaches.Library) && APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(Common.LibraryRepository)) {
        APEnvironment.ManagedLibraryMgr.EndCompoundOperation(Common.LibraryRepository);
      }
    }

    /// <summary>
    /// Only contexts that implement the seventh interface can ask for a cache rebuild. A null
    /// CachesToRebuild means no rebuild.
    /// </summary>
    private static bool IsToRebuild(IPackageInstallationContext context, KindOfCaches cache)
    {
      var ctx = context as IPackageInstallationContext7;
      if (ctx != null) {
        return ctx.CachesToRebuild != null && ctx.CachesToRebuild.Value.HasFlag(cache);
      }

      return false;
    }

    /// <summary>
    /// Simulates the installation of a package. The context argument indicates the install settings like the components to be installed and the file locations.
    /// The caches for devices and libraries are not rebuilt. You can call <see cref="Install"/> to rebuild the caches.
    /// </summary>
    /// <remarks>
    /// The installation will not performed, but all installation information will be provided.
    /// </remarks>
    /// <param name="context">Installation context which is provided by CreateContext.</param>
    /// <returns>
    /// true if installation was successful; false otherwise.
    /// </returns>
    /// <exception cref="ArgumentNullException">Context is null.</exception>
    /// <exception cref="InvalidOperationException">Package is already installed.</exception>
    public bool SimulateInstall(IPackageInstallationContext context)
    {
      return _Install(context, true);
    }

    /// <summary>
    /// Starts or stops the timer which regularily searches for package updates.
    /// </summary>
    /// <param name="enabled">Flag as boolean: true means start, false means stop.</param>
    public void AutomaticUpdateSearch(bool enabled)
    {
      if (enabled) {
        UpdateManager.Instance().StartTimer();
      } else {
        UpdateManager.Instance().StopTimer();
      }
    }

    /// <summary>
    /// Searches for package updates.
    /// </summary>
    public IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates()
    {
      return UpdateManager.Instance().SearchForNewPackageUpdates();
    }

    /// <summary>
    /// Starts an asynchronous operation which searches for package updates on the server.
    /// </summary>
    public IAsyncResult BeginSearchForNewPackageUpdates()
    {
      return UpdateManager.Instance().BeginSearchForNewPackageUpdates();
    }

    /// <summary>
    /// Ends the asynchronous search for package updates and provides the found updates.
    /// </summary>
    /// <param name="result">The result of <see cref="BeginSearchForNewPackageUpdates"/>.</param>
    public IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result)
    {
      return UpdateManager.Instance().EndSearchForNewPackageUpdates(result);
    }

    public IPackageInstallationInfo GetLastInstalledStorePackage()
    {
      using (AbstractPackageDatabase pdb = new EffectivePackageDatabase()) {
        string installationKey = pdb.GetLastInstalledStoreInstallationKey();

        if (string.IsNullOrEmpty(installationKey)) {
          return null;
        }

        return pdb.GetInstallationInfo(installationKey);
      }
    }

    /// <summary>
    /// Does not check for a missing key; the null key is passed straight to the database.
    /// </summary>
    public IPackageInstallationInfo GetPackageInstallationInfo(Guid id, Version version)
    {
      using (AbstractPackageDatabase pdb = new EffectivePackageDatabase()) {
        string installationKey = pdb.GetInstallationKey(id, version);
        return pdb.GetInstallationInfo(installationKey);
      }
    }

    #endregion IPackageEngine Members

    #region IPackageEngine2 Members

    /// <summary>
    /// Adds a target profile to a (loaded) installed package.
    /// </summary>
    /// <param name="context">The context object of the package to which the profile shall be added</param>
    /// <param name="profile">The profile to be added.</param>
    /// <returns>True if target profile has been added, false otherwise</returns>
    /// <exception cref="ArgumentNullException">Context is null.</exception>
    /// <exception cref="ArgumentException">You must use CreateContext() in order to create an instance of IPackageInstallationContext.</exception>
    public bool AddProfile(IPackageInstallationContext context, string profile)
    {
      return AddProfile(context, profile, string.Empty);
    }

    public bool PackageIsInBlacklist(Guid guid, Version version, string stBlackListFile)
    {
      try {
        if (!AuthFile.Exists(stBlackListFile)) {
          return false;
        }

        XmlTextReader file = new XmlTextReader(AuthFile.OpenRead(stBlackListFile));
        file.XmlResolver = null;
        LList<Tuple<Guid, Version>> versions = new LList<Tuple<Guid, Version>>();
        Guid bl_guid = Guid.Empty;
        Version null_version = new Version(0, 0, 0, 0);
        Version bl_version = null_version;
        LList<Guid> special_cases = new LList<Guid>();

        while (file.Read()) {
          switch (file.NodeType) {
            case XmlNodeType.Element:
              if (file.Name.Equals("PackageGuid", StringComparison.OrdinalIgnoreCase)) {
                Guid.TryParse(file.ReadElementContentAsString(), out bl_guid);
              } else if (file.Name.Equals("VersionOlderThan", StringComparison.OrdinalIgnoreCase)) {
                string blStr = file.ReadElementContentAsString();
                if (!Version.TryParse(blStr, out bl_version) && !string.IsNullOrEmpty(blStr) && blStr.Equals("*", StringComparison.InvariantCultureIgnoreCase)) {
                  bl_version = null;
                }
              }
              break;

            // Unlike the other overload, the GUID and version are reset on every closing tag, so a
            // pair is only stored if both values are current when the check below runs.
            case XmlNodeType.EndElement:
              bl_guid = Guid.Empty;
              bl_version = null_version;
              break;
          }

          if (bl_guid != Guid.Empty && bl_version > null_version) {
            versions.Add(new Tuple<Guid, Version>(bl_guid, bl_version));
          } else if (bl_guid != Guid.Empty && bl_version == null) {
            special_cases.Add(bl_guid);
          }
        }

        if (versions.Count > 0 && versions.Any(p => p.Item1 == guid && version < p.Item2)) {
          return true;
        } else if (special_cases.Any()) {
          return special_cases.Contains(guid);
        }
      } catch (Exception) {
        return false;
      }

      return false;
    }

    private string BlackListFile
    {
      get
      {
        string file = Path.Combine(Common.GetCurrentExecutingDirectory(this.GetType().Assembly), @"BlackList\BlackList.xml");
        
        if (!AuthFile.Exists(file)) {
          file = string.Empty;
        }

        return file;
      }
    }

    public bool PackageIsInBlacklist(Guid guid, Version version, out bool bPreventInstallation)
    {
      bPreventInstallation = false;

      try {
        // BlackListFile returns an empty string when the file is missing. The property is
        // evaluated again on each use, so the file existence is checked more than once.
        if (!AuthFile.Exists(BlackListFile) || string.IsNullOrEmpty(BlackListFile)) {
          return false;
        }

        XmlTextReader file = new XmlTextReader(AuthFile.OpenRead(BlackListFile));
        file.XmlResolver = null;
        LList<Tuple<Guid, Version>> versions = new LList<Tuple<Guid, Version>>();
        Guid bl_guid = Guid.Empty;
        Version null_version = new Version(0, 0, 0, 0);
        Version bl_version = null_version;
        LList<Guid> special_cases = new LList<Guid>();
        LList<Tuple<GuidAndVersion, bool>> ListPreventInstall = new LList<Tuple<GuidAndVersion, bool>>();
        bool bValue = false;

        while (file.Read()) {
          switch (file.NodeType) {
            case XmlNodeType.Element:
              if (file.Name.Equals("PackageGuid", StringComparison.OrdinalIgnoreCase)) {
                Guid.TryParse(file.ReadElementContentAsString(), out bl_guid);
              } else if (file.Name.Equals("VersionOlderThan", StringComparison.OrdinalIgnoreCase)) {
                string blStr = file.ReadElementContentAsString();
                // A version of "*" becomes null, which marks every version of that GUID as listed.
                // Other text that does not parse leaves TryParse's null result in place as well.
                if (!Version.TryParse(blStr, out bl_version) && !string.IsNullOrEmpty(blStr) && blStr.Equals("*", StringComparison.InvariantCultureIgnoreCase)) {
                  bl_version = null;
                }
              } else if (file.Name.Equals("PreventInstallation", StringComparison.InvariantCultureIgnoreCase)) {
                bool.TryParse(file.ReadElementContentAsString(), out bValue);
              }
              break;

            case XmlNodeType.EndElement:
              // Values are collected only when a BlackListEntry closes, so a GUID, version and
              // PreventInstallation flag from one entry are never mixed with another.
              if (file.Name.Equals("BlackListEntry", StringComparison.InvariantCultureIgnoreCase)) {
                if (bl_guid != Guid.Empty && bl_version > null_version) {
                  versions.Add(new Tuple<Guid, Version>(bl_guid, bl_version));
                  ListPreventInstall.Add(new Tuple<GuidAndVersion, bool>(new GuidAndVersion(bl_guid, bl_version), bValue));
                } else if (bl_guid != Guid.Empty && bl_version == null) {
                  special_cases.Add(bl_guid);
                  ListPreventInstall.Add(new Tuple<GuidAndVersion, bool>(new GuidAndVersion(bl_guid, bl_version), bValue));
                }

                bl_guid = Guid.Empty;
                bl_version = null_version;
                bValue = false;
              }
              break;
          }
        }

        GuidAndVersion vergleichElement = new GuidAndVersion(guid, version);

        if (versions.Count > 0 && versions.Any(p => p.Item1 == guid && version < p.Item2)) {
          // bPreventInstallation is taken from the first matching version entry in file order.
          Tuple<GuidAndVersion, bool> GuidVersAndPreventIns = ListPreventInstall.FirstOrDefault(p => p.Item1.GUID == guid && p.Item1.VERSION != null && version < p.Item1.VERSION);

          if (GuidVersAndPreventIns != null) {
            bPreventInstallation = GuidVersAndPreventIns.Item2;
          }

          return true;
        } else if (special_cases.Any()) {
          Tuple<GuidAndVersion, bool> GuidVersAndPreventIns = ListPreventInstall.FirstOrDefault(p => p.Item1.GUID == guid && p.Item1.VERSION == null);

          if (GuidVersAndPreventIns != null) {
            bPreventInstallation = GuidVersAndPreventIns.Item2;
          }

          return special_cases.Contains(guid);
        }
      } catch (Exception) {
        return false;
      }

      return false;
    }
    #endregion IPackageEngine2 Members

    #region IPackageEngine3 Members

    public bool ExecutePostInstallActions(IPackageInstallationContext context)
    {
      if (context == null) {
        throw new ArgumentNullException("context");
      }

      if (!(context is PackageInstallationContext)) {
        throw new ArgumentException("You must use CreateContext() in order to create an instance of IPackageInstallationContext.");
      }

      using (AbstractPackageDatabase packageDatabase = CreatePackageDatabase(false)) {
        using (AbstractItemExecutor itemExecutor = CreateItemExecutor(false)) {
          Installer installer = new Installer((PackageInstallationContext)context, itemExecutor, packageDatabase);
          return installer.ExecutePostInstallActions("Execute post install actions");
        }
      }
    }

    #endregion

    #region private methods

    internal IPackage LoadPackageFromManifest(string url, string stBaseDir)
    {
      if (url == null) {
        throw new ArgumentNullException("url");
      }

      // create document
      XmlDocument manifestDocument = new XmlDocument();

      // Remote manifests are loaded through the default resolver; only local files have resolving
      // turned off.
      if (Common.IsLocalPath(url)) {
        manifestDocument.XmlResolver = null;
        using (AuthFileStream stream = AuthFile.OpenRead(url)) {
          manifestDocument.Load(stream);
        }
      } else {
        manifestDocument.Load(url);
      }

      // create package
      return new Package(manifestDocument.DocumentElement, stBaseDir, this, false); 
    }
    
    private bool _Install(IPackageInstallationContext context, bool simulate)
    {
      if (context == null) {
        throw new ArgumentNullException("context");
      }

      if (!(context is PackageInstallationContext)) {
        throw new ArgumentException("You must use CreateContext() in order to create an instance of IPackageInstallationContext.");
      }

      // An existing record for the same ID and version blocks a new install. A listed package is
      // blocked only when its entry sets PreventInstallation.
      if (GetInstalledPackage(context.Package.Id, context.Package.Version) != null) {
        throw new InvalidOperationException(Resources.PackageAlreadyInstalled);
      }

      bool bPreventInstall = false;
      if (PackageIsInBlacklist(context.Package.Id, context.Package.Version, out bPreventInstall) && bPreventInstall) {
        throw new InvalidOperationException(string.Format(Resources.PackageHasBeenBlocked, context.Package.Name.LocalizedString, context.Package.Version.ToString()));
      }

      // retrieve information
      if (context.RequiresTargetProfile()) {
        DumpToEnvironment(context.GetSelectedTargetProfiles());
      }

      UserLogger logger = new UserLogger(context, GetLogFileName(true, true));
      try {
        Common.DuringPackageInstallation = true;

        using (AbstractPackageDatabase packageDatabase = CreatePackageDatabase(simulate)) {
          using (AbstractItemExecutor itemExecutor = CreateItemExecutor(simulate)) {
            Installer installer = new Installer((PackageInstallationContext)context, itemExecutor, packageDatabase);
            return installer.Execute("Install");
          }
        }
      } finally {
        // The user log is attached and the installation flag is cleared even when the installer
        // throws.
        SetUserLogFile(context, logger.GetLogFile());
        logger.Dispose();
        Common.DuringPackageInstallation = false;
      }
    }

    private static AbstractPackageDatabase CreatePackageDatabase(bool simulate)
    {
      if (simulate) {
        return new SimulatingPackageDatabase();
      } else {
        return new EffectivePackageDatabase();
      }
    }

    private static AbstractItemExecutor CreateItemExecutor(bool simulate)
    {
      if (simulate) {
        return new SimulatingItemExecutor();
      } else {
        return new EffectiveItemExecutor();
      }
    }

    /// <summary>
    /// Uninstalls a package. The context argument indicates additional settings.
    /// </summary>
    /// <param name="context">The context of the installed package. Provided by GetInstalledPackage. It contains information
    /// like the selected components, target profiles and the directory search info.</param>
    /// <exception cref="ArgumentNullException">The context is null.</exception>
    /// <exception cref="ArgumentException">The context was not created by CreateContext or GetInstalledPackage.</exception>
    /// <remarks>
    /// Instead of <see cref="Uninstall"/>, you can use <see cref="UACAwareUninstall"/>, which runs the uninstallation in a separate process
    /// that is elevated if required.
    /// </remarks>
    public void Uninstall(IPackageInstallationContext context)
    {
      if (context == null) {
        throw new ArgumentNullException("context");
      }

      if (!(context is PackageInstallationContext)) {
        throw new ArgumentException("You must use CreateContext() in order to create an instance of IPackageInstallationContext.");
      }

      // retrieve information
      if (context.RequiresTargetProfile()) {
        DumpToEnvironment(context.GetSelectedTargetProfiles());
      }

      try {
        Common.DuringPackageInstallation = true;

        using (AbstractPackageDatabase packageDatabase = new EffectivePackageDatabase()) {
          using (AbstractItemExecutor itemExecutor = new EffectiveItemExecutor()) {
            Uninstaller uninstaller = new Uninstaller((PackageInstallationContext)context, itemExecutor, packageDatabase);
            uninstaller.Execute("Uninstall");
          }
        }
      } finally {
        Common.DuringPackageInstallation = false;
        UpdateCaches(context);
      }
    }

    private void OnUIReady()
    {
      UpdateManager.Instance();
    }

    /// <summary>
    /// Deletion errors are ignored so that one locked folder does not stop the rest from being
    /// removed or the timer from stopping.
    /// </summary>
    private void OnEngineExiting()
    {
      // cleanup temporary files
      foreach (string s in _tempDirs) {
        try {
          DirectoryOperation.DeleteDirectorySync(s, true);
        } catch { }
      }

      UpdateManager.Instance().StopTimer();
    }

    #endregion

    #region IPackageEngine4 interface

    private string _stPackageDesignerWorkingDir;

    #region IPackageEngine4 Members

    /// <summary>
    /// Creates a working directory for the package wizard.
    /// <param name="packageId">Id of the package that is being created.</param>
    /// <returns>Working directory for the package wizard.</returns>
    /// </summary>
    public string CreatePackageWizardWorkingDir(Guid packageId)
    {
      // Unlike archive folders, this one is named after the package ID, so calling it again for
      // the same ID reuses the same folder.
      string workPath = Path.Combine(Path.GetTempPath(), packageId.ToString());
      _stPackageDesignerWorkingDir = workPath;
      Directory.CreateDirectory(workPath);
      _tempDirs.Add(workPath);
      return workPath;
    }

    /// <summary>
    /// Creates a new package design context instance.
    /// </summary>
    /// <returns>A <see cref="IPackageDesignContext"/> instance.</returns>
    public IPackageDesignContext CreatePackageDesignContext()
    {
      return new PackageDesignContext();
    }

    public void CreatePackageManifest(IPackage4 package)
    {
      Serializer.CreatePackageManifest((Package)package);
    }

    /// <summary>
    /// Zips the package contents to target file.
    /// </summary>
    /// <param name="packageDirectory">Source package directory.</param>
    /// <param name="targetFile">Target package file.</param>
    /// <returns>True if successfull, false otherwise.</returns>
    public bool CreatePackageArchive(string packageDirectory, string targetFile)
    { 
      return ZipUtil.ZipDirectory(packageDirectory, targetFile, true);
    }

    public bool DoesPackageDBRequireElevation()
    {
      using (AbstractPackageDatabase packageDatabase = new EffectivePackageDatabase()) {
        return packageDatabase.DoesRequireElevation();
      }
    }

    #endregion

    /// <summary>
    /// Failing to set the environment variables is ignored, and installation continues without
    /// them.
    /// </summary>
    private void DumpToEnvironment(string[] profileList)
    {
      string profileString = string.Join(";", profileList);

      try {
        Environment.SetEnvironmentVariable("PM_TARGET_PROFILES", profileString, EnvironmentVariableTarget.Process);
        Environment.SetEnvironmentVariable("AP_ROOT", Common.ExpandEnvironmentVariables("%AP_ROOT%"), EnvironmentVariableTarget.Process);
      }catch(Exception) {
      }
    }

    /// <summary>
    /// This method determines if the remote process is possible (OS independent).
    /// </summary>
    /// <returns>True, if remote process installation is possible (for OS Vista and higher).</returns>
    public bool SupportsUAC()
    {
      // Elevation prompts are available only on NT-based Windows with a major version of 6 or
      // higher.
      return (Environment.OSVersion.Platform == PlatformID.Win32NT) && Environment.OSVersion.Version.Major >= 6;
    }

    /// <summary>
    /// This method starts a process to install a package. The process will require elevation if needed.
    /// </summary>
    /// <param name="context">Installation context which is provided by CreateContext.</param>
    /// <param name="packageFile">The location of the package.</param>
    /// <returns>True, if install was successful, false otherwise.</returns>
    public bool UACAwareInstall(IPackageInstallationContext context, string packageFile)
    {
      if (context == null) {
        throw new ArgumentNullException("context");
        }

      if (!(context is PackageInstallationContext)) {
        throw new ArgumentException("You must use CreateContext() in order to create an instance of IPackageInstallationContext.");
      }

      if (GetInstalledPackage(context.Package.Id, context.Package.Version) != null) {
        throw new InvalidOperationException(Resources.PackageAlreadyInstalled);
      }

      bool bElevated = IsElevationRequired(context);

      // create two files for communication
      string progressFile = null;
      string cancelFile = null;

      string stFile = Path.Combine(ComponentManager.Singleton.CommonFolder, @"PackageManagerCLI.exe");

      if (!AuthFile.Exists(stFile)) {
        throw new NotSupportedException("Package manager process " + stFile + " not found.");
      }

      try {
        progressFile = Path.GetTempFileName();
        cancelFile = Path.GetTempFileName();

        _stLogFile = GetLogFileName(true, false);

        SetUserLogFile(context);

        // create arguments
        StringBuilder arguments = new StringBuilder();
        arguments.AppendFormat(" --profile=\"{0}\"", EscapeArgument(APEnvironment.ProfileName, true));
        arguments.AppendFormat(" --culture=\"{0}\"", Thread.CurrentThread.CurrentUICulture.Name);
        arguments.AppendFormat(" --install=\"{0}\"", EscapeArgument(packageFile, true));

        if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).HideInUI) {
          arguments.Append(" --hideInUI");
        }

        if (context.GetSelectedComponents() != null && context.GetSelectedComponents().Length > 0) {
          arguments.Append(" --components=\"");
          bool bFirst = true;

          foreach (int id in context.GetSelectedComponents()) {
            if (!bFirst) {
              arguments.Append(";");
            } else {
              bFirst = false;
            }

            arguments.Append(id);
          }

          arguments.Append("\"");
        }

        if (context.GetSelectedTargetProfiles() != null && context.GetSelectedTargetProfiles().Length > 0) {
          arguments.Append(" --targetProfiles=\"");
          bool bFirst = true;

          foreach (string profile in context.GetSelectedTargetProfiles()) {
            if (!bFirst) {
              arguments.Append(";");
            } else {
              bFirst = false;
            }

            // Passed with bAtClosingQuote false because more text may follow inside the same
            // quoted argument, so the last profile's trailing backslashes are not doubled.
            arguments.Append(EscapeArgument(profile, false));
          }

          arguments.Append("\"");
        }

        if (context.Package.GetTargetDirectoryDefinitions() != null && context.Package.GetTargetDirectoryDefinitions().Length > 0) {
          Dictionary<int, string> targetDirectories = new Dictionary<int, string>();

          foreach (ITargetDirectoryDefinition td in context.Package.GetTargetDirectoryDefinitions()) {
            string directory = context.GetTargetDirectory(td.Id);

            if (directory != null) {
              targetDirectories[td.Id] = directory;
            }
          }

          if (targetDirectories.Count > 0) {
            arguments.Append(" --targetDirectories=\"");
            bool bFirst = true;
            int index = 0;

            foreach (KeyValuePair<int, string> pair in targetDirectories) {
              if (!bFirst) {
                arguments.Append(";");
              } else {
                bFirst = false;
              }

              // Each entry is written as id=path, with entries joined by semicolons. Example: two
              // directories 1 and 3 give --targetDirectories="1=C:\a;3=D:\b".
              arguments.AppendFormat("{0}={1}", pair.Key, EscapeArgument(pair.Value, ++index == targetDirectories.Count));
            }

            arguments.Append("\"");
          }
        }

        arguments.AppendFormat(" --productPathComponent=\"{0}\"", EscapeArgument(APEnvironment.Engine.OEMCustomization.ProductPathComponent, true));
        arguments.AppendFormat(" --progressFile=\"{0}\"", progressFile);
        arguments.AppendFormat(" --logFile=\"{0}\"", _stLogFile);
        arguments.AppendFormat(" --cancelFile=\"{0}\"", cancelFile);
        arguments.Append(" --verbose");
        arguments.Append(" --noConsole");

        if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).Mode == InstallationMode.Integration) {
          arguments.Append(" --internalMode");
        }

        // create process
        ProcessStartInfo psi = new ProcessStartInfo {
          Verb = (bElevated) ? "runas" : string.Empty,
          FileName = stFile,
          Arguments = arguments.ToString(),
          CreateNoWindow = true,
          WindowStyle = ProcessWindowStyle.Hidden
        };

        Process p = Process.Start(psi);

        bool bCancelled = false;
        // Polls every 100 ms on the calling thread until the helper exits, relaying progress and
        // writing CANCEL or CONTINUE replies into the cancel file.
        while (!p.HasExited) {
          ProcessProgressFileResult result = ProcessProgressFile(progressFile, (PackageInstallationContext)context);

          if (result == ProcessProgressFileResult.Cancel || result == ProcessProgressFileResult.ExplicitContinue) {
            if (result == ProcessProgressFileResult.Cancel) {
              bCancelled = true;
            }

            // 100 retries (if process is in a sleeping state and waiting for the continue flag).
            for (int i = 0; i < 100; i++) {
              try {
                AuthFile.WriteAllText(cancelFile, result == ProcessProgressFileResult.Cancel ? "CANCEL" : "CONTINUE");
                break;
              } catch {
                Thread.Sleep(100);
              }
            }
          }

          Thread.Sleep(100);
        }

        // process queue items form progress file
        ProcessProgressFile(progressFile, (PackageInstallationContext)context);

        // Success is judged by the package now being recorded in the database, not by the helper's
        // exit code.
        return (!bCancelled && GetInstalledPackage(context.Package.Id, context.Package.Version) != null);
      } catch (Exception ex) {
        APEnvironment.MessageService.Error(ex.Message, "ErrorDuringInstall");
        return false;
      } finally {
        if (progressFile != null) {
          DirectoryOperation.DeleteFileSync(progressFile);
        }

        if (cancelFile != null) {
          DirectoryOperation.DeleteFileSync(cancelFile);
        }

        // Both this and the log-file update run even when an error occurs; the option-protection
        // flag may have been set by an 'O' line from the helper.
        if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).NeedOptionProtection) {
          APEnvironment.Engine.EnterOptionProtectionMode();
        }

        if (context is IPackageInstallationContext5) {
          SetUserLogFile(context, ((PackageInstallationContext)context).UserLogFileName);
        }
      }
    }

    /// <summary>
    /// Escapes a value for a quoted Windows command-line argument: a run of N backslashes before a
    /// quote becomes 2N+1 so the quote stays literal, other backslash runs pass unchanged. Example:
    /// a\"b becomes a\\\"b. Null or empty input is returned as is.
    /// </summary>
    private static string EscapeArgument(string value, bool bAtClosingQuote)
    {
      if (string.IsNullOrEmpty(value)) {
        return value;
      }

      StringBuilder sb = new StringBuilder();
      int backslashes = 0;

      foreach (char c in value) {
        if (c == '\\') {
          backslashes++;
          continue;
        }

        if (c == '"') {
          sb.Append('\\', backslashes * 2 + 1);
        } else {
          sb.Append('\\', backslashes);
        }

        backslashes = 0;
        sb.Append(c);
      }

      // Trailing backslashes are doubled only when the value is placed right before the closing
      // quote, so that quote still ends the argument. Example: C:\dir\ with bAtClosingQuote true
      // becomes C:\dir\\.
      sb.Append('\\', bAtClosingQuote ? backslashes * 2 : backslashes);
      return sb.ToString();
    }

    private void SetUserLogFile(IPackageInstallationContext context)
    {
      if (context is IPackageInstallationContext5) {
        ((PackageInstallationContext)context).UserLogFileName = GetLogFileName(true, true);
      }
    }

    /// <summary>
    /// The user log is only exposed when it exists and is not empty; otherwise the name is cleared.
    /// </summary>
    private void SetUserLogFile(IPackageInstallationContext context, string stLogFile)
    {
      // The cast to PackageInstallationContext in both branches relies on callers having already
      // checked the context type.
      Boolean bLogfileContainsText = LogfileContainsText(stLogFile);
      if (context is IPackageInstallationContext5 && bLogfileContainsText) {
        ((PackageInstallationContext)context).UserLogFileName = stLogFile;
      } else {
        ((PackageInstallationContext)context).UserLogFileName = string.Empty;
      }
    }

    private Boolean LogfileContainsText(string stFile)
    {
      try {
        if (AuthFile.Exists(stFile)) {
          FileInfo fileInfo = new FileInfo(stFile);
          return fileInfo.Length > 0;
        } else {
          return false;
        }
      } catch { }

      return false;
    }

    /// <summary>
    /// This method starts a process to uninstall a package. The process will require elevation if needed.
    /// </summary>
    /// <param name="context">Installation context which is provided by GetInstalledPackage.</param>
    public void UACAwareUninstall(IPackageInstallationContext context)
    {
      if (context == null) {
        throw new ArgumentNullException("context");
      }

      if (!(context is PackageInstallationContext)) {
        throw new ArgumentException("You must use CreateContext() in order to create an instance of IPackageInstallationContext.");
      }

      // Uninstalling a package that is not recorded does nothing.
      if (GetInstalledPackage(context.Package.Id, context.Package.Version) == null) {
        return;
      }

      bool bElevated = IsElevationRequired(context);

      // create two files for communication
      string progressFile = null;
      string cancelFile = null;

      string stFile = Path.Combine(ComponentManager.Singleton.CommonFolder, @"PackageManagerCLI.exe");

      if (!AuthFile.Exists(stFile)) {
        throw new NotSupportedException("Package manager process " + stFile + " not found.");
      }

      try {
        progressFile = Path.GetTempFileName();
        cancelFile = Path.GetTempFileName();

        _stLogFile = GetLogFileName(false, false);

        // The user log is cleared before uninstall; uninstall does not produce a user log.
        SetUserLogFile(context, string.Empty);

        // create arguments
        StringBuilder arguments = new StringBuilder();
        arguments.AppendFormat(" --profile=\"{0}\"", EscapeArgument(APEnvironment.ProfileName, true));
        arguments.AppendFormat(" --culture=\"{0}\"", Thread.CurrentThread.CurrentUICulture.Name);
        arguments.AppendFormat(" --uninstall=\"{0};{1}\"", context.Package.Id, context.Package.Version);
        arguments.AppendFormat(" --productPathComponent=\"{0}\"", EscapeArgument(APEnvironment.Engine.OEMCustomization.ProductPathComponent, true));
        arguments.AppendFormat(" --progressFile=\"{0}\"", progressFile);
        arguments.AppendFormat(" --cancelFile=\"{0}\"", cancelFile);
        arguments.AppendFormat(" --logFile=\"{0}\"", _stLogFile);
        arguments.Append(" --verbose");
        arguments.Append(" --noConsole");

        // create process
        ProcessStartInfo psi = new ProcessStartInfo {
          Verb = (bElevated) ? "runas" : string.Empty,
          FileName = stFile,
          Arguments = arguments.ToString(),
          CreateNoWindow = true,
          WindowStyle = ProcessWindowStyle.Hidden
        };

        Process p = Process.Start(psi);

        // The uninstall loop ignores cancel requests from the progress lines and never writes to
        // the cancel file.
        while (!p.HasExited) {
          ProcessProgressFile(progressFile, (PackageInstallationContext)context);
          Thread.Sleep(100);
        }

        // process queue items form progress file
        ProcessProgressFile(progressFile, (PackageInstallationContext)context);

        return;
      } catch (Exception ex) {
        APEnvironment.MessageService.Error(ex.Message, "ErrorDuringUninstall");
        return;
      } finally {
        if (progressFile != null) {
          DirectoryOperation.DeleteFileSync(progressFile);
        }

        if (cancelFile != null) {
          DirectoryOperation.DeleteFileSync(cancelFile);
        }

        if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).NeedOptionProtection) {
          APEnvironment.Engine.EnterOptionProtectionMode();
        }
      }
    }

    /// <summary>
    /// Checks if an elevation is required before an installation or uninstallation can start.
    /// </summary>
    /// <param name="context">Installation context which is provided by CreateContext or GetInstalledPackage.</param>
    /// <returns>True, if elevation is required, false otherwise.</returns>
    private bool IsElevationRequired(IPackageInstallationContext context)
    {
      // A context that does not implement the fourth interface cannot say which components need
      // raised rights, so elevation is always requested for it.
      IPackageInstallationContext4 ctx = context as IPackageInstallationContext4;

      if (ctx == null) {
        return true;
      }

      if (ctx.GetSelectedComponentsWhichRequireElevation().Length > 0 || DoesPackageDBRequireElevation()) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// The log is kept at a fixed name in the temp folder and any older copy is deleted, so each
    /// run starts with an empty log that the next run replaces.
    /// </summary>
    private string GetLogFileName(bool bInstall, bool bUser)
    {
      string file = string.Empty;

      if (bUser) {
        file = "UserInstall.log";
      } else {
        file = (bInstall) ? "PackageManagerInstall.log" : "PackageManagerUninstall.log";
      }

      string stFile = Path.Combine(Path.GetTempPath(), file);

      DirectoryOperation.DeleteFileSync(stFile);

      return stFile;
    }

    /// <summary>
    /// Reads and then empties the progress file so that each line is handled only once. Reading is
    /// retried up to 100 times at 100 ms intervals, about 10 seconds in all, while the helper
    /// process holds the file; after that the file counts as having nothing to say.
    /// </summary>
    private static ProcessProgressFileResult ProcessProgressFile(string progressFile, PackageInstallationContext context)
    {
      if (!AuthFile.Exists(progressFile)) {
        return ProcessProgressFileResult.ImplicitContinue;
      }

      string[] lines = null;
      // 100 retries
      for (int i = 0; i < 100; i++) {
        try {
          lines = AuthFile.ReadAllLines(progressFile);
          AuthFile.WriteAllText(progressFile, string.Empty);
        } catch {
          Thread.Sleep(100);
          continue;
        }

        break;
      }

      if (lines == null) {
        return ProcessProgressFileResult.ImplicitContinue;
      }

      // Stops at the first line that asks for Cancel or ExplicitContinue, so any lines after it in
      // the same read are dropped, because the file has already been emptied.
      foreach (string line in lines) {
        ProcessProgressFileResult result = ProcessProgressFileLine(line, context);

        if (result == ProcessProgressFileResult.Cancel || result == ProcessProgressFileResult.ExplicitContinue) {
          return result; 
        }
      }

      return ProcessProgressFileResult.ImplicitContinue;
    }

    private static ProcessProgressFileResult ProcessProgressFileLine(string line, PackageInstallationContext context)
    {
      if (string.IsNullOrWhiteSpace(line)) {
        return ProcessProgressFileResult.ImplicitContinue;
      }

      // The first character selects the message kind and the rest is its payload. 'E' throws,
      // which makes the calling install or uninstall report an error; unknown letters are ignored.
      switch (line[0]) {
        case 'I':
          return GetProcessProgressFileResult(true, false);

        case 'P':
          return GetProcessProgressFileResult(context.ReportComponentProgress(line.Substring(1), 0, 1), false);

        case 'E':
          throw new ApplicationException(line.Substring(1));

        case 'X':
          // 'X' is the only kind where the helper waits for an answer, so a handled log exception
          // yields ExplicitContinue and a CONTINUE must be written to the cancel file.
          return GetProcessProgressFileResult(ReportLogItemException(line.Substring(1), context), true);

        case 'M':
          return GetProcessProgressFileResult(ReportItemProgress(line.Substring(1), context), false);

        case 'C':
          return GetProcessProgressFileResult(ReportComponentProgress(line.Substring(1), context), false);

        case 'A':
          return GetProcessProgressFileResult(ReportPostInstallActionProgress(line.Substring(1), context), false);

        case 'R':
          context.FlagNeedRestart();
          return GetProcessProgressFileResult(true, false);

        case 'O':
          context.FlagNeedOptionProtection();
          return GetProcessProgressFileResult(true, false);

        default:
          return GetProcessProgressFileResult(true, false);
      }
    }

    /// <summary>
    /// A false result from a report callback means the user cancelled. A true result gives
    /// ExplicitContinue only when the helper process is waiting for a reply.
    /// </summary>
    private static ProcessProgressFileResult GetProcessProgressFileResult(bool result, bool externalProcessIsWaiting)
    {
      if (result) {
        if (externalProcessIsWaiting) {
          return ProcessProgressFileResult.ExplicitContinue;
        } 

        return ProcessProgressFileResult.ImplicitContinue;
      }

      return ProcessProgressFileResult.Cancel;
    }

    private static bool ReportLogItemException(string infoString, PackageInstallationContext context)
    {
      string[] parts = infoString.Split(';');

      // Needs kind;data;message. Returning false for a malformed line or an unknown item makes the
      // caller treat the line as a cancel.
      if (parts.Length < 3) {
        return false;
      }

      string kindText = parts[0];
      string dataText = parts[1];
      string messageText = EscapeHelper.Unescape(parts[2]);

      // find log item
      IItem item = null;

      foreach (IComponent comp in context.Package.Components) {
        foreach (IItem i in comp.Items) {
          if (i.GetKindText() == kindText && i.GetDataText() == dataText) {
            item = i;
            break;
          }
        }
      }

      if (item == null) {
        return false;
      }

      context.ReportLogItemException(item, new ApplicationException(messageText));
      return true;
    }

    private static bool ReportPostInstallActionProgress(string infoString, PackageInstallationContext context)
    {
      string[] parts = infoString.Split(';');

      // Post-install action lines with fewer than six fields are skipped as a continue rather than
      // a cancel. Numbers that do not parse become 0.
      if (parts.Length < 6) {
        return true;
      }

      string a_stFileName = parts[0];
      string stZaehler = parts[1];
      string stZaehlerGes = parts[2];
      string stMessageText = parts[3];
      string stIstAnzDurchlaeufe = parts[4];
      string stGesAnzDurchlaeufe = parts[5];

      int zaehler, zaehlerGes, istAnzDurchlaeufe, gesAnzDurchlaeufe;
      int.TryParse(stZaehler, out zaehler);
      int.TryParse(stZaehlerGes, out zaehlerGes);
      int.TryParse(stIstAnzDurchlaeufe, out istAnzDurchlaeufe);
      int.TryParse(stGesAnzDurchlaeufe, out gesAnzDurchlaeufe);

      return context.ReportPostInstallActionProgress(a_stFileName, zaehler, zaehlerGes, stMessageText, istAnzDurchlaeufe, gesAnzDurchlaeufe);
    }

    private static bool ReportItemProgress(string infoString, PackageInstallationContext context)
    {
      string[] parts = infoString.Split(';');

      // Item progress needs four fields: message;item;current;total. Shorter lines are ignored.
      if (parts.Length < 4) {
        return true;
      }

      string stMessageText = parts[0];
      string itemDesc = parts[1];
      string stZaehler = parts[2];
      string stZaehlerGes = parts[3];

      int zaehler, zaehlerGes;
      int.TryParse(stZaehler, out zaehler);
      int.TryParse(stZaehlerGes, out zaehlerGes);

      return context.ReportItemProgress(stMessageText, itemDesc, zaehler, zaehlerGes);
    }

    private static bool ReportComponentProgress(string infoString, PackageInstallationContext context)
    {
      string[] parts = infoString.Split(';');

      // Component progress needs three fields: name;current;total. Shorter lines are ignored.
      if (parts.Length < 3) {
        return true;
      }

      string comptName = parts[0];
      string stZaehler = parts[1];
      string stZaehlerGes = parts[2];

      int zaehler, zaehlerGes;
      int.TryParse(stZaehler, out zaehler);
      int.TryParse(stZaehlerGes, out zaehlerGes);

      return context.ReportComponentProgress(comptName, zaehler, zaehlerGes);
    }

    /// <summary>
    /// Provides the installation logfile. This property is readonly.
    /// </summary>
    public string LogFileName
    {
      get
      {
        return _stLogFile;
      }
    }

    public string UserLogFileName
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// Adds a target profile to an installed package unless the package is listed in the given blacklist file.
    /// </summary>
    /// <param name="context">Package installation context.</param>
    /// <param name="profile">The profile to be added.</param>
    /// <param name="blackListFile">Blacklist file to check; ignored if empty.</param>
    public bool AddProfile(IPackageInstallationContext context, string profile, string blackListFile)
    {
      if (context == null) {
        throw new ArgumentNullException("context");
      }

      if (!(context is PackageInstallationContext)) {
        throw new ArgumentException("You must use CreateContext() in order to create an instance of IPackageInstallationContext.");
      }

      try {
        Common.DuringPackageInstallation = true;

        using (AbstractPackageDatabase packageDatabase = CreatePackageDatabase(false)) {
          using (AbstractItemExecutor itemExecutor = CreateItemExecutor(false)) {
            // The blacklist is checked only when a file path is given; a listed package is refused
            // silently with false.
            if (!string.IsNullOrEmpty(blackListFile)) {
              if (PackageIsInBlacklist(context.Package.Id, context.Package.Version, blackListFile)) {
                return false;
              }
            }

            Installer installer = new Installer((PackageInstallationContext)context, itemExecutor, packageDatabase);
            return installer.AddProfile("Add profile", profile);
          }
        }
      } finally {
        Common.DuringPackageInstallation = false;
      }
    }

    #endregion IPackageEngine4 interface
  }
}
