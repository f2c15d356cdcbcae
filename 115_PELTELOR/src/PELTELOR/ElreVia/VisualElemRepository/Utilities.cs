// Part 115's own class, missing from the first commit: helpers of the repository for names and
// folders. Its look-ups in the language model and the library manager are not written yet (see
// README, "Parts not yet in the build").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class Utilities
    {
        /// <summary>A repository name: a letter or '_' first, then letters, digits or '_'.</summary>
        internal static bool IsValidIdentifier(string stName)
        {
            if (string.IsNullOrEmpty(stName) || !(char.IsLetter(stName[0]) || stName[0] == '_'))
                return false;
            return stName.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        /// <summary>
        /// Checks a part of a profile name (nType: 0 company, 1 name, 2 version); the exception
        /// that tells what is wrong, or null. The parts of an extension's name hold no blanks,
        /// and no dots but in its version.
        /// </summary>
        internal static Exception CheckProfileName(string stName, bool bExtension, int nType)
        {
            if (stName == null)
                return new ArgumentNullException("stName");
            if (stName.Trim().Length == 0)
                return new ArgumentException("empty name", "stName");
            if (bExtension && (stName.Contains(" ") || (nType != 2 && stName.Contains("."))))
                return new ProfileNameContainsBlanksOrDotsException(stName);
            return null;
        }

        internal static void CheckProfileNameAndThrow(string stName, bool bExtension, int nType)
        {
            Exception exc = CheckProfileName(stName, bExtension, nType);
            if (exc != null)
                throw exc;
        }

        /// <summary>The full path without a trailing separator; bValid tells whether the path could be read.</summary>
        internal static string NormalizePath(string stPath, out bool bValid)
        {
            try
            {
                bValid = true;
                return Path.GetFullPath(stPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            catch (Exception)
            {
                bValid = false;
                return stPath;
            }
        }

        internal static void DeleteDirectory(string stPath)
        {
            if (Directory.Exists(stPath))
                Directory.Delete(stPath, true);
        }

        /// <summary>Copies the files and subfolders of stSource into stTarget, overwriting files of the same name.</summary>
        internal static void CopyFilesRecursively(string stSource, string stTarget)
        {
            Directory.CreateDirectory(stTarget);
            foreach (string stFile in Directory.GetFiles(stSource))
                File.Copy(stFile, Path.Combine(stTarget, Path.GetFileName(stFile)), true);
            foreach (string stDir in Directory.GetDirectories(stSource))
                CopyFilesRecursively(stDir, Path.Combine(stTarget, Path.GetFileName(stDir)));
        }

        /// <summary>Whether both folders exist and hold the same relative file names with the same bytes.</summary>
        internal static bool FolderContentsEqual(string stFolder1, string stFolder2)
        {
            if (!Directory.Exists(stFolder1) || !Directory.Exists(stFolder2))
                return false;
            List<string> files1 = RelativeFiles(stFolder1);
            List<string> files2 = RelativeFiles(stFolder2);
            if (!files1.SequenceEqual(files2, StringComparer.OrdinalIgnoreCase))
                return false;
            return files1.All(f => File.ReadAllBytes(Path.Combine(stFolder1, f)).SequenceEqual(File.ReadAllBytes(Path.Combine(stFolder2, f))));
        }

        static List<string> RelativeFiles(string stFolder)
        {
            string stRoot = Path.GetFullPath(stFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Directory.GetFiles(stFolder, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetFullPath(f).Substring(stRoot.Length))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Tells the user what the consistency check of a repository folder found.</summary>
        internal static void ShowConsistencyMessageBox(ICollection<string> messages)
        {
            APEnvironment.MessageService.Error(string.Join(Environment.NewLine, messages.Concat(new[] { Strings.ConsistencyCheck_Proposal })),
                "VisualElemRepository_ConsistencyCheck", new object[0]);
        }
    }
}
