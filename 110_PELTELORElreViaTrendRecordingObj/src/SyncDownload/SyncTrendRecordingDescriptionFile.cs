/*
 * Describes one trend recording description as a sync file that is transferred with a download. It
 * hands back the provider that created it, the device and application guids, and the description
 * itself as Tag, from which the provider's GetStream builds the content. It is a dynamic stream
 * with no RTS file name or host path, placed under the "$trend$" path.
 */
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
    /// <summary>
    /// Class implementing the ISyncOnlineFile Interface for trend logic
    /// </summary>
    internal sealed class SyncTrendRecordingDescriptionFile : ISyncOnlineFile
    {
        /// <summary>
        /// All fields are set once in the constructor and never change.
        /// </summary>
        private ISyncOnlineFileProvider _provider;
        private TrendRecordingDescriptionFile _trendRecordingDescriptionFile;
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;

        internal SyncTrendRecordingDescriptionFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, TrendRecordingDescriptionFile trendRecordingDescriptionFile)
        {
            _provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _trendRecordingDescriptionFile = trendRecordingDescriptionFile;
        }

        #region Implementation of ISyncOnlineFile
        
        public ISyncOnlineFileProvider Provider
        {
            get { return _provider; }
        }

        public string Name 
        {
            // The provider builds this name as "<application name>.TrendRecording.xml".
            get { return _trendRecordingDescriptionFile.FileName; }
        }

        public string RtsFileName
        {
            get { return string.Empty; }
        }

        public string Description
        {
            get { return PELTELOR.ElreVia.TrendRecordingObjects.Strings.DownloadTrendConfigurationDescription_SyncFileDescription; }
        }

        /// <summary>
        /// Always returns "$trend$".
        /// </summary>
        public string RtsFilePath
        {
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
            // True because the content comes from the provider's GetStream; the provider's
            // GetFileStream returns null.
            get { return true; }
        }

        public SyncOnlineFileTiming Timing
        {
            get { return SyncOnlineFileTiming.WithDownload; }
        }

        public object Tag
        {
            // GetStream casts this Tag back to TrendRecordingDescriptionFile; any other tag would
            // give no stream.
            get { return _trendRecordingDescriptionFile; }
        }

        #endregion
    }
}
