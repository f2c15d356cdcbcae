using System;
using PELTELOR.ElreVia.Utilities;
using System.Resources;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.SyncDownload
{
    /// <summary>
	/// The ISyncOnlineFile interface for Image objects.
	/// </summary>
	internal sealed class SyncImage : ISyncOnlineFile
	{
        private ISyncOnlineFileProvider     _provider       = null;
        private ImageFile                   _imageFile      = null;

        // optional attributes (not used if guids remain empty)
        private Guid _gdDevice      = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;

        /// <summary>
        /// One instance per image file; provider and both guids are stored as passed.
        /// </summary>
        internal SyncImage(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, ImageFile imageFile)
        {
            _provider       = provider;
            _gdDevice       = gdDevice;
            _gdApplication  = gdApplication;
            _imageFile      = imageFile;
        }

		/// <summary>
		/// A reference to the ISyncOnlineFileProvider that provides this sync file object.
		/// </summary>
        public ISyncOnlineFileProvider Provider
        {
            get
            {
                return _provider;
            }
        }
		
		/// <summary>
		/// The name of the sync file which is also used to refer to this file from signal configuration, symbols 
		/// etc.
		/// </summary>
        public string Name
        {
            get
            {
                // The image's file name is the sync file's name.
                return _imageFile.FileName;
            }
        }
        
		/// <summary>
		/// The filename of the file on the controller. If empty, the controller chooses the name.
		/// </summary>
        public string RtsFileName
        {
            get
            {
                return string.Empty;
            }
        }
		
		/// <summary>
		/// The user notification text.
		/// </summary>
        public string Description
        {
            get
            {
                return Strings.DownloadImage_SyncFileDescription;
            }
        }

		/// <summary>
		/// The destination path on the controller; $visu$ to transfer into the visu directory.
		/// </summary>
        public string RtsFilePath
        {
            get
            {
                // Images go to the same visu directory as the alarm text lists.
                return "$visu$";
            }
        }

		/// <summary>
		/// The path to the file on the host (empty if file is only available in memory).
		/// </summary>
        public string HostFilePath
        {
            get
            {
                return string.Empty;
            }
        }

		/// <summary>
		/// The optional device object reference.
		/// </summary>
        public Guid DeviceObject
        {
            get
            { 
                return _gdDevice; 
            }
        }

		/// <summary>
		/// The optional application reference.
		/// </summary>
        public Guid Application
        {
            get
            {
                return _gdApplication;
            }
        }
		
        /// <summary>
        /// The content exists only in memory (HostFilePath is empty) and is supplied by the
        /// provider's stream.
        /// </summary>
        public bool IsDynamicStream
        {
            get
            {
                return true;
            }
        }
		
		/// <summary>
		/// Define when the file is downloaded: see enum description.
		/// </summary>
        public SyncOnlineFileTiming Timing
        {
            get
            {
                return SyncOnlineFileTiming.AfterDownload;
            }
        }

		/// <summary>
		/// An arbitrary string or object if needed.
		/// </summary>
		public object Tag
		{
			get
			{
                // Carries the ImageFile so the provider can find the content for this sync file.
                return _imageFile;
			}
		}
	}
}
