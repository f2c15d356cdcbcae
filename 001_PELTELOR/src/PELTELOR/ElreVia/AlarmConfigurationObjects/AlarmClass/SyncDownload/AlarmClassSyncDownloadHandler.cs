using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.SyncDownload {

    /// <summary>
    /// Provides the images referenced by the alarm classes for the online download
    /// </summary>
    [TypeGuid("{518E2A7D-7456-4027-9585-DE9E2228AF44}")]
    internal sealed class SyncImageProvider : ISyncOnlineFileProvider2
    {
        /// <summary>
        /// Prefix put in place of a file ID's folder part when the stored ID cannot be resolved in
        /// this project.
        /// </summary>
        private static readonly Guid ImageSystemFolderGuid = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}");
        #region ISyncOnlineFileProvider / ISyncOnlineFileProvider2 Members

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// </summary>
        public string Name
        {
            get { return Strings.ImageDownload_SyncProviderName; }
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// </summary>
        public bool IsUpToDate(Guid guidDeviceObject)
        {
            // Never reports up to date, so the images are offered again on every download.
            return false;
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// </summary>
        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            // Null until PrepareTransfer has run with a non-empty application, and null again
            // after CleanUpTransfer.
            if ((Guid.Empty.Equals(_guidApplication) == false) && (_images != null))
            {
                LList<ISyncOnlineFile> lst = new LList<ISyncOnlineFile>();
                    foreach (ImageFile file in _images)
                    {
                        // Each file is wrapped with this provider, the device and the application
                        // it belongs to.
                        ISyncOnlineFile syncImageFile = new SyncImage(this, guidDeviceObject, _guidApplication, file);
                        lst.Add(syncImageFile);
                    }
                    return lst;
            }
            // Null, not an empty list, when no transfer has been prepared.
            return null;
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// Collects the image files referenced by the display options of the alarm configuration
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // collect the path of the imagepoolitems needed for the online download
            _guidApplication = guidApplication;

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject != null)
            {
                int ProjectHandle = primaryProject.Handle;
                APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guidApplication);

                // Images are collected only when exactly one alarm configuration exists below the
                // application; none or several leave the list as it was.
                List<IObject> alarmConfigurationObjectCandidates = APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(IAlarmConfigurationObject), guidApplication);
                if (1 == alarmConfigurationObjectCandidates.Count)
                {
                    AlarmConfigurationObject aco = alarmConfigurationObjectCandidates[0] as AlarmConfigurationObject;
                    if(aco != null)
                    {
                        ICollection<IReferencedImagePool> referencedImagePools = aco.GetImagePoolsReferencedByDisplayOptions();
                        // The list is rebuilt on each call, so images from an earlier preparation
                        // are dropped.
                        _images = new List<ImageFile>();
                        foreach (IReferencedImagePool referencedImagePool in referencedImagePools)
                        {
                            IImagePoolObject imagePool = referencedImagePool.ImagePool;
                            foreach (ImagePoolItemDescription itemDescription in (referencedImagePool).ImagePoolItems)
                            {
                                IImagePoolItem item = itemDescription.Item;

                                // May rewrite item.FileID as a side effect when the first lookup
                                // fails.
                                IFileReference fr = GetFileReferenceByItem(item, imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid);
                                // Items whose file cannot be resolved are skipped silently here; a
                                // missing file is only reported later, in GetStream.
                                if ( (null != fr) && 
                                    (null != item) &&
                                    (null != item.FileID))
                                {
                                    _images.Add(new ImageFile(fr, item, itemDescription.ReferencingAlarmClass));
                                }

                            }
                        }
                    }
                }
            }

            if (_images != null)
            {
                // True only when at least one image was found to transfer.
                return (0 < _images.Count);
            }
            return false;
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// </summary>
        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
          // Dropping the list makes UpdateFileInformation return null until the next preparation.
          _images = null;
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// </summary>
        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // Always null; the content is delivered through GetStream instead.
            return null;
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider"/>
        /// </summary>
        public bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider2"/>
        /// </summary>
        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            Stream stream = null;
            // The tag is expected to be the ImageFile that SyncImage was built from; any other tag
            // gives a null stream.
            ImageFile image = tag as ImageFile;
            if (image != null)
            {
                try
                {
                    stream = image.FileContent;
                }
                catch (FileReferenceNotFoundException)
                {
                    // With no referencing alarm class, the message is logged with handle 0 and an
                    // empty GUID.
                    int projectHandle = 0;
                    Guid alarmClassGuid = Guid.Empty;

                    IAlarmClassObject aco = image.ReferencingAlarmClass;
                    if (aco != null)
                    {
                        projectHandle = aco.MetaObject.ProjectHandle;
                        alarmClassGuid = aco.MetaObject.ObjectGuid;
                    }

                    AlarmManagementMessage amm = new AlarmManagementMessage(
                        string.Format(CultureInfo.InvariantCulture, Strings.ReferencedImageNotFound_Error, image.ImageID),
                            projectHandle, alarmClassGuid, 0, Severity.Error);
                    APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, amm);
                }
            }
            return stream;
        }

        /// <summary>
        /// <see cref="ISyncOnlineFileProvider2"/>
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        #endregion ISyncOnlineFileProvider / ISyncOnlineFileProvider2 Members

        private static IFileReference GetFileReferenceById(string stFileId, int nProjectHandle, Guid objectGuid)
        {
            IFileReference fr = null;

            if ((null != stFileId) && (stFileId.Length > 0))
            {
                try
                {
                    fr = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(
                        stFileId, nProjectHandle, objectGuid, false, Guid.Empty, null);
                }
                catch (Exception)
                {
                    fr = null;
                }
            }
            return fr;
        }

        /// <summary>
        /// Gets the file reference by item.
        /// If the file ID was stored from another project with different folder structure
        /// referenced in the image pool item the file might not be in our project folder
        /// so we have to cut the path and try again with our project path
        /// we will search the file only with the ID and not with the individual path 
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns></returns>
        private static IFileReference GetFileReferenceByItem(IImagePoolItem item, int nProjectHandle, Guid objectGuid)
        {
            IFileReference fr = null;

            if ((null != item) &&
                (null != item.FileID) &&
                (item.FileID.Length > 0))
            {
                fr = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
                if (fr == null)              
                {
                    // Assumes the ID has the form folder|name; an ID without '|' makes
                    // nameAndPath[1] throw.
                    string[] nameAndPath = item.FileID.Split('|');
                    // Overwrites the item's stored ID, so a retry that succeeds keeps the
                    // project-relative form, e.g. "<guid>|sub\pic.png" keeps "sub\pic.png" after
                    // the new prefix.
                    item.FileID = ImageSystemFolderGuid.ToString() + "|" + nameAndPath[1];
                    fr = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);  
                }                
            }
            return fr;
        }

        private Guid _guidApplication = Guid.Empty;   // guid of the application, where the configuration resides
        private ICollection<ImageFile> _images;
        
    }

    internal sealed class ImageFile
    {
        private IFileReference _fr;
        private string _stFileName;
        private IAlarmClassObject _referencingAlarmClass;
		private string _stImageID;

        internal ImageFile(IFileReference fr, IImagePoolItem item, IAlarmClassObject referencingAlarmClass)
		{
			_fr = fr;
            _referencingAlarmClass = referencingAlarmClass;

            // File ID will be stored by image pool editor in one of the two forms:
            // <guid of project dir system folder>|<file name>
            // <guid of project dir system folder>|<sub directory name><file name>
            // to determine the file name we have to split the string at backslashes if demanded
			string stFileId = item.FileID;
			_stImageID = item.ID;
            // For example "<guid>|icons\alarm.png" gives the FileName "alarm.png".
            string[] splitFileId = stFileId.Split('|');
            // Any other count of '|' parts keeps the whole ID as the file name.
            if ((null != splitFileId) && (2 == splitFileId.Length))
            {
                splitFileId = splitFileId[1].Split('\\');
                _stFileName = splitFileId[splitFileId.Length - 1];
            }
            else
            {
                // this case should never occur, i.e. a separator had to be in the string
                // but for safety we copy the whole file id
                _stFileName = stFileId;
            }
		}

        internal Stream FileContent
        {
            get
            {
                Stream stream = null;
                if (_fr != null)
                {
                    // The physical data is read on each access; a new MemoryStream is returned
                    // every time.
                    byte[] buffer = _fr.GetPhysicalData();
                    if (buffer != null)
                    {
                        stream = new MemoryStream(buffer);
                    }
                }
                return stream;
            }
        }

        internal string FileName
        {
            get
            {
                return _stFileName;
            }
        }

        internal IAlarmClassObject ReferencingAlarmClass
        {
            get
            {
                return _referencingAlarmClass;
            }
        }

        internal string ImageID
        {
            get
            {
                return _stImageID;
            }
        }
    }
}
