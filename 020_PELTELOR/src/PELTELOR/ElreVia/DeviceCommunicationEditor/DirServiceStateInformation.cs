using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Object hold an instance of IDirectoryFunctionService to send to RuntimeAdapter to get Infos of Directorys and files and it holds
    /// the state what to ask for.
    /// </summary>
    internal class DirServiceStateInformation
    {
        private IDirectoryFunctionService _dirService;
        /// <summary>
        /// Stays null until a listing result is assigned; readers must handle null.
        /// </summary>
        private IDirInfo[] _infos;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="dirService">dir service to get information from</param>
        public DirServiceStateInformation(IDirectoryFunctionService dirService)
        {
            // The service is fixed for the life of this object; only Infos changes.
            _dirService = dirService;
        }

        /// <summary>
        /// Gets Dir Service
        /// </summary>
        public IDirectoryFunctionService DirService
        {
            get
            {
                return _dirService;
            }
        }

        /// <summary>
        /// Gets or sets Dir Infos
        /// </summary>
        public IDirInfo[] Infos
        {
            get
            {
                return _infos;
            }
            set
            {
                _infos = value;
            }
        }
    }
}
