/*
 * Supplies the trend recording description XML as a sync file during download. PrepareTransfer
 * stores the application and builds the description from that application's single trend recording
 * manager. UpdateFileInformation then wraps it in one SyncTrendRecordingDescriptionFile. GetStream
 * turns that file's Tag into a UTF-8 memory stream, and CleanUpTransfer drops the description. The
 * state between these calls lives in two fields, so the provider serves one preparation at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
    /// <summary>
    /// Class responsible for creating the instances of sync trend recording files
    /// </summary>
    [TypeGuid("{F236AA14-8CA7-40C5-8D45-00FDDA126260}")]
    internal sealed class SyncTrendRecordingDescriptionFileProvider : ISyncOnlineFileProvider2
    {
        /// <summary>
        /// Set by PrepareTransfer and not reset by CleanUpTransfer.
        /// </summary>
        private Guid _guidApplication;
        /// <summary>
        /// Non-null only after a PrepareTransfer that found a non-empty description, until
        /// CleanUpTransfer.
        /// </summary>
        private TrendRecordingDescriptionFile _trendRecordingDescriptionFile;

        #region Implementation of ISyncOnlineFileProvider
        
        public string Name
        {
            get { return Strings.TrendRecordingDescriptionDownload_SyncProviderName; }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
            // Never reports the device as up to date.
            return false;
        }

        public System.Collections.Generic.IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            Guid guidNull = Guid.Empty;
            // Gives null unless PrepareTransfer stored a non-empty application guid and built a
            // description.
            if (!guidNull.Equals(this._guidApplication))
            {
                if (_trendRecordingDescriptionFile != null)
                {
                    LList<ISyncOnlineFile> files = new LList<ISyncOnlineFile>();
                    // The device guid passed in here is used, not the one given to
                    // PrepareTransfer.
                    ISyncOnlineFile syncFile = new SyncTrendRecordingDescriptionFile(this, guidDeviceObject, _guidApplication, _trendRecordingDescriptionFile);
                    files.Add(syncFile);
                    return files;
                }
            }
            return null;
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // Store some necessary information (application)
            _guidApplication = guidApplication;

            // Retrieve the trend recording description
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                int iProjectHandle = project.Handle;
                IMetaObjectStub appMos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guidApplication);
                // Exactly one manager under the application is required; none or several leaves
                // the description field untouched.
                List<IObject> managers = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(ITrendRecordingManagerObject), guidApplication);
                if (1 == managers.Count)
                {
                    TrendRecordingManagerObject trendRecordingManager = managers[0] as TrendRecordingManagerObject;
                    if (trendRecordingManager != null)
                    {
                        string xmlpacket = trendRecordingManager.GetTrendRecordingDescription();
                        // For an application named "App" this gives "App.TrendRecording.xml".
                        string descriptionFileName = string.Format("{0}.TrendRecording.xml", appMos.Name);
                        // A null or empty description creates no file.
                        if (!string.IsNullOrEmpty(xmlpacket))
                        {
                            _trendRecordingDescriptionFile = new TrendRecordingDescriptionFile(xmlpacket, descriptionFileName);
                        }
                    }
                }
            }

            // True whenever a description is held; the field is not cleared on entry, so one kept
            // from an earlier preparation also counts.
            return (_trendRecordingDescriptionFile != null);
        }

        /// <summary>
        /// On cleanup, resources that are instantiated beforehand are now destroyed.
        /// </summary>
        /// <param name="guidDeviceObject"></param>
        /// <param name="guidApplication"></param>
        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            // Only the description is dropped; the application guid stays set.
            _trendRecordingDescriptionFile = null;
        }

        /// <summary>
        /// returns <c>null</c> since this ISyncOnlineFile always represents a dynamic stream rather than a 
        /// static file
        /// </summary>
        /// <param name="guidDeviceObject"></param>
        /// <param name="guidApplication"></param>
        /// <param name="stFileName"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public System.IO.FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // The content is served as a stream through GetStream instead.
            return null;
        }
        
        #endregion

        #region Implementation of ISyncOnlineFileProvider2

        /// <summary>
        /// This provider is not visible in the UI
        /// </summary>
        public bool IsVisible
        {
            get { return false; }
        }

        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // The tag comes from SyncTrendRecordingDescriptionFile.Tag; any other tag gives null.
            TrendRecordingDescriptionFile file = tag as TrendRecordingDescriptionFile;
            if (file == null)
            {
                return null;
            }

            // Retrieve xml content
            string stXmlContent = file.XmlContent;
            
            // The xml content is written to the stream as UTF8 bytes
            return new MemoryStream(Encoding.UTF8.GetBytes(stXmlContent));
        }
        
        /// <summary>
        /// Default implementation of PrepareTransfer
        /// </summary>
        /// <param name="guidDeviceObject"></param>
        /// <param name="guidApplication"></param>
        /// <param name="timing"></param>
        /// <param name="bIsOnlineChange"></param>
        /// <returns></returns>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            // bIsOnlineChange is ignored, so an online change is prepared the same way as a
            // download.
            return this.PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        #endregion
    }
}
