/*
 * Exposes a FileInfo's full path, its file name and its name without extension through
 * IFileInfoWrapper, reading the wrapped object on each access.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using System;
using System.IO;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class FileInfoWrapper:IFileInfoWrapper
    {
        private FileInfo fileInfo;

        public FileInfoWrapper(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }
        public string FullName
        {
            get
            {
                return fileInfo.FullName;
            }
        }

        public string Name
        {
            get
            {
                return fileInfo.Name;
            }
        }

        /// <summary>
        /// Only the last extension goes, so "Line.backup.project" gives "Line.backup".
        /// </summary>
        public string NameNoExtension
        {
            get
            {
                // The trailing extension text is cut from the name, so "Plant.project" becomes
                // "Plant".
                return Path.GetFileNameWithoutExtension(fileInfo.Name);
            }
        }
    }
}
