/*
 * Offers trend storage files to the device's synchronized online file transfer. PrepareTransfer
 * stores the application and collects the downloads from the project's trend recording manager.
 * UpdateFileInformation wraps each collected download in a SyncTrendStorage, GetStream opens a
 * download's file from the tag it receives, and CleanUpTransfer drops the collection. The
 * collected downloads and the application Guid are shared between these calls, so
 * UpdateFileInformation yields files only after a PrepareTransfer that found downloads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
	[TypeGuid("{3368A077-C7E0-4B8B-9537-D494E333257B}")]
    internal sealed class SyncTrendStorageProvider : ISyncOnlineFileProvider2, ISyncOnlineFileProvider
    {
        #region ISyncOnlineFileProvider2 Members

        public string Name
        {
            get
            {
                return Strings.TrendStorageDownload_SyncProviderName;
            }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
			// Always false, so the provider never reports its files as current.
			return false;
        }

        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            Version rtsVersion = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);

            // Files are offered only when the device description reports a runtime version of at
            // least DownloadTransferHelper.RTS_VERSION_3580; otherwise, and also with an empty
            // application Guid or no downloads, the result is null.
            if (DownloadTransferHelper.RTS_VERSION_3580 <= rtsVersion)
            {
            	Guid guidEmpty = Guid.Empty;

				if( false == guidEmpty.Equals(_guidApplication) &&
					null != _downloads &&
					0 < _downloads.Count )
				{
					LList<ISyncOnlineFile> lstSyncOnlineFiles = new LList<ISyncOnlineFile>();
					foreach( ITrendStorageDownload download in _downloads )
					{
						lstSyncOnlineFiles.Add( new SyncTrendStorage( this, guidDeviceObject, _guidApplication, rtsVersion, download ) );
					}

					return lstSyncOnlineFiles;
				}
			}

			return null;
        }

        public bool PrepareTransfer(Guid guidDeviceObject,
            						Guid guidApplication,
            						SyncOnlineFileTiming timing)
        {
        	_guidApplication = guidApplication;

        	IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
            if( null != activeProject )
			{
				int iActiveProjectHandle = activeProject.Handle;
				List<IObject> lstTrendRecordingManagerObject = APEnvironment.ObjectMgrUtilities.GetAllObjects(
												iActiveProjectHandle,
												typeof( ITrendRecordingManagerObject ),
												guidApplication );

				// Downloads are collected only when exactly one trend recording manager exists for
				// the application; with none or several, _downloads keeps what it held before.
				if( 1 == lstTrendRecordingManagerObject.Count )
				{
					TrendRecordingManagerObject trendRecordingManager = lstTrendRecordingManagerObject[0] as TrendRecordingManagerObject;
					if( null != trendRecordingManager )
					{
						IDeviceObject5 deviceObject = null;
						IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead( iActiveProjectHandle,
																						  guidDeviceObject );
    					// deviceObject stays null when the object is missing or is not an
    					// IDeviceObject5, and it is passed on as null.
    					if( null != metaObject && metaObject.Object is IDeviceObject5 )
    					{
    						deviceObject = (IDeviceObject5)metaObject.Object;
    					}

						TrendStorageDownloader trendStorageDownloader =
							new TrendStorageDownloader( "$PlcLogic$/$trend$",
														DownloadTransferHelper.SupportsSynchronizedFileTransfer( guidDeviceObject ),
														deviceObject );

						_downloads = trendStorageDownloader.CollectDownloads( trendRecordingManager,
																			  iActiveProjectHandle,
																			  guidApplication );
					}
				}
			}

			return null != _downloads && 0 < _downloads.Count;
        }

		public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
		{
			if( null != _downloads )
			{
				_downloads.Clear();
			}
			_downloads = null;
		}

		public System.IO.FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, String stFileName, Object tag)
		{
			// Always null; file content is served through GetStream instead.
			return null;
		}

		public bool IsVisible
		{
			get { return false; }
		}

		public System.IO.Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
		{
			ITrendStorageDownload trendStorageDownload = tag as ITrendStorageDownload;
			// The tag is expected to carry the download; for an initial download, GetFileStream
			// rebuilds the local file before opening it.
			if( null == trendStorageDownload ) { return null; }

			return trendStorageDownload.GetFileStream();
			
		}
		#endregion

		#region ISyncOnlineFileProvider2 Members

		public bool PrepareTransfer( Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange )
		{
			// bIsOnlineChange is ignored, so both overloads behave the same.
			return PrepareTransfer( guidDeviceObject, guidApplication, timing );
		}

		#endregion

        #region fields
        
        private Guid _guidApplication;
		private ICollection<ITrendStorageDownload> _downloads;
        
        #endregion
    }
}
