using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
    /// <summary>
    /// Class implementing the ISyncOnlineFile Interface for trend logic
    /// </summary>
    internal sealed class SyncTrendStorage : ISyncOnlineFile2
    {
		private ISyncOnlineFileProvider _provider;
		/// <summary>
		/// The runtime version of the device. It decides between the legacy host path and a
		/// sync-file download.
		/// </summary>
		private Version _version;
		private ITrendStorageDownload _download;
		private bool _bAlreadyUpToDate;
		private Guid _gdDevice = Guid.Empty;
		private Guid _gdApplication = Guid.Empty;

		internal SyncTrendStorage(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, ITrendStorageDownload download)
		{
			_provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
			_version = version;
            _download = download;
		}

        #region Implementation of ISyncOnlineFile

        public ISyncOnlineFileProvider Provider
        {
			get { return _provider; }
		}

		public string Name
		{
			// Name and LegacyHostPath both come from the download's TrendStorageFileName.
			get { return _download.TrendStorageFileName; }
		}

		public string RtsFileName
		{
			get { return string.Empty; }
		}

		public string Description
		{
			get { return PELTELOR.ElreVia.TrendRecordingObjects.Strings.DownloadTrendStorage_SyncFileDescription; }
		}

		public string RtsFilePath
		{
			// The same runtime path that the description file reports.
			get { return "$trend$"; }
		}

		public string HostFilePath
		{
			get { return string.Empty; }
		}

		public Guid DeviceObject
		{
			get { return _gdDevice; }
		}

		public Guid Application
		{
            get { return _gdApplication; }
		}

		public bool IsDynamicStream
		{
			get { return true; }
		}

		public SyncOnlineFileTiming Timing
		{
			get { return SyncOnlineFileTiming.WithDownload; }
		}

		public object Tag
		{
			// The tag is the download object itself.
			get { return _download; }
		}

        #endregion

        #region Implementation of ISyncOnlineFile2

        /// <summary>
		/// True if the runtime is older than 3.5.8.0 and the legacy host path is to be used.
		/// </summary>
        public bool UseLegacyHostPath
        {
			get { return (_version < DownloadTransferHelper.RTS_VERSION_3580); }
        }
		
		/// <summary>
		/// The legacy file address; empty from RTS 3.5.8.0 on, since from then on only sync-file downloads are supported
		/// </summary>
        public string LegacyHostPath
        {
            get 
			{
				if (_version >= DownloadTransferHelper.RTS_VERSION_3580)
				{
					return string.Empty;
				}
				return this._download.TrendStorageFileName;
			}
        }
		
		/// <summary>
		/// This property is set by the file sync provider, when it already knows, that the file on the device 
		/// is up to date.
		/// </summary>
		public bool AlreadyUpToDate
        {
			get { return _bAlreadyUpToDate; }
			// Only stored here, and nothing in this class reads it.
			set { _bAlreadyUpToDate = value; }
        }

        #endregion
    }
}
