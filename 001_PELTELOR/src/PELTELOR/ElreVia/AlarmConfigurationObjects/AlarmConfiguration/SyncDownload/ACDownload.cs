using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmConfiguration.SyncDownload
{
	/// <summary>
	/// An objects that describes a guidfile on the host.
	/// </summary>
	internal sealed class AlarmConfigurationDescriptionFile
	{
        /// <summary>
        /// Holds the alarm configuration description as XML text plus its file name; nothing is
        /// written to disk.
        /// </summary>
        internal AlarmConfigurationDescriptionFile(string stXmlContent, string stFilename)
        {
            _stXmlContent   = stXmlContent;
            _stFileName     = stFilename;
        }

		#region Properties
        internal string XmlContent
        {
            get
            {
                return _stXmlContent;
            }
        }

        internal string FileName
        {
            get
            {
                return _stFileName;
            }
        }
        #endregion

		#region Attributes
        private string      _stXmlContent   = null;
        private string      _stFileName     = null;
		#endregion
	}

	/// <summary>
	/// The ISyncOnlineFile interface for AlarmConfigurationDescriptionFile objects.
	/// </summary>
	internal sealed class SyncAlarmConfigurationDescriptionFile : ISyncOnlineFile
	{
        private ISyncOnlineFileProvider             _provider                                       = null;
        private AlarmConfigurationDescriptionFile   _alarmConfigurationDescriptionFile              = null;

        // optional attributes (not used if guids remain empty)
        private Guid _gdDevice      = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;

        /// <summary>
        /// One instance per transfer; the provider creates at most one.
        /// </summary>
        internal SyncAlarmConfigurationDescriptionFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, AlarmConfigurationDescriptionFile alarmConfigurationDescriptionFile)
        {
            _provider            = provider;
            _gdDevice            = gdDevice;
            _gdApplication       = gdApplication;
            _alarmConfigurationDescriptionFile = alarmConfigurationDescriptionFile;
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
                return _alarmConfigurationDescriptionFile.FileName;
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
                return Strings.DownloadAlarmConfigurationDescription_SyncFileDescription;
            }
        }

		/// <summary>
		/// The destination path on the controller; $alarms$ to transfer into the alarms directory.
		/// </summary>
        public string RtsFilePath
        {
            get
            {
                // The description goes to the alarms directory, while text lists and images go to
                // $visu$.
                return "$alarms$";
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
        /// The content exists only in memory (HostFilePath is empty) and is read through the
        /// provider's GetStream.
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
				// GetStream casts this back to AlarmConfigurationDescriptionFile; any other tag
				// gives null.
				return _alarmConfigurationDescriptionFile;
			}
		}
	}

	/// <summary>
	/// Provider for SyncAlarmConfigurationDescriptionFile.
	/// </summary>
	[TypeGuid("{97CD240C-9B31-4EF0-AE43-71714DCD08CB}")]
    internal sealed class SyncAlarmConfigurationDescriptionFileProvider : ISyncOnlineFileProvider2
    {
        private Guid                                _guidApplication                            = Guid.Empty;
        private AlarmConfigurationDescriptionFile   _alarmConfigurationDescriptionFile          = null;

		#region Properties
		/// <summary>
		/// The name of this provider; Used in Messages.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.AlarmConfigurationDescriptionDownload_SyncProviderName;
			}
		}
		#endregion

        /// <summary>
        /// Never reports the description as up to date for any device.
        /// </summary>
        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        /// <summary>
        /// This function is only called after a successful PrepareTransfer.
        /// </summary>
        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            Guid gdAppl = Guid.Empty;
            // Null unless PrepareTransfer stored a non-empty application guid and produced
            // non-empty XML.
            if (!gdAppl.Equals(_guidApplication) && _alarmConfigurationDescriptionFile != null)
            {
                return new LList<ISyncOnlineFile>() {
                    new SyncAlarmConfigurationDescriptionFile(this, guidDeviceObject, _guidApplication, _alarmConfigurationDescriptionFile) };
            }
            return null;
        }

        /// <summary>
        /// Builds the description of the application's only alarm configuration. Returns true only
        /// when a description file exists.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            _guidApplication = guidApplication;

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;           // Current project in use.

			if(null != proj)
			{
                int iProjectHandle = proj.Handle;
                // The application's stub provides the file name, e.g. application "App" gives
                // "App.AlarmConfiguration.xml".
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guidApplication);
                List<IObject> ids = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmConfigurationObject), guidApplication);
                // Only exactly one alarm configuration per application produces a description.
                if (1 == ids.Count)
                {
                    AlarmConfigurationObject alarmConfigurationObject = ids[0] as AlarmConfigurationObject;
                    if (null != alarmConfigurationObject)
                    {
                        string stXml = alarmConfigurationObject.GetAlarmConfigurationDescription();
                        string stFileName = String.Format("{0}.AlarmConfiguration.xml", metaObjectStub.Name);
                        // Note: Special verion of CreateFile() here possible, because this object is only used in Alarm Configuration
                        //       and does not have to be displayed in project structure, but is needed "hidden" by Message Client software
                        if (!string.IsNullOrEmpty(stXml))
                        {
                            _alarmConfigurationDescriptionFile = new AlarmConfigurationDescriptionFile(stXml, stFileName);
                        }
                    }
                }
			}

			return (null != _alarmConfigurationDescriptionFile);
        }

		/// <summary>
		/// Called after online command has finished. Used to clean up resources allocated while the operation.
		/// </summary>
		public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
		{
            // Releases the XML; UpdateFileInformation returns null afterwards.
            _alarmConfigurationDescriptionFile = null;
        }

        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            return null;
        }

        public bool IsVisible
        {
            get { return false; }
        }

        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            AlarmConfigurationDescriptionFile xmlFile = tag as AlarmConfigurationDescriptionFile;
            if (null == xmlFile)
            {
                return null;
            }
            else
            {
                string stContent = xmlFile.XmlContent;
                // Every call gets a fresh stream positioned at 0, encoded as UTF-8. GetBytes
                // writes no byte order mark.
                return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stContent));
            }
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            // An online change is prepared the same way as a full download.
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }        
    }
}
