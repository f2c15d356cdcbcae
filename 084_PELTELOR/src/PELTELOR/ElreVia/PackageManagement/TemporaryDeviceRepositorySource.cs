/*
 * Provides a throwaway device repository backed by a new folder with a GUID name in the system
 * temp directory. The folder is created when the object is built and deleted when it is disposed.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.PackageManagement
{
    class TemporaryDeviceRepositorySource : IRepositorySource, IDisposable
    {
        private string _stRootFolder;

        internal TemporaryDeviceRepositorySource()
        {
            _stRootFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()); 
            Directory.CreateDirectory(_stRootFolder);
        }

        /// <summary>
        /// The name and location are fixed; values assigned through the setters are ignored.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                return "Temporary Package Repository";
            }
            set
            {                
            }
        }

        public string LocationUrl
        {
            get
            {
                return _stRootFolder;
            }
            set
            {
            }
        }

        public bool Internal
        {
            get { return true; }
        }

        #region IDisposable Members

        /// <summary>
        /// The temp folder remains on disk until this is called.
        /// </summary>
        public void Dispose()
        {
            DirectoryOperation.DeleteDirectorySync(_stRootFolder, true);
        }

        #endregion
    }
}
