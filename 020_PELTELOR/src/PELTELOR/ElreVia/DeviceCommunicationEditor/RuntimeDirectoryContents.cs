using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    #region RuntimeDirectoryContents Class
    /// <summary>
    /// Holds the names of files and subdirectories listed under one path.
    /// </summary>
    internal class RuntimeDirectoryContents
    {
        private string _stOwnPath = string.Empty;
        /// <summary>
        /// Both lists start empty, so reading them without a listing gives empty results rather
        /// than null.
        /// </summary>
        private List<string> _stFiles = new List<string>();
        private List<string> _stDires = new List<string>();

        public RuntimeDirectoryContents()
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets path of node
        /// </summary>
        public string OwnPath
        {
            get
            {
                return _stOwnPath;
            }

            set
            {
                _stOwnPath = value;
            }
        }

        /// <summary>
        /// Gets or sets all files in this path
        /// </summary>
        public List<string> Files
        {
            get
            {
                return _stFiles;
            }

            // The setter replaces the list itself, so a null assignment makes Files return null.
            set
            {
                _stFiles = value;
            }
        }

        /// <summary>
        /// Gets or sets all directories in this path
        /// </summary>
        public List<string> Directories
        {
            get
            {
                return _stDires;
            }

            set
            {
                // The list is stored by reference; a caller that keeps it and modifies it also
                // changes this object.
                _stDires = value;
            }
        }
        #endregion
    }

    #endregion
}
