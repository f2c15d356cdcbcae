/*
 * Exposes two kinds of project-archive content: the library files loaded alongside the primary
 * project, and the library-profile entries for placeholders that resolve to one of those loaded
 * libraries. On save, library files are streamed out by path and profile entries are exported,
 * while on extract libraries go through a temporary file and are installed only when their CRC32
 * differs from the copy already in the target repository. The first library install of an
 * extraction opens a compound operation on the repository, and FinishArchiveItems must run
 * afterwards to end it. PromptOverwriteHandler turns the archive's overwrite prompt into the
 * install callback and records a cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Each archive item id is the library display name, three spaces, then the library's file
    /// name; the helpers below split ids at the first such separator.
    /// </summary>
    [TypeGuid("{E179EBB1-79B1-40b1-8583-9F7105500317}")]
    public class ProjectArchiveCategory : IProjectArchiveCategory3
    {
        public string Name
        {
            // Looked up through the resource manager on each read rather than cached.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryDescription"); }
        }

        public bool SelectByDefault
        {
            get { return true; }
        }

        /// <summary>
        /// Returns items only for the primary project; any other handle yields an empty list, so
        /// libraries are archived once, with the main project.
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
                return new string[0];

            LList<string> libs = new LList<string>();
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (proj.HasAttribute(ProjectAttributes.Library) || proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                {
                    IManagedLibraryRepository repo;
                    IManagedLibrary mlib = APEnvironment.ManagedLibraryMgr.FindLibrary(proj.Id, out repo);
                    if (mlib != null)
                    {
                        // The three-space separator must match the one searched for in
                        // GetLibNameFromItemId and GetLibFilenameFromItemId.
                        string stItemId = string.Format("{0}   {1}", mlib.DisplayName, Path.GetFileName(proj.Path));
                        libs.Add(stItemId);
                    }
                }
            }

            return libs;
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            return (GetLibNameFromItemId(stArchiveItemId));
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
            
        }

        /// <summary>
        /// Closes the compound operation that ExtractArchiveItem opens before its first install,
        /// using the same repository lookup and fallback so both calls resolve the same repository.
        /// </summary>
        public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds)
        {
            IManagedLibraryRepository repo = FindLibraryRepository(stLibraryRepositoryPath);
            if (repo == null)
            {
                repo = APEnvironment.ManagedLibraryMgr.GetRepository(0);
            }
            if (APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(repo))
            {
                APEnvironment.ManagedLibraryMgr.EndCompoundOperation(repo);
            }
        }

        /// <summary>
        /// For "Lib, 1.0 (X)   Lib.library" this returns "Lib, 1.0 (X)"; an id without the
        /// separator is returned whole.
        /// </summary>
        private static string GetLibNameFromItemId(string stArchiveItemId)
        {
            int nSep = stArchiveItemId.IndexOf("   ");
            if (nSep >= 0)
            {
                return stArchiveItemId.Substring(0, nSep);
            }
            return stArchiveItemId;
        }

        /// <summary>
        /// Returns the text after the separator (nSep + 3 skips the three spaces), or an empty
        /// string when the id has no separator.
        /// </summary>
        private static string GetLibFilenameFromItemId(string stArchiveItemId)
        {
            int nSep = stArchiveItemId.IndexOf("   ");
            if (nSep >= 0)
            {
                return stArchiveItemId.Substring(nSep + 3);
            }
            return string.Empty;
        }

        /// <summary>
        /// An empty file name has an empty extension, so ids without a separator count as source
        /// libraries.
        /// </summary>
        private static bool IsCompiledLibFromItemId(string archiveItemId)
        {
            string stPath = GetLibFilenameFromItemId(archiveItemId);
            return (stPath != null && Path.GetExtension(stPath).ToLowerInvariant().Contains("compiled-library"));
        }

        /// <summary>
        /// Finds the library by the name part of the id and copies its file into the archive stream
        /// in 64 KB chunks through the shared static buffer.
        /// </summary>
        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            IManagedLibraryRepository repository;
            IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(GetLibNameFromItemId(stArchiveItemId), out repository);
            string stPath = APEnvironment.ManagedLibraryMgr.GetFilePath(lib);
            AuthFileStream s = null;
            try
            {
                s = AuthFile.OpenRead(stPath);
                int n;
                while ((n = s.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    stream.Write(s_buffer, 0, n);
                }
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        /// <summary>
        /// Returns the CRC32 of the whole file, read through the same buffer used for copying.
        /// </summary>
        private static long GetFileChecksum(string stPath)
        {
            Crc32 crc32 = new Crc32();
            using (Stream sourceFileStream = AuthFile.OpenRead(stPath))
            {
                int nRead;
                while ((nRead = sourceFileStream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    crc32.Update(s_buffer, 0, nRead);
                }
            }
            return crc32.Value;
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
        }

        /// <summary>
        /// Returns false only when the user cancels an overwrite prompt; returns true when the
        /// library was installed, declined, or skipped because it is already identical.
        /// </summary>
        public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            string stLibName = GetLibNameFromItemId(stArchiveItemId);
            // Path.GetFileName keeps only the last path segment of the stored file name, so the
            // temporary file lands directly in the temp folder.
            string stLibFilename = Path.GetFileName(GetLibFilenameFromItemId(stArchiveItemId));
            string stTempPath = null;
            AuthFileStream tempFile = null;
            try
            {
                stTempPath = Path.Combine(Path.GetTempPath(), stLibFilename);
                tempFile = AuthFile.Create(stTempPath);
                Crc32 crc32 = new Crc32();
                int n;
                // The checksum of the archived copy is computed while writing, so the archive
                // stream is read only once.
                while ((n = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    tempFile.Write(s_buffer, 0, n);
                    crc32.Update(s_buffer, 0, n);
                }
                // The temporary file is closed before the installed copy is hashed and before the
                // install reads it; GetFileChecksum reuses s_buffer, which is safe here because
                // the copy loop has finished.
                tempFile.Close();
                tempFile = null;
                IManagedLibraryRepository repo = FindLibraryRepository(stLibraryRepositoryPath);
                if (repo == null)
                {
                    repo = APEnvironment.ManagedLibraryMgr.GetRepository(0);
                }
                IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.GetLibrary(repo, stLibName);
                string stLibPath = (lib == null ? null : APEnvironment.ManagedLibraryMgr.GetFilePath(lib));
                // -1 is used when the repository has no such library or its file is missing, so
                // the comparison below does not find a match.
                long checksum = (stLibPath != null && AuthFile.Exists(stLibPath)) ? GetFileChecksum(stLibPath) : -1;
                // Equal checksums mean the installed file is byte-identical with high likelihood,
                // so installation and the overwrite prompt are skipped.
                if (crc32.Value != checksum)
                {
                    // Only the first install of an extraction begins the compound operation; later
                    // items find it already open, and FinishArchiveItems ends it.
                    if (!APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(repo))
                    {
                        APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(repo);
                    }
                    PromptOverwriteHandler handler = new PromptOverwriteHandler(notifyHandler, stLibName);
                    QueryOverwriteDelegate queryOverwrite = handler.QueryOverwriteCallback;
                    APEnvironment.ManagedLibraryMgr.InstallLibrary(repo, stTempPath, queryOverwrite);
                    return handler.Continue;
                }
            }
            finally
            {
                if (tempFile != null)
                    tempFile.Close();
                if (stTempPath != null)
                {
                    // Deletion is retried up to 10 times, 250 ms apart (about 2.5 seconds in all),
                    // because the file may still be held open briefly after the install.
                    for (int nAttempt = 0; nAttempt < 10; nAttempt++)
                    {
                        if (AuthFile.Exists(stTempPath))
                            AuthFile.Delete(stTempPath);
                        if (!AuthFile.Exists(stTempPath))
                            break;
                        System.Threading.Thread.Sleep(250);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Matches case-insensitively on repository name first, then root folder, returning the
        /// first repository that fits; a null argument matches nothing, which makes callers fall
        /// back to repository 0.
        /// </summary>
        private static IManagedLibraryRepository FindLibraryRepository(string stRootPathOrName)
        {
            foreach (IManagedLibraryRepository repo in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                if (stRootPathOrName != null)
                {
                    if (String.Compare(repo.Name, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                        return repo;
                    if (String.Compare(repo.RootFolder, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                        return repo;
                }
            }
            return null;
        }

        /// <summary>
        /// One 64 KB buffer shared by all instances and by every copy and checksum loop in this
        /// class.
        /// </summary>
        private static readonly byte[] s_buffer = new byte[64 * 1024];

        /// <summary>
        /// A value unique to this instance, passed to the source-library prompt together with the
        /// prompt key.
        /// </summary>
        private string _thisInstance = Guid.NewGuid().ToString();

        #region IProjectArchiveCategory2 Members

        /// <summary>
        /// When saving, only compiled libraries start selected, so source libraries go into the
        /// archive only by explicit choice.
        /// </summary>
        public bool IsArchiveItemSelectedByDefault(string archiveItemId, bool saveArchive)
        {
            if (saveArchive)
                return IsCompiledLibFromItemId(archiveItemId);

            // when restoring the archive, select everything
            return true;
        }

        /// <summary>
        /// Returning false vetoes the selection; only selecting a source library while saving can
        /// be vetoed, and only when the prompt's answer is not Yes (the default answer is No).
        /// </summary>
        public bool HandleArchiveItemSelectionChanging(string archiveItemId, bool selecting, bool saveArchive)
        {
            if (saveArchive && selecting)
            {
                // when creating the archive, if the user selects a source library, prompt if they're sure 
                bool bCompiledLib = IsCompiledLibFromItemId(archiveItemId);
                string stLibName = GetLibNameFromItemId(archiveItemId);
                if (!bCompiledLib)
                {
                    PromptResult eResult = APEnvironment.MessageService.Prompt(string.Format(Strings.SourceLibraryInProjectArchive, stLibName), PromptChoice.YesNo, PromptResult.No, Strings.SourceLibraryInProjectArchiveDoNotAsk, _thisInstance, "SourceLibraryInProjectArchive", new object[] { archiveItemId });
                    return (eResult == PromptResult.Yes);
                }
            }

            // when restoring the archive, don't check anything
            return true;
        }

        public void HandleArchiveItemSelectionChanged(string archiveItemId, bool selected, bool saveArchive)
        {
            // do nothing
        }

        #endregion
    }

    /// <summary>
    /// Items are placeholder names; each is saved as that placeholder's library-profile entry.
    /// </summary>
    [TypeGuid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}")]
    public class ProfileProjectArchiveCategory : IProjectArchiveCategory
    {
        public string Name
        {
            get { return Strings.ProfileProjectArchiveCategoryName; }
        }

        public string Description
        {
            get { return Strings.ProfileProjectArchiveCategoryDescription; }
        }

        public bool SelectByDefault
        {
            get { return false; }
        }

        /// <summary>
        /// Unlike the library category, this does not check that the handle is the primary project.
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            LHashSet<string> loadedLibraries = new LHashSet<string>();

            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (proj.HasAttribute(ProjectAttributes.Library) || proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                {
                    // Project ids are lowercased so the membership test in CollectPlaceholders is
                    // case-insensitive.
                    loadedLibraries.Add(proj.Id.ToLowerInvariant());
                }
            }

            LHashSet<string> usedPlaceholders = new LHashSet<string>();
            PlaceholderResolution resolution = new PlaceholderResolution();

            foreach (Guid objId in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                // Each device object's target settings may offer a different set of placeholders,
                // so every device is scanned; the hash set removes duplicates across devices.
                if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objId).ObjectType))
                    CollectPlaceholders((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objId).Object, loadedLibraries, usedPlaceholders);
            }

            // A final pass with no device queries placeholders with null target settings.
            CollectPlaceholders(null, loadedLibraries, usedPlaceholders);

            return usedPlaceholders;
        }

        private void CollectPlaceholders(IDeviceObject deviceObject, ISet<string> loadedLibraries, ISet<string> usedPlaceholders)
        {
            PlaceholderResolution res = new PlaceholderResolution();
            // Without a device, tarSettings stays null and the placeholder list is requested
            // without a target.
            ITargetSettings tarSettings = (deviceObject != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification) : null);
            foreach (string stPlaceholder in res.GetPlaceholderNames(tarSettings))
            {
                ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve(stPlaceholder);
                if (entry != null)
                {
                    string stResolvedInfo = entry.Resolution;

                    string stLibName, stCompany;
                    AbstractVersion version;
                    // When the profile's resolution parses, it is rewritten as "name, version
                    // (company)" so its form matches loaded project ids; otherwise the raw text is
                    // compared.
                    if (Common.ParseDisplayName(entry.Resolution, out stLibName, out version, out stCompany))
                    {
                        stResolvedInfo = string.Format("{0}, {1} ({2})", stLibName, version, stCompany);
                    }

                    // A placeholder counts as used only if its profile resolves to a library that
                    // is currently loaded as a project.
                    if (loadedLibraries.Contains(stResolvedInfo.ToLowerInvariant()))
                    {
                        usedPlaceholders.Add(stPlaceholder);
                    }
                }
            }
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            return stArchiveItemId;
        }

        /// <summary>
        /// Exports exactly one profile entry, the one the placeholder name resolves to.
        /// </summary>
        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            ILibraryProfileManager libProfMgr = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr;
            ILibraryProfileEntry entry = libProfMgr.Resolve(stArchiveItemId);
            libProfMgr.Export(stream, new ILibraryProfileEntry[] { entry });
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            bool bResult = true;
            // The callback runs on a conflict with an existing entry; its return value decides
            // whether the new entry replaces it.
            APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Import(stream, delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry)
            {
                // Yes overwrites and No keeps the existing entry, both letting extraction go on;
                // Cancel or any other answer keeps the entry and makes the method return false.
                // Without a conflict the result stays true.
                switch (notifyHandler.PromptOverwrite(stArchiveItemId, null))
                {
                    case PromptOverwriteResult.Yes:
                        bResult = true;
                        return true;
                    case PromptOverwriteResult.No:
                        bResult = true;
                        return false;
                    default:
                        bResult = false;
                        return false;
                }
            });
            return bResult;
        }

        /// <summary>
        /// Nothing to finish, since profile import opens no compound operation.
        /// </summary>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
        }
    }

    /// <summary>
    /// Adapts IExtractProjectArchiveNotifyHandler to the overwrite callback passed to
    /// InstallLibrary and remembers whether the user cancelled, which ExtractArchiveItem then
    /// returns.
    /// </summary>
    class PromptOverwriteHandler
    {
        IExtractProjectArchiveNotifyHandler _notifyHandler;
        string _libName;

        /// <summary>
        /// Starts true and turns false only after a Cancel answer.
        /// </summary>
        public bool Continue
        {
            get;
            private set;
        }

        public PromptOverwriteHandler(IExtractProjectArchiveNotifyHandler notifyHandler, string libName)
        {
            Continue = true;
            _notifyHandler = notifyHandler;
            _libName = libName;
        }

        public bool QueryOverwriteCallback()
        {
            // With no notify handler the answer defaults to No, so existing libraries are kept
            // without asking.
            PromptOverwriteResult result = PromptOverwriteResult.No;

            if (_notifyHandler != null)
            {
                result = _notifyHandler.PromptOverwrite(_libName, null);
            }

            // Only Yes returns true; No, Cancel and any other value return false, and Cancel also
            // clears Continue so the whole extraction can stop.
            switch (result)
            {
                case PromptOverwriteResult.Yes:
                    return true;
                case PromptOverwriteResult.No:
                default:
                    return false;
                case PromptOverwriteResult.Cancel:
                    Continue = false;
                    return false;
            }

        }
    }

}
