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
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmGroup.SyncDownload
{
	/// <summary>
	/// The ISyncOnlineFile interface for TextListFile objects.
	/// </summary>
	internal sealed class SyncTextList : ISyncOnlineFile
	{
        private ISyncOnlineFileProvider     _provider       = null;
        private TextListFile                _textListFile   = null;

        // optional attributes (not used if guids remain empty)
        private Guid _gdDevice      = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;

        /// <summary>
        /// One instance per generated text list file; provider and both guids are stored exactly as
        /// the provider passes them.
        /// </summary>
        internal SyncTextList(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, TextListFile textListFile)
        {
            _provider           = provider;
            _gdDevice           = gdDevice;
            _gdApplication      = gdApplication;
            _textListFile       = textListFile;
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
                // The name built in PrepareTransfer, e.g. a text list "AlarmTexts" gives
                // "alarmtexts.txt".
                return _textListFile.FileName;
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
                return Strings.DownloadTextlistDescription_SyncFileDescription;
            }
        }

		/// <summary>
		/// The destination path on the controller; $visu$ to transfer into the visu directory.
		/// </summary>
        public string RtsFilePath
        {
            get
            {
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
                // GetStream casts this back to TextListFile; any other tag makes it return null.
                return _textListFile;
			}
		}
	}

	/// <summary>
	/// Provider for SyncTextList.
	/// </summary>
	[TypeGuid("{F1359761-060E-45D9-9A29-820F12D5E23A}")]
    internal sealed class SyncTextListProvider : ISyncOnlineFileProvider2
    {
        private Guid                        _guidApplication        = Guid.Empty;
        private ICollection<TextListFile>   _textLists              = null;

		/// <summary>
		/// The name of this provider; Used in Messages.
		/// </summary>
		public string Name
		{
			get
			{
                return Strings.TextListDownload_SyncProviderName;
			}
		}

        /// <summary>
        /// Never reports the text list files as up to date for any device.
        /// </summary>
        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }
        

        /// <summary>
        /// Returns null until PrepareTransfer has stored a non-empty application guid and built a
        /// list, and again after CleanUpTransfer. Otherwise it returns one sync file per text list,
        /// which may be none.
        /// </summary>
        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            Guid gdAppl = Guid.Empty;
            if (!gdAppl.Equals(_guidApplication) && _textLists != null)
            {
                LList<ISyncOnlineFile> syncList = new LList<ISyncOnlineFile>();
                foreach (TextListFile textListFile in _textLists)
                {
                    syncList.Add(new SyncTextList(this, guidDeviceObject, _guidApplication, textListFile));
                }                
                return syncList;
            }
            return null;
        }


        /// <summary>
        /// Dumps the text list of every alarm group under the application's alarm configuration
        /// into memory. Returns true only if a list of files exists, even an empty one.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // Stored before any lookup, so UpdateFileInformation can tag files with this
            // application.
            _guidApplication = guidApplication;

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;           // Current project in use.

            if (null != proj)
            {
                int projectHandle = proj.Handle;                                        // Handle of the current project.

                // obtain alarm configuration stub
                APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidApplication);        // Metaobject

                // Find alarm configurations objects
                List<IObject> ids = APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(IAlarmConfigurationObject), guidApplication); // Objects from the alarm configuration.
                // Only an application with exactly one alarm configuration gets text list files;
                // with none or several, no list is built here.
                if (1 == ids.Count)
                {
                    AlarmConfigurationObject alarmConfigurationObject = ids[0] as AlarmConfigurationObject;             // Alarm configuration object from the project.
                    if (null != alarmConfigurationObject)
                    {
                        // Keyed by text list name, so a list shared by several alarm groups is
                        // sent once. The first group to reach it wins.
                        Dictionary<string, ITextListObject> dic = new Dictionary<string, ITextListObject>();

                        // Find alarm group objects
                        List<IObject> alarmConfigurationsAlarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(IAlarmGroupObject), alarmConfigurationObject.MetaObject.ObjectGuid);
                        foreach (IObject obj in alarmConfigurationsAlarmGroups)
                        {
                            IAlarmGroupObject group = obj as IAlarmGroupObject;
                            if (null != group)
                            {
                                // A group whose text list cannot be resolved is skipped and does
                                // not stop the download.
                                try
                                {
                                    ITextListObject textlist = group.TextList;
                                    if (null != textlist && !dic.ContainsKey(textlist.MetaObject.Name))
                                    {
                                        dic.Add(textlist.MetaObject.Name, textlist);
                                    }
                                }
                                catch (TextListNotFoundException)
                                {
                                    // Ignored
                                }
                            }
                        }

                        _textLists = new List<TextListFile>();
                        foreach (ITextListObject textlist in dic.Values)
                        {
                            // The writer is not disposed because that would close this stream,
                            // which TextListFile keeps for GetStream.
                            Stream stream = new ChunkedMemoryStream();
                            StreamWriter writer = null;
                            // UTF-16 when the option is set, otherwise the system's default ANSI
                            // code page.
                            if (OptionsHelper.UseUnicodeStrings)
                            {
                                writer = new StreamWriter(stream, System.Text.Encoding.Unicode);
                            }
                            else
                            {
                                writer = new StreamWriter(stream, System.Text.Encoding.Default);
                            }
                            // Lists with the newer interface are dumped with ';' as separator;
                            // older ones use their own Dump format.
                            ITextListObject4 textList4Obj = textlist as ITextListObject4;
                            if (null == textList4Obj)
                            {
                                textlist.Dump(writer);                                              // Old textlist dump
                            }
                            else
                            {
                                textList4Obj.Dump(writer, ';');                                     // New textlist dump
                            }
                            // Flushes the writer's buffer into the stream before the stream is
                            // handed to TextListFile.
                            writer.Flush();
                            stream.Flush();
                            string stFile = String.Format("{0}.txt", textlist.MetaObject.Name.ToLowerInvariant());
                            _textLists.Add(new TextListFile(stream, stFile));
                        }
                    }
                }
            }

            // True even when no alarm group has a text list, as long as the list was created.
            return null != _textLists;
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            // Drops the in-memory files; after this UpdateFileInformation returns null.
            _textLists = null;
        }

        /// <summary>
        /// Content is only supplied through GetStream, never as a file stream.
        /// </summary>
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
            TextListFile textListFile = tag as TextListFile;
            if (null == textListFile)
            {
                return null;
            }
            return textListFile.FileContent;
        }

        /// <summary>
        /// An online change is prepared the same way as a full download.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }
    }
}
