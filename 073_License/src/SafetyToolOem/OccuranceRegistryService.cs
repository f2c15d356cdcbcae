/*
 * Creates, loads and saves License.OccuranceRegistry instances, stored as an auxiliary entry under
 * one fixed name. Loading from a file stream opens it as a zip archive and reads the entry named
 * by the lowercased name plus ".auxiliary". Loading by project handle reads the entry through
 * ObjectMgr. Both loads return null when the entry is missing. Save writes the registry into a
 * memory stream and hands it to ObjectMgr under the same name.
 */
#define CODE_ANALYSIS

namespace SafetyToolOem
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using PELTELOR.ElreVia.Compression.Zip;
    using PELTELOR.ElreVia.Core.Components;
    using static PELTELOR.ElreVia.Core.SystemInstances;
    using FileStream = System.IO.FileStream;

    [TypeGuid("{abf99b55-ae92-4a80-8e0c-9391ac129031}")]
    public class OccuranceRegistryService : License.IOccuranceRegistryService
    {
        /// <summary>
        /// Used as given for ObjectMgr lookups and saves; the zip lookup lowercases it and appends
        /// ".auxiliary".
        /// </summary>
        private const string ProjectHashAuxiliaryFileName = "ProjectTimestampHash_6b2d8ac0";

        public License.IOccuranceRegistry Create()
        {
            using (var memoryStream = new MemoryStream())
            {
                // The stream is disposed on return, so the registry constructor must finish
                // reading it before then.
                return new License.OccuranceRegistry(memoryStream);
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "TODO: Fix and remove this when possible.")]
        public License.IOccuranceRegistry Load(FileStream fileStream)
        {
            var zippedDirectory = new ZipFile(fileStream);
            // GetEntry yields null for a missing entry, which leads to the null result below.
            var zipFileEntry = zippedDirectory.GetEntry(ProjectHashAuxiliaryFileName.ToLowerInvariant() + ".auxiliary");
            if (zipFileEntry != null)
            {
                using (var auxiliaryFileStream = zippedDirectory.GetInputStream(zipFileEntry))
                {
                    return new License.OccuranceRegistry(auxiliaryFileStream);
                }
            }

            return null;
        }

        public License.IOccuranceRegistry Load(int projectHandle)
        {
            if (ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, ProjectHashAuxiliaryFileName))
            {
                using (var auxiliaryFileStream = new MemoryStream())
                {
                    // Read
                    ObjectMgr.GetAuxiliaryFileEntry(projectHandle, ProjectHashAuxiliaryFileName, auxiliaryFileStream);
                    // The memory stream filled by GetAuxiliaryFileEntry is disposed once the
                    // constructor returns.
                    return new License.OccuranceRegistry(auxiliaryFileStream);
                }
            }

            return null;
        }

        /// <summary>
        /// The cast requires the concrete OccuranceRegistry; any other implementation throws
        /// InvalidCastException.
        /// </summary>
        public void Save(int projectHandle, License.IOccuranceRegistry registry)
        {
            using (var auxiliaryFileStream = new MemoryStream())
            {
                // Write
                ((License.OccuranceRegistry)registry).Save(auxiliaryFileStream);
                ObjectMgr.PutAuxiliaryFileEntry(projectHandle, ProjectHashAuxiliaryFileName, auxiliaryFileStream);
            }
        }
    }
}
