/*
 * Adds core dump files to a project archive and restores them from it. The file listing scans the
 * primary project's folder for files named after the project, with a Guid as the second-to-last
 * dot part, and keeps those whose header reports a compile context. Saving copies the named file
 * into the archive stream. Extracting first checks that the target path stays inside the project
 * folder, then writes the stream to disk after an optional overwrite prompt. Both copy loops use
 * one static buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
    [TypeGuid("{91C10AF9-EB33-4D7D-8AA1-3803FAA43E75}")]
    class CoreDumpProjectArchive : IProjectArchiveCategory
    {
        /// <summary>
        /// A single 64 KiB buffer serves both copy loops, in SaveArchiveItem and FileWriteHelper;
        /// each loop reads into it and writes out only the count just read.
        /// </summary>
        static readonly byte[] s_buffer = new byte[65536];

        public CoreDumpProjectArchive()
        {
        }

        #region IProjectArchiveCategory Members

        public string Name
        {
            get
            { return PELTELOR.ElreVia.CoreDump.Strings.ProjectArchiveCategory_Name; }
        }

        public string Description
        {
			get
			{
				return PELTELOR.ElreVia.CoreDump.Strings.ProjectArchiveCategory_Desc;
			}
        }

        public bool SelectByDefault
        {
			get
			{
				return true;
			}
        }

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            string fileName = null;
            string extension = ".core";
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (null != project)
            {
                LList<string> availableDumps = new LList<string>();
                string projectName = SystemInstances.Engine.Projects.PrimaryProject.Path;
                string path = Path.GetDirectoryName(projectName);
                string projectFileNameWithoutExtension = Path.GetFileNameWithoutExtension(projectName);
                // For a project at C:\P\Plant.project the pattern is Plant.*.*.*.core, so a file
                // Plant.A.B.<guid>.core splits into five parts and parts[Length-2] is the Guid
                // part.
                fileName = projectFileNameWithoutExtension + ".*.*.*" + extension; 

                DirectoryInfo dirInfo = new DirectoryInfo(path);
                foreach (FileInfo fileInfo in dirInfo.GetFiles(fileName, SearchOption.TopDirectoryOnly))
                {
                    string[] parts = fileInfo.Name.Split('.');
                    // The second-to-last dot part must parse as a Guid; otherwise the file is
                    // skipped.
                    Guid appGuidInFilename;
                    if (!Guid.TryParse(parts[parts.Length - 2], out appGuidInFilename))
                        continue;
                    if (IsValidDumpFile(Path.Combine(path, fileInfo.Name), appGuidInFilename))
                    {
                        availableDumps.Add(fileInfo.Name);
                    }
                }
                return availableDumps.ToArray();
            }

            // Without a primary project there is no folder to scan, so no items are offered.
            return new string[0];
        }

        private bool IsValidDumpFile(string path, Guid appGuid)
        {
            bool valid = false;
            try
            {
                // Only the header is loaded. Any exception while opening or reading the file
                // leaves valid false, so files that cannot be read are left out of the list.
                CoreDumpReader reader = new CoreDumpReader(path, appGuid);
                // Check whether the dump is a compile context - if not, there's no
                // need to add it to the list of files to be selected
                reader.LoadHeaderOnly();
                valid = reader.DumpIsForCompileContext();
                reader.Close();
            }
            catch (Exception)
            {}
            return valid;
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            string[] parts = stArchiveItemId.Split('.');
            // For Plant.A.B.<guid>.core the display name is A.B. An id with fewer than four dot
            // parts throws IndexOutOfRangeException here.
            string appGuidString = string.Concat(parts[parts.Length - 4],'.',parts[parts.Length - 3]);
            return appGuidString;
        }

        /// <summary>
        /// Copies the file named by the item id from the primary project folder into the archive
        /// stream in buffer-sized chunks. The finally block closes the file even if a write throws.
        /// </summary>
        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            string path = Path.GetDirectoryName(SystemInstances.Engine.Projects.PrimaryProject.Path);
            string fileName = Path.Combine(path, stArchiveItemId);
            FileStream file = null;
            try
            {
                file = File.OpenRead(fileName);
                int r;
                while ((r = file.Read(s_buffer, 0, s_buffer.Length)) > 0)
                    stream.Write(s_buffer, 0, r);
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            string projectPath = Path.GetDirectoryName(stProjectFilePath);
            string archivePath = Path.Combine(projectPath, stArchiveItemId);
            // Rejects ids such as ..\x.core that would resolve outside the project folder, and
            // does so before any file is created.
            if (!IsInsideFolder(projectPath, archivePath))
                throw new ArgumentException("Invalid archive item id: " + stArchiveItemId, "stArchiveItemId");
            return FileWriteHelper(archivePath, stream, notifyHandler);
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // Combining with . and taking the full path normalizes the folder. The added trailing
            // separator keeps C:\P from matching a sibling such as C:\P2\x.core. The comparison
            // ignores case.
            string baseFull = Path.GetFullPath(Path.Combine(folder ?? string.Empty, "."));
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            // no action required yet
        }

        /// <summary>
        /// Returns false only for Abort. No leaves the file untouched and returns true. A result
        /// outside the three cases also falls through to return true without writing anything.
        /// </summary>
        public static bool FileWriteHelper(string stFile, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            FileStream file = null;
            try
            {
                PromptOverwriteResult por = PromptOverwriteResult.Yes;
                // If the file does not exist, or no handler is given, there is no prompt and the
                // default Yes writes the file.
                if (File.Exists(stFile) && notifyHandler != null)
                    por = notifyHandler.PromptOverwrite(stFile, null);
                switch (por)
                {
                    case PromptOverwriteResult.Yes:
                        {
                            file = File.Create(stFile);
                            int r;
                            while ((r = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                                file.Write(s_buffer, 0, r);
                            file.Close();
                            // Clearing file after Close keeps the finally block from closing it a
                            // second time.
                            file = null;
                            break;
                        }
                    case PromptOverwriteResult.No:
                        return true;
                    case PromptOverwriteResult.Abort:
                        return false;
                }
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
            return true;
        }
        #endregion
    }
}
