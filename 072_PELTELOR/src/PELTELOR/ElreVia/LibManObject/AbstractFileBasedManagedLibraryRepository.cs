/*
 * Keeps a library repository on disk, laid out as root, company, title and version folders, where
 * each version folder holds one library file, its saved project info and its dependency list.
 * Lookups go through an in-memory index that is loaded from an XML "cache" file in the root, or
 * rebuilt by scanning the folders when that file is missing or unusable. A background thread drops
 * the index when the file changes on disk. Installing opens the source project, checks its title,
 * version, company and extension, copies it into place, extracts its documentation and updates the
 * index, and uninstalling reverses this and prunes empty folders. Inside a compound operation the
 * cache-file write and the installed and uninstalled events are held back until the outermost end.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.External;
using System.Xml;
using System.Linq;
using System.Text;


namespace PELTELOR.ElreVia.LibManObject {
    /// <summary>
    /// RootFolder and Name are inherited members, and everything here works on the file system
    /// under RootFolder. The three fields whose names end in RequiresLock are read and replaced
    /// while holding _cacheLock, which is taken by the cached-property getters, the watcher thread
    /// and each cache-file write.
    /// </summary>
    public abstract class AbstractFileBasedManagedLibraryRepository : AbstractManagedLibraryRepository {


        /// <summary>
        /// Each instance starts its own watcher thread, which loops forever. IsBackground lets the
        /// process exit while the thread is still sleeping, and nothing else stops it.
        /// </summary>
        protected AbstractFileBasedManagedLibraryRepository() {
            new Thread(UpdateCacheFileTimestampThreadFunc) { IsBackground = true }.Start();
        }


        /// <summary>
        /// Availability only means that RootFolder exists as a directory. The public getters call
        /// this with true from their catch blocks, so a missing root becomes
        /// ManagedLibraryRepositoryNotAvailableException while any other failure is rethrown
        /// unchanged.
        /// </summary>
        public override bool CheckAvailability(bool bThrowOnFailure) {
            if (!Directory.Exists(RootFolder)) {
                if (bThrowOnFailure) {
                    throw new ManagedLibraryRepositoryNotAvailableException(Name, RootFolder);
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Decides whether RootFolder looks like a repository, trying these tests in order: a
        /// readable cache file; then, when there is no cache file, a folder scan that finds at
        /// least one library; then a completely empty folder. Anything else yields one message and
        /// false. ReadCache can return true with null dictionaries when the file holds no
        /// categories, and that still counts as consistent here.
        /// </summary>
        public override bool CheckConsistency(out string[] messages) {
            try {
                string stFile = Path.Combine(RootFolder, CACHE_FILE);
                LDictionary<string, IManagedLibrary> cachedLibraries;
                LDictionary<Guid, ILibraryCategory> cachedLibraryCategories;

                if (AuthFile.Exists(stFile) && ReadCache(stFile, out cachedLibraries, out cachedLibraryCategories)) {
                    messages = new string[0];
                    return true;
                }
                // The scan is tried only when the file is absent, so an existing but unreadable
                // cache file goes straight to the empty-folder test.
                if (!AuthFile.Exists(stFile)) {
                    LDictionary<string, IManagedLibrary> libraries1;
                    LDictionary<Guid, ILibraryCategory> categories1;
                    CollectCache(RootFolder, out libraries1, out categories1);
                    if (libraries1 != null && libraries1.Count > 0) {
                        messages = new string[0];
                        return true;
                    }
                }
                // An empty root, such as a freshly created one, is accepted even without a cache
                // file or any libraries.
                if (Directory.GetFileSystemEntries(RootFolder).Length == 0) {
                    messages = new string[0];
                    return true;
                }
                messages = new[] { string.Format(Strings.FolderDoesNotAppearToBeARepository, RootFolder) };
                return false;
            }
            catch {
                if (!CheckAvailability(false)) {
                    messages = new string[0];
                    return true;
                }
                throw;
            }
        }


        /// <summary>
        /// Guards the two cached dictionaries and the cache-file timestamp they correspond to. A
        /// null library dictionary means the index must be reloaded on the next access.
        /// </summary>
        private readonly object _cacheLock = new object();
        private LDictionary<string, IManagedLibrary> _cachedLibrariesRequiresLock;
        private LDictionary<Guid, ILibraryCategory> _cachedLibraryCategoriesRequiresLock;
        /// <summary>
        /// Last write time of the cache file as this instance last read or wrote it, which the
        /// watcher compares against the file on disk. MinValue means nothing has been loaded yet.
        /// </summary>
        private DateTime _cacheFileTimestampRequiresLock = DateTime.MinValue;


        /// <summary>
        /// Polls once per second. When an index is loaded and the cache file is gone or has a
        /// LastWriteTime later than the remembered timestamp, only the library dictionary is set to
        /// null. The next CachedLibraries access then re-reads both dictionaries, because ReadCache
        /// assigns both out parameters. Setting the timestamp to DateTime.Now right after a local
        /// write keeps that write from counting as a change.
        /// </summary>
        private void UpdateCacheFileTimestampThreadFunc() {
            while (true) {
                lock (_cacheLock) {
                    if (_cachedLibrariesRequiresLock != null) {
                        FileInfo fileInfo = new FileInfo(Path.Combine(RootFolder, CACHE_FILE));
                        if (!fileInfo.Exists || fileInfo.LastWriteTime > _cacheFileTimestampRequiresLock) {
                            _cachedLibrariesRequiresLock = null;
                        }
                    }
                }
                Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// Memo of NewestVersion results keyed by "Title, Company". HandleInstalled and
        /// HandleUninstalled clear it, so the next lookup sees a version added or removed since.
        /// </summary>
        private LDictionary<string, Version> _cachedNewestVersions = new LDictionary<string, Version>();
        /// <summary>
        /// Maps each display name to the library file path last found for it. GetFilePath drops an
        /// entry whose file no longer exists and refills it from a folder scan.
        /// </summary>
        private LDictionary<string, string> _cachedFilePaths = new LDictionary<string, string>();


        /// <summary>
        /// Builds the index lazily under the lock. It first reads the cache file; if that leaves
        /// the dictionary null (file missing, unreadable or holding no categories), it scans the
        /// folders and writes a fresh cache file. The returned dictionary is the live index, so
        /// AddLibraryToCache and RemoveLibraryFromCache change what later lookups and the next
        /// cache write see.
        /// </summary>
        private IDictionary<string, IManagedLibrary> CachedLibraries {
            get {
                lock (_cacheLock) {
                    if (_cachedLibrariesRequiresLock == null) {
                        string stFile = Path.Combine(RootFolder, CACHE_FILE);
                        ReadCache(stFile, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
                        // For a file that does not exist, FileInfo.LastWriteTime reports a fixed
                        // early date instead of throwing. In that case the scan below replaces
                        // this value with DateTime.Now.
                        _cacheFileTimestampRequiresLock = new FileInfo(stFile).LastWriteTime;
                    }
                    if (_cachedLibrariesRequiresLock == null) {
                        string stFile = Path.Combine(RootFolder, CACHE_FILE);
                        CollectCache(RootFolder, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
                        WriteCache(stFile, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock);
                        _cacheFileTimestampRequiresLock = DateTime.Now;
                    }
                    return _cachedLibrariesRequiresLock;
                }
            }
        }


        /// <summary>
        /// Same lazy load as CachedLibraries, but triggered by a null categories dictionary. Both
        /// getters fill both dictionaries, so whichever runs first loads the pair.
        /// </summary>
        private IDictionary<Guid, ILibraryCategory> CachedLibraryCategories {
            get {
                lock (_cacheLock) {
                    if (_cachedLibraryCategoriesRequiresLock == null) {
                        string stFile = Path.Combine(RootFolder, CACHE_FILE);
                        ReadCache(stFile, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
                        _cacheFileTimestampRequiresLock = new FileInfo(stFile).LastWriteTime;
                    }
                    if (_cachedLibraryCategoriesRequiresLock == null) {
                        string stFile = Path.Combine(RootFolder, CACHE_FILE);
                        CollectCache(RootFolder, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
                        WriteCache(stFile, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock);
                        _cacheFileTimestampRequiresLock = DateTime.Now;
                    }
                    return _cachedLibraryCategoriesRequiresLock;
                }
            }
        }


        /// <summary>
        /// Inserts or replaces the library under its display name and merges the categories
        /// declared in its project info. An unknown category id is added; a known one is replaced
        /// only when the incoming version is equal or higher. For example, with 1.2 cached, an
        /// incoming 1.2 replaces it and an incoming 1.1 is ignored. The file path is recorded so
        /// GetFilePath can skip a folder scan.
        /// </summary>
        private void AddLibraryToCache(IManagedLibrary managedLibrary, string path) {
            Debug.Assert(managedLibrary != null);

            CachedLibraries[managedLibrary.DisplayName] = managedLibrary;

            ILibraryCategory[] libraryCategories = managedLibrary.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
            if (libraryCategories != null) {
                foreach (ILibraryCategory libraryCategory in libraryCategories.ToArray()) {
                    if (CachedLibraryCategories.ContainsKey(libraryCategory.Id)) {
                        Version existingVersion = CachedLibraryCategories[libraryCategory.Id].Version.ToVersion();
                        if (libraryCategory.Version.ToVersion() >= existingVersion) {
                            CachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                        }
                    }
                    else {
                        CachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                    }
                }
            }

            _cachedFilePaths[managedLibrary.DisplayName] = path;
        }


        /// <summary>
        /// Removes the entry only when an index is loaded, because an unloaded index is read from
        /// disk later anyway. Categories contributed by the library stay in the category
        /// dictionary.
        /// </summary>
        private void RemoveLibraryFromCache(IManagedLibrary managedLibrary) {
            Debug.Assert(managedLibrary != null);

            lock (_cacheLock) {
                if (_cachedLibrariesRequiresLock != null) {
                    _cachedLibrariesRequiresLock.Remove(managedLibrary.DisplayName);
                }
            }
            _cachedFilePaths.Remove(managedLibrary.DisplayName);
        }


        /// <summary>Removes any documentation files related to the library.</summary>
        private void RemoveLibraryDocumentation(IManagedLibrary managedLibrary) {
            Debug.Assert(managedLibrary != null); 

            Version version = null; int libId; string prjId, docProvDefPath; string docPath;
            DocumentationProvider docProv = APEnvironment.ManagedLibraryMgr.DocumentationProvider as DocumentationProvider;
            // LibraryRootPath resolves the documentation folder for the display name. Only the
            // returned path is used here; the out values are discarded.
            docPath = docProv.LibraryRootPath(managedLibrary.DisplayName, out libId, out prjId, out docProvDefPath, out version);

            if (!string.IsNullOrEmpty(docPath) && Directory.Exists(docPath)) {
                /* Delete the directory of the installed version. */
                string dirVersion = managedLibrary.Version.ToString();
                // The version subfolder is named after the string form of the installed library's
                // version.
                DeleteDirectory(Path.Combine(docPath, dirVersion));

                /* Delete the docs parent directory, if it is empty now. */
                if (docProv.GetNewestVersion(docPath) == null) {
                    DeleteDirectory(docPath);
                }

                /* Try to delete the docs grandparents directory, if it is empty now. */
                string dirParent = Path.GetDirectoryName(docPath);
                // The grandparent folder is removed only when it has no subdirectories left. Plain
                // files inside it do not block this, and DeleteDirectory removes them too.
                string[] items = Directory.GetDirectories(dirParent);
                if (items.Length == 0)
                    DeleteDirectory(dirParent);
            }
        }


        /// <summary>
        /// Parses the cache XML into fresh dictionaries. On any exception, such as a missing file,
        /// malformed XML, or an unparsable version or Guid, it returns false with both outputs
        /// null. When the root element is not LibraryRepository it returns false with the empty
        /// dictionaries created below. When no LibraryCategory element was read it returns true
        /// with both outputs null.
        /// </summary>
        private static bool ReadCache(
            string stFile,
            out LDictionary<string, IManagedLibrary> cachedLibraries,
            out LDictionary<Guid, ILibraryCategory> cachedLibraryCategories
        ) {
            try {
                // DisplayNameComparer decides which display names count as the same key. Every
                // library dictionary built in this class uses it.
                cachedLibraries = new LDictionary<string, IManagedLibrary>(DisplayNameComparer.Singleton);
                cachedLibraryCategories = new LDictionary<Guid, ILibraryCategory>();

                // Relative Path attributes are resolved against the folder holding the cache file,
                // which is RootFolder for each caller here.
                string stRoot = Path.GetDirectoryName(stFile);

                XmlDocument document = new XmlDocument();
                using (AuthFileStream stream = AuthFile.OpenRead(stFile)) {
                    document.Load(stream);
                }

                if (document.DocumentElement.Name != "LibraryRepository") {
                    return false;
                }

                foreach (XmlNode node in document.DocumentElement.ChildNodes) {

                    if (node is XmlElement && node.Name == "Library") {
                        string path = MakeAbsolute(stRoot, ((XmlElement)node).GetAttribute("Path"));
                        string title = ((XmlElement)node).GetAttribute("Title");
                        string stVersion = ((XmlElement)node).GetAttribute("Version");
                        string company = ((XmlElement)node).GetAttribute("Company");
                        string ns = ((XmlElement)node).GetAttribute("DefaultNamespace");
                        string stCategoryIds = ((XmlElement)node).GetAttribute("CategoryIds");
                        string stFirmCode = ((XmlElement)node).GetAttribute("FirmCode");
                        string stProductCode = ((XmlElement)node).GetAttribute("ProductCode");
                        string stActivationUrl = ((XmlElement)node).GetAttribute("ActivationUrl");
                        string stActivationMail = ((XmlElement)node).GetAttribute("ActivationMail");

                        // new Version throws on a missing or malformed attribute, and the outer
                        // catch then fails the whole read.
                        Version version = new Version(stVersion);

                        Guid[] categoryIds;
                        if (stCategoryIds.Trim().Length > 0) {
                            // Ids are separated by ';' as WriteCache joins them, and each must
                            // parse as a Guid or the whole read fails.
                            string[] stGuids = stCategoryIds.Split(';');
                            categoryIds = new Guid[stGuids.Length];
                            for (int i = 0; i < stGuids.Length; i++) {
                                categoryIds[i] = new Guid(stGuids[i]);
                            }
                        }
                        else {
                            categoryIds = new Guid[0];
                        }

                        ILibraryLicenseInfo requiredLicenseInfo = null;

                        // License info is built only when both codes are present. A non-numeric
                        // code is swallowed, and the library is then left without license info.
                        if (!string.IsNullOrEmpty(stFirmCode)
                            && !string.IsNullOrEmpty(stProductCode)) {
                            try {
                                uint firmCode = uint.Parse(stFirmCode);
                                uint productCode = uint.Parse(stProductCode);
                                // The description has the display-name shape "Title, Version
                                // (Company)", using the version text exactly as stored.
                                requiredLicenseInfo = new CodeMeterLibraryLicenseInfo(string.Format("{0}, {1} ({2})", title, stVersion, company), firmCode, productCode, stActivationUrl, stActivationMail);
                            }
                            catch { }
                        }

                        // WriteCache stores .compiled-library-ge33 files under the
                        // .compiled-library name, so the ge33 sibling is preferred here whenever
                        // it exists on disk.
                        if (string.Equals(Path.GetExtension(path), ".compiled-library", StringComparison.OrdinalIgnoreCase)) {
                            string ge33LibraryPath = Path.ChangeExtension(path, ".compiled-library-ge33");
                            if (AuthFile.Exists(ge33LibraryPath)) {
                                path = ge33LibraryPath;
                            }
                        }

                        // The file actually used comes from a listing of the library's folder. It
                        // prefers .compiled-library-ge33, then .compiled-library, then .library,
                        // and takes the first match of the chosen kind, so the stored name only
                        // selects the folder.
                        DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(path));
                        FileInfo[] fileInfos = dirInfo.GetFiles("*.compiled-library-ge33");
                        if (fileInfos == null || fileInfos.Length == 0) {
                            fileInfos = dirInfo.GetFiles("*.compiled-library");
                        }
                        if (fileInfos == null || fileInfos.Length == 0) {
                            fileInfos = dirInfo.GetFiles("*.library");
                        }

                        if (fileInfos == null || fileInfos.Length == 0) {
                            break;
                        }

                        path = fileInfos[0].FullName;
                        ManagedLibrary ml = new ManagedLibrary(path, title, version, company, ns, categoryIds, requiredLicenseInfo);
                        cachedLibraries[ml.DisplayName] = ml;
                    }
                    else if (node is XmlElement && node.Name == "LibraryCategory") {
                        // CachedLibraryCategory reads its fields from the element. A later element
                        // with the same id replaces an earlier one.
                        CachedLibraryCategory libraryCategory = new CachedLibraryCategory((XmlElement)node);
                        cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                    }
                }
                // A cache with no categories is discarded: both outputs become null while the
                // method still returns true. The CachedLibraries getters then fall through to a
                // folder scan and rewrite the file.
                if (cachedLibraryCategories == null || cachedLibraryCategories.Count == 0) {
                    cachedLibraries = null;
                    cachedLibraryCategories = null;
                }
                return true;
            }
            catch {
                cachedLibraries = null;
                cachedLibraryCategories = null;
                return false;
            }
        }


        /// <summary>
        /// Serializes the index as indented UTF-16 XML: one Library element per library with its
        /// path relative to the cache folder, then one element per category. Nothing is written
        /// when either dictionary is null, so a write attempted before any index was loaded leaves
        /// the existing file untouched.
        /// </summary>
        private static void WriteCache(
            string stFile,
            IDictionary<string, IManagedLibrary> cachedLibraries,
            IDictionary<Guid, ILibraryCategory> cachedLibraryCategories
        ) {
            if (cachedLibraries == null || cachedLibraryCategories == null) {
                // empty cache
                return;
            }

            Debug.Assert(stFile != null);
            Debug.Assert(cachedLibraries != null);
            Debug.Assert(cachedLibraryCategories != null);

            string stRoot = Path.GetDirectoryName(stFile);

            // The writer is closed at the end, which also closes the underlying stream.
            XmlTextWriter writer = new XmlTextWriter(AuthFile.Create(stFile), Encoding.Unicode);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("LibraryRepository");
            foreach (ManagedLibrary ml in cachedLibraries.Values) {
                Guid[] categoryIds = ml.CategoryIds;
                string[] stCategoryIds = new string[categoryIds == null ? 0 : categoryIds.Length];
                for (int i = 0; i < stCategoryIds.Length; i++) {
                    // The "B" format wraps each Guid in braces, and new Guid in ReadCache parses
                    // that form back.
                    stCategoryIds[i] = categoryIds[i].ToString("B");
                }

                string libPath = ml.Path;
                if (string.Equals(Path.GetExtension(libPath), ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase)) {
                    // use the compiled-library name instead
                    libPath = Path.ChangeExtension(libPath, ".compiled-library");
                }

                writer.WriteStartElement("Library");
                writer.WriteAttributeString("Path", MakeRelative(stRoot, libPath));
                writer.WriteAttributeString("Title", ml.Title);
                writer.WriteAttributeString("Version", ml.Version.ToString());
                writer.WriteAttributeString("Company", ml.Company);
                writer.WriteAttributeString("DefaultNamespace", ml.DefaultNamespace);
                writer.WriteAttributeString("CategoryIds", string.Join(";", stCategoryIds));

                // Only CodeMeter license info is persisted. Other license kinds are not written
                // and read back as no license.
                ICodeMeterLibraryLicenseInfo requiredLicenseInfo = ml != null ? ((IManagedLibrary5)ml).RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo : null;
                if (requiredLicenseInfo != null) {
                    writer.WriteAttributeString("FirmCode", requiredLicenseInfo.FirmCode.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("ProductCode", requiredLicenseInfo.ProductCode.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("ActivationUrl", requiredLicenseInfo.ActivationUrl ?? string.Empty);
                    writer.WriteAttributeString("ActivationMail", requiredLicenseInfo.ActivationMail ?? string.Empty);
                }

                writer.WriteEndElement();
            }
            // Categories are written after all libraries; ReadCache accepts the two element kinds
            // in any order.
            foreach (ILibraryCategory libraryCategory in cachedLibraryCategories.Values) {
                CachedLibraryCategory.Save(writer, libraryCategory);
            }
            writer.WriteEndElement();
            writer.Close();
        }


        private static string MakeRelative(string stBaseDir, string stPath) {
            if (stBaseDir == null) { throw new ArgumentNullException("stBaseDir"); }
            if (stPath == null) { throw new ArgumentNullException("stPath"); }

            // if the path is absolute: remove the leading "root" part and return a relative path
            if (Path.IsPathRooted(stPath)) {
                string relative = stPath.Substring(stBaseDir.Length);
                return relative.Trim(new[] { '\\', '/' });
            }
            // if not: return the original
            else {
                return stPath;
            }
        }


        private static string MakeAbsolute(string stBaseDir, string stPath) {
            if (stBaseDir == null) { throw new ArgumentNullException("stBaseDir"); }
            if (stPath == null) { throw new ArgumentNullException("stPath"); }

            // if the path is absolute: return untouched
            if (Path.IsPathRooted(stPath)) {
                return stPath;
            }

            // otherwise: combine with the given base path
            else {
                return Path.Combine(stBaseDir, stPath);
            }
        }



        /// <summary>
        /// The first access may load or build the index. On failure, CheckAvailability(true) turns
        /// a missing root into the repository-not-available exception; otherwise the original
        /// exception is rethrown.
        /// </summary>
        public override int GetLibraryCount() {
            try {
                return CachedLibraries.Count;
            }
            catch {
                CheckAvailability(true);
                throw;
            }
        }


        /// <summary>
        /// Resolves a display name whose version part may be a constraint to one concrete index
        /// entry. Common.ParseDisplayName splits the name, EvaluateVersion picks a version, and a
        /// canonical name is rebuilt for the dictionary lookup. The result is null when no version
        /// qualifies or no entry matches.
        /// </summary>
        public override IManagedLibrary GetLibrary(string stDisplayName) {
            if (stDisplayName == null) { throw new ArgumentNullException("stDisplayName"); }

            string stTitle;
            AbstractVersion version;
            string stCompany;
            if (!Common.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany)) {
                throw new FormatException("stDisplayName");
            }

            try {
                // The first attempt may use the memoized newest version. If that yields null, a
                // second pass rescans the index, so a memoized null does not hide a library added
                // since.
                Version v1 = EvaluateVersion(stTitle, version, stCompany, true);
                if (v1 == null) {
                    v1 = EvaluateVersion(stTitle, version, stCompany, false); // enforce new evaluation
                    if (v1 == null) {
                        return null;
                    }
                }

                if (stCompany == null) {
                    stDisplayName = string.Format("{0}, {1}", stTitle, v1);
                }
                else {
                    stDisplayName = string.Format("{0}, {1} ({2})", stTitle, v1, stCompany);
                }

                IManagedLibrary result;
                CachedLibraries.TryGetValue(stDisplayName, out result);

                return result;
            }
            catch {
                CheckAvailability(true);
                throw;
            }
        }


        private static string GetDisplayName(string stTitle, Version version, string stCompany) {
            return string.Format("{0}, {1} ({2})", stTitle, version.ToString(), stCompany);
        }


        /// <summary>
        /// Maps a version constraint to a concrete Version. An exact version is returned as is,
        /// without checking that it is installed, and the "=" constraint throws. The "newest"
        /// constraint collects the versions of each indexed library with the same title and
        /// company, ignoring case, lets NewestVersion.Evaluate choose among them, and memoizes the
        /// result, including a null one.
        /// </summary>
        private Version EvaluateVersion(
            string stTitle,
            AbstractVersion version,
            string stCompany,
            bool bAllowCacheLookup
        ) {
            Debug.Assert(stTitle != null);
            Debug.Assert(version != null);
            Debug.Assert(stCompany != null);

            if (version is ExactVersion) {
                return ((ExactVersion)version).ToVersion();
            }

            else if (version is SameAsContainerVersion) {
                throw new NotImplementedException("The '=' version constraint for libraries has not been implemented yet.");
            }

            else if (version is NewestVersion) {
                // Memo key example: title Lib and company Co give "Lib, Co".
                string stDisplayName = string.Format("{0}, {1}", stTitle, stCompany);
                Version result;
                if (bAllowCacheLookup) {
                    if (_cachedNewestVersions.TryGetValue(stDisplayName, out result)) {
                        return result;
                    }
                }
                LList<Version> candidates = new LList<Version>();
                IList<IManagedLibrary> libraries = GetAllLibraries(stTitle, stCompany);
                Debug.Assert(libraries != null);
                foreach (IManagedLibrary library in libraries) {
                    if (string.Compare(stTitle, library.Title, StringComparison.OrdinalIgnoreCase) == 0
                    && string.Compare(stCompany, library.Company, StringComparison.OrdinalIgnoreCase) == 0) {
                        candidates.Add(library.Version);
                    }
                }
                result = ((NewestVersion)version).Evaluate(candidates);
                _cachedNewestVersions[stDisplayName] = result;
                return result;
            }

            else {
                throw new InvalidOperationException("Unknown version contraint.");
            }
        }


        /// <summary>
        /// Returns a snapshot array, so later index changes do not alter it. A failure is handled
        /// as in GetLibraryCount.
        /// </summary>
        public override IManagedLibrary[] GetAllLibraries() {
            try {
                IManagedLibrary[] libraries = new IManagedLibrary[CachedLibraries.Count];
                CachedLibraries.Values.CopyTo(libraries, 0);
                return libraries;
            }
            catch {
                CheckAvailability(true);
                throw;
            }
        }


        /// <summary>
        /// A missing or blank company means "(General)", the same folder name GetLibFolder uses.
        /// Title and company are trimmed and compared with each indexed entry, ignoring case.
        /// </summary>
        private IList<IManagedLibrary> GetAllLibraries(string stTitle, string stCompany) {
            Debug.Assert(stTitle != null);

            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            stTitle = stTitle.Trim();

            LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();

            foreach (IManagedLibrary library in CachedLibraries.Values) {
                if (string.Equals(stTitle, library.Title, StringComparison.OrdinalIgnoreCase)
                && string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase)) {
                    libraries.Add(library);
                }
            }

            return libraries;
        }


        /// <summary>
        /// Uses the same matching as GetAllLibraries(title, company) but stops at the first hit.
        /// UninstallLibrary uses it to decide whether the title folder can be removed.
        /// </summary>
        private bool ContainsLibraries(string stTitle, string stCompany) {
            Debug.Assert(stTitle != null);

            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            stTitle = stTitle.Trim();

            foreach (IManagedLibrary library in CachedLibraries.Values) {
                if (string.Equals(stTitle, library.Title, StringComparison.OrdinalIgnoreCase)
                && string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Company-only variant of the matching above, with the same "(General)" default.
        /// </summary>
        private IList<IManagedLibrary> GetAllLibraries(string stCompany) {
            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();

            foreach (IManagedLibrary library in CachedLibraries.Values) {
                if (string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase)) {
                    libraries.Add(library);
                }
            }

            return libraries;
        }


        /// <summary>
        /// UninstallLibrary uses this to decide whether the company folder can be removed.
        /// </summary>
        private bool ContainsLibraries(string stCompany) {
            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            foreach (IManagedLibrary library in CachedLibraries.Values) {
                if (string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }

            return false;
        }


        /// <exception cref="ManagedLibraryException"/>
        private void GetInterfaceLibraryInfo(string path, out string title, out Version version, out string company, out bool isInterfaceLibrary) {
            Debug.Assert(path != null);

            // Opens the source file as a project only to read its project info, and closes it in
            // finally whatever happens. A missing title, version or company throws its specific
            // ManagedLibraryException subtype before any installation starts. isInterfaceLibrary
            // is true only when the info holds the boolean value true.
            IProject project = null;
            try {
                // open project
                try {
                    project = APEnvironment.Engine.Projects.OpenProject(path);
                    Debug.Assert(project != null);
                }
                catch (Exception e) {
                    throw new ManagedLibraryLoadException(e);
                }

                // check whether there is a project info object
                IProjectInfoObject projectInfo = null;
                try {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
                    Debug.Assert(mo != null);
                    projectInfo = (IProjectInfoObject)mo.Object;
                    Debug.Assert(projectInfo != null);
                }
                catch {
                    throw new ManagedLibraryNoProjectInfoException();
                }

                // check whether title and version info are present
                title = projectInfo.GetValue("Title") as string;
                // A version stored as anything other than an IVersion counts as missing.
                version = projectInfo.GetValue("Version") is IVersion ? ((IVersion)projectInfo.GetValue("Version")).ToVersion() : null;
                company = projectInfo.GetValue("Company") as string;

                if (string.IsNullOrWhiteSpace(title)) {
                    throw new ManagedLibraryNoTitleException();
                }

                if (version == null) {
                    throw new ManagedLibraryNoVersionException();
                }

                if (string.IsNullOrWhiteSpace(company)) {
                    throw new ManagedLibraryNoCompanyException();
                }

                isInterfaceLibrary = projectInfo != null && projectInfo.GetValue("IsInterfaceLibrary") is bool && (bool)projectInfo.GetValue("IsInterfaceLibrary");
            }

            finally {
                if (project != null) {
                    project.Close();
                }
            }
        }


        /// <summary>
        /// First tries to install without overwriting. A null result means a library is already
        /// installed there, and only then is the callback asked. The callback may throw instead of
        /// answering, as the bool overload of InstallLibrary does when overwriting is not allowed.
        /// </summary>
        private IManagedLibrary DoInstallLibrary(
            string path,
            QueryOverwriteDelegate queryOverwriteCallback,
            bool sandbox
        ) {

            IManagedLibrary result = DoInstallLibrary(path, false, sandbox);
            if (result == null && queryOverwriteCallback()) {
                result = DoInstallLibrary(path, true, sandbox);
            }
            return result;
        }


        /// <exception cref="ManagedLibraryException"/>
        private IManagedLibrary DoInstallLibrary(
            string path,
            bool overwrite,
            bool sandbox
        ) {
            Debug.Assert(path != null);
            
            // Fails early when the repository root is gone, before the source project is opened.
            CheckAvailability(true);

            IProject project = null;
            try {
                // open project
                try {
                    project = APEnvironment.Engine.Projects.OpenProject(path);
                    Debug.Assert(project != null);
                }
                catch (Exception e) {
                    throw new ManagedLibraryLoadException(e);
                }

                // check whether there is a project info object
                IProjectInfoObject projectInfo = null;
                try {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
                    Debug.Assert(mo != null);
                    projectInfo = (IProjectInfoObject)mo.Object;
                    Debug.Assert(projectInfo != null);
                }
                catch {
                    throw new ManagedLibraryNoProjectInfoException();
                }

                // check whether title and version info are present
                string title = projectInfo.GetValue("Title") as string;
                IVersion pv = projectInfo.GetValue("Version") as IVersion;
                string company = projectInfo.GetValue("Company") as string;

                if (title == null || title.Trim().Length == 0) {
                    throw new ManagedLibraryNoTitleException();
                }

                if (pv == null) {
                    throw new ManagedLibraryNoVersionException();
                }

                if (company == null || company.Trim().Length == 0) {
                    throw new ManagedLibraryNoCompanyException();
                }


                // Blacklist entries are compared against "Title, Version (Company)". The name is
                // built from the real title and company, before any sandbox prefix is added.
                string stName = string.Format("{0}, {1} ({2})", title, pv, company);

                // check whether the library is listed in the blacklist of the library profile
                ILibraryProfileManager2 profileMgr = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr as ILibraryProfileManager2;
                if (profileMgr != null && profileMgr.Blacklist.Contains(stName)) {
                    throw new ManagedLibraryIsInBlacklistException(stName);
                }

                // Sandbox installs get "SANDBOX_" in front of the title and company. The prefix
                // goes both into the project info saved below and into the folder path, so the
                // sandbox lands in a different folder from the real library.
                if (sandbox) {
                    title = "SANDBOX_" + title;
                    company = "SANDBOX_" + company;
                    projectInfo.PutValue("Title", title);
                    projectInfo.PutValue("Company", company);
                }

                // Evaluate location of the installed library
                string stLibFolder = GetLibFolder(title, pv.ToVersion(), company);

                // Make sure the target folder exists
                FileSystemHelper.CreateDirectoryIfNotExisting(stLibFolder);

                // Compose path of installed file
                // Determine whether an unencrypted or an encrypted variant should be installed.
                string stFile = Path.Combine(stLibFolder, Path.GetFileName(path));
                // Compiled libraries that also carry this shared-data table are stored with the
                // .compiled-library-ge33 extension. The __languagemodel entry marks a library that
                // contains compiled code.
                bool containsEncryptedSharedData = APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__shared_data_storage_schema_table__");


                bool containsCompiledCode = APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__languagemodel");
                // A compiled library with the shared-data table is rejected unless its extension
                // is .compiled-library or .compiled-library-ge33. One without the table is
                // rejected when its extension is .compiled-library-ge33. A library without
                // compiled code must be a .library file.
                if (containsCompiledCode) {
                    if (!string.Equals(Path.GetExtension(path), ".compiled-library", StringComparison.OrdinalIgnoreCase)) {
                        if (containsEncryptedSharedData && !string.Equals(Path.GetExtension(path), ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase)) {
                            throw new ManagedLibraryWrongExtensionException(".compiled-library");
                        }
                        if (!containsEncryptedSharedData && string.Equals(Path.GetExtension(path), ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase)) {
                            throw new ManagedLibraryWrongExtensionException(".compiled-library");
                        }
                    }
                }
                else {
                    if (!string.Equals(Path.GetExtension(path), ".library", StringComparison.OrdinalIgnoreCase)) {
                        throw new ManagedLibraryWrongExtensionException(".library");
                    }
                }

                // Remove any previous installation in the target folder
                if (overwrite) {
                    // On overwrite, every file of the other kind is removed, along with same-kind
                    // files that have a different base name. A file with the incoming name is left
                    // for the copy below to replace. For example, installing Lib.compiled-library
                    // removes Old.compiled-library and any .library file but keeps
                    // Lib.compiled-library.
                    if (containsCompiledCode) {
                        DeleteLibrary(stLibFolder);
                        DeleteDifferentlyNamedCompiledLibrary(stLibFolder, Path.GetFileNameWithoutExtension(path));
                    }
                    else {
                        DeleteCompiledLibrary(stLibFolder);
                        DeleteDifferentlyNamedLibrary(stLibFolder, Path.GetFileNameWithoutExtension(path));
                    }
                }
                else if (Directory.GetFiles(stLibFolder, "*.library").Length != 0
                        || Directory.GetFiles(stLibFolder, "*.compiled-library").Length != 0
                        || Directory.GetFiles(stLibFolder, "*.compiled-library-ge33").Length != 0) {
                    // Without overwrite, any library file already present in the version folder
                    // makes the method return null. The callback overload then asks whether to
                    // overwrite.
                    return null;
                }

                if (containsEncryptedSharedData && containsCompiledCode) {
                    // The installed copy gets the ge33 extension whenever both markers are
                    // present, whatever the source extension was.
                    stFile = Path.ChangeExtension(stFile, ".compiled-library-ge33");
                }

                if (AuthFile.Exists(stFile)) {
                    // Clearing read-only first lets the overwriting copy replace the file.
                    AuthFile.SetAttributes(stFile, AuthFile.GetAttributes(stFile) & (~FileAttributes.ReadOnly));
                }
                // Copy the library to the target location
                if (!AuthFile.Exists(stFile) | overwrite) {
                    // The copy runs when the target is missing or overwrite is set. Otherwise null
                    // reports an existing installation.
                    AuthFile.Copy(path, stFile, true);
                }
                else {
                    return null;
                }

                // try to keep timestamps
                try {
                    // Creation, access and write times are copied from the source in UTC. A
                    // failure here is ignored and the install continues.
                    DateTime time = AuthFile.GetCreationTimeUtc(path);
                    AuthFile.SetCreationTimeUtc(stFile, time);
                    time = AuthFile.GetLastAccessTimeUtc(path);
                    AuthFile.SetLastAccessTimeUtc(stFile, time);
                    time = AuthFile.GetLastWriteTimeUtc(path);
                    AuthFile.SetLastWriteTimeUtc(stFile, time);
                }
                catch { /* ignore */ }

                /* Make the installed file writeable. */
                if (AuthFile.Exists(stFile)) {
                    // The copy takes over the source's attributes, so read-only is cleared again
                    // for later overwrites and uninstalls.
                    AuthFile.SetAttributes(stFile, AuthFile.GetAttributes(stFile) & (~FileAttributes.ReadOnly));
                }


                // Write a separate copy of the meta-information
                string stInfoFile = Path.Combine(stLibFolder, ManagedLibrary.PROJECTINFO_FILENAME);
                // The project info, including any sandbox prefixes, is saved next to the library
                // file under ManagedLibrary.PROJECTINFO_FILENAME.
                IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
                Debug.Assert(writer != null);
                writer.Initialize(stInfoFile, Encoding.Unicode);
                writer.Save(projectInfo);

                // Create a dependency list
                string stDependenciesFile = Path.Combine(stLibFolder, ManagedLibrary.DEPENDENCIES_FILENAME);
                LList<string> libraryManagerDependencies = new LList<string>();
                // Dependencies come from each top-level library manager object, meaning one whose
                // parent Guid is empty. Every referenced item must be managed or a placeholder,
                // otherwise installation aborts with
                // ManagedLibraryReferencesUnmanagedLibraryException. One line per item is written.
                Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                Debug.Assert(objects != null);
                foreach (Guid id in objects) {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, id);
                    Debug.Assert(mos != null);
                    if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType)
                        && mos.ParentObjectGuid == Guid.Empty) {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, id);
                        Debug.Assert(mo != null);
                        ILibManObject l = mo.Object as ILibManObject;
                        Debug.Assert(l != null);
                        ILibManItem[] items = l.GetAllLibraries(false);
                        Debug.Assert(items != null);
                        foreach (ILibManItem item in items) {
                            if (!(item is IManagedLibManItem) && !(item is IPlaceholderLibManItem)) {
                                throw new ManagedLibraryReferencesUnmanagedLibraryException();
                            }
                            string dependency = item.Name;
                            // A placeholder resolved by something other than the default
                            // PlaceholderResolution type gets "#" and its resolver Guid, in the
                            // Guid's default string form, appended to its name.
                            if (item is IPlaceholderLibManItem2 && ((IPlaceholderLibManItem2)item).ResolverGuid != PlaceholderResolution.TypeGuid) {
                                dependency += "#" + ((IPlaceholderLibManItem2)item).ResolverGuid.ToString();
                            }
                            libraryManagerDependencies.Add(dependency);
                        }
                    }
                }
                AuthFile.WriteAllLines(stDependenciesFile, libraryManagerDependencies);

                // Add to cache

                ManagedLibrary result = new ManagedLibrary(stFile);
                // Removing first drops any entry under the same display name, so the add below
                // replaces it and records the new file path.
                RemoveLibraryFromCache(result);
                AddLibraryToCache(result, stFile);

                // Create library documentation
                if (containsCompiledCode) {
                    // Documentation is extracted only for compiled libraries. Each auxiliary entry
                    // whose trimmed, lower-cased key starts with __lmd__ holds a zip for the
                    // culture named by the rest of the key. For example, __lmd__de unzips into
                    // docRootPath\de, and a bare __lmd__ uses DEFAULT_CULTURE.
                    string docRootPath = DocumentationProvider.GetLibraryDocumentationRoot(title, company, pv.ToVersion());
                    foreach (string entryKey in APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(project.Handle)) {
                        if (entryKey.Trim().ToLowerInvariant().IndexOf("__lmd__") == 0) { // Only process help files
                            // Determine culture from the key
                            string cultureKey = entryKey.Trim().ToLowerInvariant().Substring("__lmd__".Length);
                            if (cultureKey == string.Empty) {
                                cultureKey = DocumentationProvider.DEFAULT_CULTURE;
                            }
                            // Extract the documentation from the library.
                            using (ChunkedMemoryStream stream = new ChunkedMemoryStream()) {
                                // Reads the documentation entry/table from the library
                                APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, entryKey, stream);
                                // The stream is rewound after filling so Unzip reads it from the
                                // start.
                                stream.Seek(0, SeekOrigin.Begin);

                                // Extract from zip stream located in this documentation entry
                                DocumentationProvider.Unzip(stream,
                                    Path.Combine(docRootPath, cultureKey)); // create documentation
                            }
                        }
                    }
                }

                // Inside a compound operation, the cache-file write and the Installed event are
                // deferred to EndCompoundOperation, and the browser is updated with its own write
                // flag off. Outside one, the cache file is rewritten now under the lock and the
                // event is raised immediately.
                if (IsInCompoundOperation) {
                    if (OmitUpdateLibraryBrowserCache == false) {
                        GetLibraryBrowserInternal(null, false, false).AddLibrary(result, stFile, false);
                    }
                    _compoundOperationItems.Add(new CompoundOperationItem(true, result));
                }
                else {
                    lock (_cacheLock) {
                        WriteCache(Path.Combine(RootFolder, CACHE_FILE), _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock);
                        _cacheFileTimestampRequiresLock = DateTime.Now;
                    }
                    if (OmitUpdateLibraryBrowserCache == false) {
                        GetLibraryBrowserInternal(null, false, false).AddLibrary(result, stFile, true);
                    }
                    OnInstalled(new ManagedLibraryEventArgs(result, this));
                }

                return result;
            }
            finally {
                // The source project is closed on every path out, including validation failures
                // and null returns.
                if (project != null) {
                    project.Close();
                }
            }
        }


        /// <summary>
        /// Wraps the flag in a callback. True allows overwriting; false makes an existing
        /// installation raise an IOException with LibraryAlreadyExists instead of returning null.
        /// </summary>
        public override IManagedLibrary InstallLibrary(string stPath, bool bOverwrite) {
            return InstallLibrary(stPath, (() => {
                if (bOverwrite) {
                    return true;
                }
                else {
                    throw new IOException(Strings.LibraryAlreadyExists);
                }
            }));
        }


        /// <summary>
        /// All work on stPath runs inside a PasswordContext created for that path. An interface
        /// library is first installed as a sandbox copy and checked against the nearest older and
        /// newer installed versions, and the sandbox is uninstalled in finally whether the check
        /// passed or not. A non-interface library is refused when the nearest older version was an
        /// interface library. Only after these checks is the real install done.
        /// </summary>
        public override IManagedLibrary InstallLibrary(string stPath, QueryOverwriteDelegate queryOverwriteCallback) {
            if (stPath == null) { throw new ArgumentNullException("stPath"); }

            using (new PasswordContext(stPath)) {
                string title; Version version; string company;bool isInterfaceLibrary;
                GetInterfaceLibraryInfo(stPath, out title, out version, out company, out isInterfaceLibrary);
                if (isInterfaceLibrary) {
                    IManagedLibrary tmp = null;
                    try {
                        tmp = DoInstallLibrary(stPath, queryOverwriteCallback, true);
                        IManagedLibrary olderLibrary, newerLibrary;
                        // Neighbors are looked up under the real title and company, so the
                        // prefixed sandbox copy is never among them.
                        GetNeighborVersions(title, company, version, out olderLibrary, out newerLibrary);
                        if (olderLibrary != null) {
                            CheckInterfaceCompatibility(stPath, olderLibrary, tmp, true);
                        }
                        if (newerLibrary != null) {
                            CheckInterfaceCompatibility(stPath, tmp, newerLibrary, false);
                        }
                    }
                    finally {
                        if (tmp != null) {
                            UninstallLibrary(tmp);
                        }
                    }
                }
                else {
                    IManagedLibrary olderLibrary, newerLibrary;
                    GetNeighborVersions(title, company, version, out olderLibrary, out newerLibrary);
                    // ContainsValue is checked before the cast, so an older library without the
                    // flag counts as not being an interface library.
                    if (olderLibrary != null && olderLibrary.ProjectInfo != null && olderLibrary.ProjectInfo.ContainsValue("IsInterfaceLibrary") && (bool)olderLibrary.ProjectInfo.GetValue("IsInterfaceLibrary")) {
                        throw new ManagedLibraryIncompatibleException(stPath, olderLibrary.DisplayName, Strings.LibraryIsNotAnInterfaceLibraryAnyMore);
                    }
                }

                return DoInstallLibrary(stPath, queryOverwriteCallback, false);
            }
        }


        /// <summary>
        /// Finds the closest installed versions below and above the given one for the same title
        /// and company; an equal version counts as neither. For example, with 1.0, 1.2 and 2.0
        /// installed, version 1.5 gives older 1.2 and newer 2.0, and version 1.2 gives older 1.0
        /// and newer 2.0.
        /// </summary>
        private void GetNeighborVersions(string title, string company, Version version, out IManagedLibrary olderLibrary, out IManagedLibrary newerLibrary) {
            olderLibrary = null;
            newerLibrary = null;
            foreach (IManagedLibrary library in GetAllLibraries(title, company)) {
                if (library.Version < version) {
                    if (olderLibrary == null || library.Version > olderLibrary.Version) {
                        olderLibrary = library;
                    }
                }
                if (library.Version > version) {
                    if (newerLibrary == null || library.Version < newerLibrary.Version) {
                        newerLibrary = library;
                    }
                }
            }
        }


        /// <summary>
        /// Loads both libraries as temporary libraries, finishes loading their projects and drains
        /// the language model's pending queue so their pre-compile contexts exist. It then asks the
        /// language model to compare the older library with the newer one. The first Error or
        /// FatalError message throws ManagedLibraryIncompatibleException naming the installed side:
        /// the older library when checkAgainstOlderVersion is true, otherwise the newer one. Both
        /// temporary libraries are unloaded in finally.
        /// </summary>
        private void CheckInterfaceCompatibility(string checkeeLibraryPath, IManagedLibrary olderLibrary, IManagedLibrary newerLibrary, bool checkAgainstOlderVersion) {
            Debug.Assert(olderLibrary != null);
            Debug.Assert(newerLibrary != null);

            IFileReference dummy; string id1 = null; string id2 = null;
            try {
                id1 = APEnvironment.LibraryLoader.LoadTemporaryLibrary(olderLibrary, GetFilePath(olderLibrary), out dummy);
                id2 = APEnvironment.LibraryLoader.LoadTemporaryLibrary(newerLibrary, GetFilePath(newerLibrary), out dummy); 
    
                IProject project1 = id1 != null ? FindProjectById(id1) : null;
                IProject project2 = id2 != null ? FindProjectById(id2) : null; 
                if (project1 != null) {
                    APEnvironment.ObjectMgr.FinishLoadProject(project1.Handle);
                }
                if (project2 != null) {
                    APEnvironment.ObjectMgr.FinishLoadProject(project2.Handle);
                }
                if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0) {
                    APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
                }

                IPreCompileContext context1 = id1 != null ? GetPreCompileContext(id1) : null;
                IPreCompileContext context2 = id2 != null ? GetPreCompileContext(id2) : null;
                // If either library did not load or has no context, no comparison is made and the
                // check passes.
                IMessage[] messages = context1 != null && context2 != null ? APEnvironment.LanguageModelMgr.CheckInterfaceLibraryCompatibility(context1, context2) : null;
                if (messages != null) {
                    foreach (IMessage message in messages) {
                        if (message.Severity == Severity.Error || message.Severity == Severity.FatalError) {
                            if (checkAgainstOlderVersion) {
                                throw new ManagedLibraryIncompatibleException(checkeeLibraryPath, olderLibrary.DisplayName, message.Text);
                            }
                            else {
                                throw new ManagedLibraryIncompatibleException(checkeeLibraryPath, newerLibrary.DisplayName, message.Text);
                            }
                        }
                    }
                }
            }
            finally {
                if (id1 != null) {
                    APEnvironment.LibraryLoader.UnloadTemporaryLibrary(id1);
                }
                if (id2 != null) {
                    APEnvironment.LibraryLoader.UnloadTemporaryLibrary(id2);
                }
            }
        }


        /// <summary>
        /// Matches a loaded project by id, ignoring case; returns null when none matches.
        /// </summary>
        private static IProject FindProjectById(string id) {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects) {
                if (string.Equals(project.Id, id, StringComparison.OrdinalIgnoreCase)) {
                    return project;
                }
            }
            return null;
        }


        /// <summary>
        /// The temporary library id is matched against each context's LibraryPath, ignoring case.
        /// </summary>
        private static IPreCompileContext GetPreCompileContext(string libraryId) {
            foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts) {
                if (string.Equals(context.LibraryPath, libraryId, StringComparison.OrdinalIgnoreCase)) {
                    return context;
                }
            }
            return null;
        }


        /// <summary>
        /// Removes every .library file in the folder as far as possible; each failure, including a
        /// missing folder, is ignored.
        /// </summary>
        private static void DeleteLibrary(string stDirectory) {
            try {
                Debug.Assert(stDirectory != null);

                foreach (string stFile in Directory.GetFiles(stDirectory, "*.library")) {
                    try {
                        AuthFile.Delete(stFile);
                    }
                    catch {
                        // ignore
                    }
                }
            }
            catch {
                // ignore
            }
        }


        /// <summary>
        /// Removes compiled library files with both extensions as far as possible, ignoring
        /// failures.
        /// </summary>
        private static void DeleteCompiledLibrary(string stDirectory) {
            try {
                Debug.Assert(stDirectory != null);

                foreach (string stFile in Directory.GetFiles(stDirectory, "*.compiled-library")) {
                    try {
                        AuthFile.Delete(stFile);
                    }
                    catch {
                        // ignore
                    }
                }

                foreach (string stFile in Directory.GetFiles(stDirectory, "*.compiled-library-ge33")) {
                    try {
                        AuthFile.Delete(stFile);
                    }
                    catch {
                        // ignore
                    }
                }
            }
            catch {
                // ignore
            }
        }


        /// <summary>
        /// Keeps the .library file whose base name equals stName, ignoring case, and deletes all
        /// others as far as possible.
        /// </summary>
        private static void DeleteDifferentlyNamedLibrary(string stDirectory, string stName) {
            try {
                Debug.Assert(stDirectory != null);

                foreach (string stFile in Directory.GetFiles(stDirectory, "*.library")) {
                    if (!string.Equals(Path.GetFileNameWithoutExtension(stFile), stName, StringComparison.OrdinalIgnoreCase)) {
                        try {
                            AuthFile.Delete(stFile);
                        }
                        catch {
                            // ignore
                        }
                    }
                }
            }
            catch {
                // ignore
            }
        }


        /// <summary>
        /// Does the same for both compiled extensions, so a file named stName with either extension
        /// is kept.
        /// </summary>
        private static void DeleteDifferentlyNamedCompiledLibrary(string stDirectory, string stName) {
            try {
                Debug.Assert(stDirectory != null);

                foreach (string stFile in Directory.GetFiles(stDirectory, "*.compiled-library")) {
                    if (!string.Equals(Path.GetFileNameWithoutExtension(stFile), stName, StringComparison.OrdinalIgnoreCase)) {
                        try {
                            AuthFile.Delete(stFile);
                        }
                        catch {
                            // ignore
                        }
                    }
                }

                foreach (string stFile in Directory.GetFiles(stDirectory, "*.compiled-library-ge33")) {
                    if (!string.Equals(Path.GetFileNameWithoutExtension(stFile), stName, StringComparison.OrdinalIgnoreCase)) {
                        try {
                            AuthFile.Delete(stFile);
                        }
                        catch {
                            // ignore
                        }
                    }
                }
            }
            catch {
                // ignore
            }
        }


        /// <exception cref="ManagedLibraryRepositoryNotAvailableException"/>
        public override void UninstallLibrary(IManagedLibrary library) {
            if (library == null) { throw new ArgumentNullException("library"); }

            // Removes the version folder, its documentation and its index entry, then publishes
            // the change, which is deferred inside a compound operation. Finally it removes the
            // title and company folders once no indexed library uses them. It throws when the
            // version folder cannot be listed or deleted.
            CheckAvailability(true);

            string stLibFolder = GetLibFolder(library.Title, library.Version, library.Company);

            // remove the read-only attribute of all files
            string[] entries = Directory.GetFiles(stLibFolder);
            Debug.Assert(entries != null);
            // Read-only files would make the recursive Directory.Delete fail, so the attribute is
            // cleared first. Failures on single files are ignored here and surface in the delete
            // if they still matter.
            foreach (string entry in entries) {
                try {
                    AuthFile.SetAttributes(entry, AuthFile.GetAttributes(entry) & (~FileAttributes.ReadOnly));
                }
                catch {
                    // ignore
                }
            }

            Directory.Delete(stLibFolder, true);
            RemoveLibraryDocumentation(library);
            RemoveLibraryFromCache(library);
            if (IsInCompoundOperation) {
                GetLibraryBrowserInternal(null, false, false).RemoveLibrary(library, false);
                _compoundOperationItems.Add(new CompoundOperationItem(false, library));
            }
            else {
                lock (_cacheLock) {
                    WriteCache(Path.Combine(RootFolder, CACHE_FILE), _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock);
                    _cacheFileTimestampRequiresLock = DateTime.Now;
                }
                GetLibraryBrowserInternal(null, false, false).RemoveLibrary(library, true);
                OnUninstalled(new ManagedLibraryEventArgs(library, this));
            }

            // if the title folder is now empty, then remove it
            if (!ContainsLibraries(library.Title, library.Company)) {
                try {
                    DeleteDirectory(GetLibTitleFolder(library.Title, library.Company));
                }
                catch {
                    // ignore
                }
            }
            // if the company folder is now empty, then remove it
            if (!ContainsLibraries(library.Company)) {
                try {
                    DeleteDirectory(GetLibCompanyFolder(library.Company));
                }
                catch {
                    // ignore
                }
            }
        }


        /// <exception cref="ManagedLibraryRepositoryNotAvailableException"/>
        public override void Destroy() {
            // Deletes the whole repository folder tree, including the cache and profile files. The
            // in-memory index is left as it is.
            CheckAvailability(true);

            DeleteDirectory(RootFolder);
        }


        /// <summary>
        /// Works depth-first: subfolders and files go first, then the folder itself once read-only
        /// is cleared. Each folder and file gets up to 25 attempts 200 ms apart, so a locked item
        /// can stall for about 5 seconds before the last exception is rethrown. A missing folder is
        /// a no-op.
        /// </summary>
        private static void DeleteDirectory(string targetDir) {
            if (!Directory.Exists(targetDir)) {
                return;
            }

            foreach (string directory in Directory.GetDirectories(targetDir)) {
                DeleteDirectory(directory);
            }

            foreach (string file in Directory.GetFiles(targetDir)) {
                DeleteFile(file);
            }

            Exception exception = null;
            // A successful attempt clears the remembered exception and leaves the loop, so only a
            // failed 25th attempt rethrows.
            for (int i = 0; i < 25; i++) {
                try {
                    AuthFile.SetAttributes(targetDir, AuthFile.GetAttributes(targetDir) & (~FileAttributes.ReadOnly));
                    Directory.Delete(targetDir);
                }
                catch (Exception e) {
                    Thread.Sleep(200);
                    exception = e;
                    continue;
                }
                exception = null;
                break;
            }
            if (exception != null) {
                throw exception;
            }
        }


        /// <summary>
        /// Uses the same retry scheme for a single file: clear read-only, delete, and retry up to
        /// 25 times with 200 ms sleeps. A missing file returns at once.
        /// </summary>
        private static void DeleteFile(string file) {
            if (!AuthFile.Exists(file)) {
                return;
            }

            Exception exception = null;
            for (int i = 0; i < 25; i++) {
                try {
                    AuthFile.SetAttributes(file, AuthFile.GetAttributes(file) & (~FileAttributes.ReadOnly));
                    AuthFile.Delete(file);
                }
                catch (Exception e) {
                    Thread.Sleep(200);
                    exception = e;
                    continue;
                }
                exception = null;
                break;
            }
            if (exception != null) {
                throw exception;
            }
        }


        /// <exception cref="ManagedLibraryRepositoryNotAvailableException"/>
        /// <remarks>Does NOT throw ManagedLibraryException to avoid imports of incompatible libraries.</remarks>
        public override string GetFilePath(IManagedLibrary library) {
            if (library == null) { throw new ArgumentNullException("library"); }

            // Returns the remembered path while its file still exists; otherwise it forgets the
            // path and scans the version folder with the same extension preference as ReadCache. A
            // missing version folder returns null, or throws the not-available exception when the
            // whole root is gone, and scan errors also return null.
            string result;
            _cachedFilePaths.TryGetValue(library.DisplayName, out result);
            if (result != null) {
                if (AuthFile.Exists(result)) {
                    return result;
                }
                else {
                    _cachedFilePaths.Remove(library.DisplayName);
                }
            }

            string stLibFolder = GetLibFolder(library.Title, library.Version, library.Company);

            if (!Directory.Exists(stLibFolder)) {
                CheckAvailability(true);
                return null;
            }

            try {
                DirectoryInfo dirInfo = new DirectoryInfo(stLibFolder);
                FileInfo[] fileInfos = dirInfo.GetFiles("*.compiled-library-ge33");
                if (fileInfos == null || fileInfos.Length == 0) {
                    fileInfos = dirInfo.GetFiles("*.compiled-library");
                }
                if (fileInfos == null || fileInfos.Length == 0) {
                    fileInfos = dirInfo.GetFiles("*.library");
                }
                if (fileInfos == null || fileInfos.Length == 0) {
                    return null;
                }
                _cachedFilePaths[library.DisplayName] = fileInfos[0].FullName;
                return fileInfos[0].FullName;
            }
            catch {
                return null;
            }
        }


        /// <exception cref="Exception"/>
        private static void CollectCache(
            string stRoot,
            out LDictionary<string, IManagedLibrary> cachedLibraries,
            out LDictionary<Guid, ILibraryCategory> cachedLibraryCategories
        ) {
            // Rebuilds the index by walking RootFolder\Company\Title\Version, taking company and
            // title from the folder names. In each version folder, the first
            // .compiled-library-ge33 file, else the first .compiled-library, else the first
            // .library becomes the entry once it passes AssertValidInstallation. Every level has
            // its own catch, so one bad folder or library is skipped without stopping the scan,
            // and the outputs are never null.
            cachedLibraries = new LDictionary<string, IManagedLibrary>(DisplayNameComparer.Singleton);
            cachedLibraryCategories = new LDictionary<Guid, ILibraryCategory>();
            try {
                string[] companies = Directory.GetDirectories(stRoot);
                for (int c = 0; c < companies.Length; c++) {
                    try {
                        string stCompany = Path.GetFileName(companies[c]);
                        string[] titles = Directory.GetDirectories(companies[c]);
                        for (int t = 0; t < titles.Length; t++) {
                            try {                                
                                string stTitle = Path.GetFileName(titles[t]);
                                string[] versions = Directory.GetDirectories(titles[t]);
                                for (int v = 0; v < versions.Length; v++) {
                                    try {
                                        Version version;
                                        if (!Version.TryParse(Path.GetFileName(versions[v]), out version)) {
                                            continue;
                                        }

                                        // Try to look for .compiled-library-ge33
                                        string[] files = Directory.GetFiles(versions[v], "*.compiled-library-ge33");
                                        if (files.Length != 0) {
                                            ManagedLibrary library = new ManagedLibrary(files[0], stTitle, version, stCompany);
                                            library.AssertValidInstallation();
                                            cachedLibraries[library.DisplayName] = library;
                                            ILibraryCategory[] libraryCategories = library.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
                                            if (libraryCategories == null) {
                                                // A library without categories stays in the index;
                                                // continue only skips the category merge.
                                                continue;
                                            }
                                            // For each category id the highest version wins, and
                                            // an equal version replaces the earlier one, as in
                                            // AddLibraryToCache.
                                            foreach (ILibraryCategory libraryCategory in libraryCategories) {
                                                if (cachedLibraryCategories.ContainsKey(libraryCategory.Id)) {
                                                    Version existingVersion = cachedLibraryCategories[libraryCategory.Id].Version.ToVersion();
                                                    if (libraryCategory.Version.ToVersion() >= existingVersion) {
                                                        cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                                                    }
                                                }
                                                else {
                                                    cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                                                }
                                            }
                                        }
                                        else {
                                            // If there is no .compiled-library-ge33 file, look for a .compiled-library file
                                            files = Directory.GetFiles(versions[v], "*.compiled-library");
                                            if (files.Length != 0) {
                                                ManagedLibrary library = new ManagedLibrary(files[0], stTitle, version, stCompany);
                                                library.AssertValidInstallation();
                                                cachedLibraries[library.DisplayName] = library;
                                                ILibraryCategory[] libraryCategories = library.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
                                                if (libraryCategories == null) {
                                                    continue;
                                                }
                                                foreach (ILibraryCategory libraryCategory in libraryCategories) {
                                                    if (cachedLibraryCategories.ContainsKey(libraryCategory.Id)) {
                                                        Version existingVersion = cachedLibraryCategories[libraryCategory.Id].Version.ToVersion();
                                                        if (libraryCategory.Version.ToVersion() >= existingVersion) {
                                                            cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                                                        }
                                                    }
                                                    else {
                                                        cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                                                    }
                                                }
                                            }
                                            else {
                                                // Last fallback. If there is no .compiled-library file, we can still have a .library file
                                                files = Directory.GetFiles(versions[v], "*.library");
                                                if (files.Length != 0) {
                                                    ManagedLibrary library = new ManagedLibrary(files[0], stTitle, version, stCompany);
                                                    library.AssertValidInstallation();
                                                    cachedLibraries[library.DisplayName] = library;
                                                    ILibraryCategory[] libraryCategories = library.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
                                                    if (libraryCategories == null) {
                                                        continue;
                                                    }
                                                    foreach (ILibraryCategory libraryCategory in libraryCategories) {
                                                        if (cachedLibraryCategories.ContainsKey(libraryCategory.Id)) {
                                                            Version existingVersion = cachedLibraryCategories[libraryCategory.Id].Version.ToVersion();
                                                            if (libraryCategory.Version.ToVersion() >= existingVersion) {
                                                                cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                                                            }
                                                        }
                                                        else {
                                                            cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch { /* skip library */ }
                                }
                            }
                            catch { /* skip library */ }
                        }
                    }
                    catch { /* skip library */ }
                }
            }
            catch {
                /* ignore */
            }
        }


        /// <summary>
        /// Name of the index file directly under RootFolder.
        /// </summary>
        private static readonly string CACHE_FILE = "cache";
        private string GetLibFolder(string stTitle, Version version, string stCompany) {
            Debug.Assert(stTitle != null);

            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            stTitle = stTitle.Trim();


            foreach (char c in Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars())) {
                stTitle = stTitle.Replace(c, '_');
                stCompany = stCompany.Replace(c, '_');
            }

            string result = Path.Combine(RootFolder, stCompany);
            result = Path.Combine(result, stTitle);
            result = Path.Combine(result, version.ToString());
            try {
                Uri uri = new Uri(result);
                result = uri.LocalPath;
            } catch { }
            return result;
        }


        /// <summary>
        /// Title folder used by UninstallLibrary's cleanup, built with the same "(General)"
        /// default, trimming and Uri normalization as GetLibFolder.
        /// </summary>
        private string GetLibTitleFolder(string stTitle, string stCompany) {
            Debug.Assert(stTitle != null);

            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            stTitle = stTitle.Trim();

            foreach (char c in Path.GetInvalidPathChars()) {
                stTitle = stTitle.Replace(c, '_');
                stCompany = stCompany.Replace(c, '_');
            }

            string result = Path.Combine(RootFolder, stCompany);
            result = Path.Combine(result, stTitle);
            try {
                Uri uri = new Uri(result);
                result = uri.LocalPath;
            } catch { }
            return result;
        }


        /// <summary>
        /// Company folder used by UninstallLibrary's cleanup, with the same "(General)" default and
        /// trimming.
        /// </summary>
        private string GetLibCompanyFolder(string stCompany) {
            if (stCompany == null || stCompany.Trim().Length == 0) {
                stCompany = "(General)";
            }
            stCompany = stCompany.Trim();

            foreach (char c in Path.GetInvalidPathChars()) {
                stCompany = stCompany.Replace(c, '_');
            }

            string result = Path.Combine(RootFolder, stCompany);
            try {
                Uri uri = new Uri(result);
                result = uri.LocalPath;
            }
            catch { }
            return result;
        }


        /// <summary>
        /// Any installation may change which version is newest, so the memo is cleared.
        /// </summary>
        public override void HandleInstalled(ReliableRepositoryEventArgs e) {
            _cachedNewestVersions.Clear();
        }


        /// <summary>
        /// A removal may change which version is newest just as an installation can, so the memo is
        /// cleared here too.
        /// </summary>
        public override void HandleUninstalled(ReliableRepositoryEventArgs e) {
            _cachedNewestVersions.Clear();
        }


        /// <summary>
        /// Returns a snapshot array of the category index, which may trigger the lazy load.
        /// </summary>
        internal ILibraryCategory[] GetLibraryCategories() {
            ICollection<ILibraryCategory> libraryCategories = CachedLibraryCategories.Values;
            ILibraryCategory[] result = new ILibraryCategory[libraryCategories.Count];
            libraryCategories.CopyTo(result, 0);
            return result;
        }


        /// <summary>
        /// File under RootFolder that both profile stream methods open.
        /// </summary>
        private static readonly string PROFILE_FILE = "profile";
        public override Stream CreateLibraryProfileStream() {
            return AuthFile.Create(Path.Combine(RootFolder, PROFILE_FILE));
        }


        public override Stream OpenLibraryProfileStream() {
            return AuthFile.OpenRead(Path.Combine(RootFolder, PROFILE_FILE));
        }


        internal ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary) {
            return GetLibraryBrowserInternal(callback, newestVersionsOnly, completeIfNecessary);
        }


        private LocalLibraryBrowser _libraryBrowser;
        /// <summary>
        /// Creates the browser on first use with the given options. Later calls reuse it and ignore
        /// their options, except that completeIfNecessary rebuilds it while its Libraries list is
        /// still null.
        /// </summary>
        private LocalLibraryBrowser GetLibraryBrowserInternal(IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary) {
            if (_libraryBrowser == null) {
                _libraryBrowser = new LocalLibraryBrowser(this, callback, newestVersionsOnly, completeIfNecessary);
            }
            if (completeIfNecessary && _libraryBrowser.Libraries == null) {
                _libraryBrowser = new LocalLibraryBrowser(this, callback, newestVersionsOnly, true);
            }
            return _libraryBrowser;
        }


        /// <remarks>Does NOT throw.</remarks>
        public override void MoveLibraryIntoQuarantine(IManagedLibrary library) {
            if (library == null) { throw new ArgumentNullException("library"); }

            // Copies the library file into RootFolder\__QUARANTINE__\ under a folder named by the
            // display name, then uninstalls the library. It returns early when the root or the
            // version folder is missing, and every failure on the way is swallowed.
            try {
                if (!CheckAvailability(false)) {
                    return;
                }
                if (!Directory.Exists(GetLibFolder(library.Title, library.Version, library.Company))) {
                    return;
                }

                string stLibFile = GetFilePath(library);
                string stQuarantineFolder = Path.Combine(RootFolder, "__QUARANTINE__", library.DisplayName);
                string stQuarantineFile = Path.Combine(stQuarantineFolder, Path.GetFileName(stLibFile));

                // Quarantine location
                Directory.CreateDirectory(stQuarantineFolder);
                AuthFile.Copy(stLibFile, stQuarantineFile, true); // Copy file to quarantine

                // Remove the corrupted library
                UninstallLibrary(library);
            }

            catch {
                // fails silently
            }
        }


        #region Compound Operation


        /// <summary>
        /// Nesting depth of Begin and End calls. While it is above zero, cache writes and events
        /// are queued.
        /// </summary>
        private int _compoundOperationDepth = 0;
        /// <summary>
        /// One deferred event: Installation is true for an install and false for an uninstall.
        /// </summary>
        private class CompoundOperationItem {
            internal bool Installation { get; private set; }
            internal IManagedLibrary ManagedLibrary { get; private set; }

            internal CompoundOperationItem(bool installation, IManagedLibrary managedLibrary) {
                Installation = installation;
                ManagedLibrary = managedLibrary;
            }
        }
        /// <summary>
        /// Deferred events, kept in the order the operations happened.
        /// </summary>
        private LList<CompoundOperationItem> _compoundOperationItems = new LList<CompoundOperationItem>();


        /// <summary>
        /// Calls may nest; only the matching outermost End flushes the queue.
        /// </summary>
        public override void BeginCompoundOperation() {
            _compoundOperationDepth++;
        }


        /// <summary>
        /// Decrements the depth without going below zero. At zero it takes and clears the queue
        /// first, rewrites the cache file under the lock, tells the browser to write its cache,
        /// then raises the queued events in order. An extra End at depth zero flushes again and
        /// writes the files with an empty queue.
        /// </summary>
        public override void EndCompoundOperation() {
            _compoundOperationDepth = Math.Max(_compoundOperationDepth - 1, 0);
            if (_compoundOperationDepth == 0) {
                CompoundOperationItem[] operationItems = _compoundOperationItems.ToArray();
                _compoundOperationItems.Clear();
                lock (_cacheLock) {
                    WriteCache(Path.Combine(RootFolder, CACHE_FILE), _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock);
                    _cacheFileTimestampRequiresLock = DateTime.Now;
                }
                GetLibraryBrowserInternal(null, false, false).WriteCache();
                foreach (CompoundOperationItem operationItem in operationItems) {
                    if (operationItem.Installation) {
                        OnInstalled(new ManagedLibraryEventArgs(operationItem.ManagedLibrary, this));
                    }
                    else {
                        OnUninstalled(new ManagedLibraryEventArgs(operationItem.ManagedLibrary, this));
                    }
                }
            }
        }


        /// <summary>
        /// True from the first Begin until its matching End.
        /// </summary>
        public override bool IsInCompoundOperation {
            get { return _compoundOperationDepth > 0; }
        }


        /// <summary>
        /// When true, installations skip updating the library browser.
        /// </summary>
        public override bool OmitUpdateLibraryBrowserCache { get; set; }


        #endregion
    }
}
