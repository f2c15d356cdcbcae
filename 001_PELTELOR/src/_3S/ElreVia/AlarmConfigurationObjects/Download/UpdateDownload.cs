/*
 * Sends a local alarm storage file to the device under the configured subdirectory, then deletes
 * the local copy. Perform opens the file and starts an asynchronous download. It polls progress
 * every 10 ms while pumping UI messages and reports byte increases to an optional callback. Errors
 * are shown as messages rather than thrown. GetFileStream instead opens the local file and gives
 * it to the caller.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download {
    
    /// <summary>
    /// Encapsulates update download
    /// </summary>
    [DebuggerDisplay("UpdateDownload: {_stLocalFilePath} -> {_stAlarmStorageFileName}")]
    internal class UpdateDownload : IAlarmStorageDownload {

        /// <summary>
        /// Protected so that InitialDownload can set both paths after it builds its own file.
        /// </summary>
        protected string _stLocalFilePath;
        protected string _stAlarmStorageFileName;// target
        /// <summary>
        /// An empty value means the file goes to the device's top level.
        /// </summary>
        private string _stSubdirectory;


        /// <summary>
        /// Create UpdateDownload object
        /// </summary>
        /// <param name="stLocalFilePath"></param>
        /// <param name="stAlarmStorageFileName"></param>
        /// <param name="stSubdirectory"></param>
        internal UpdateDownload(string stLocalFilePath, string stAlarmStorageFileName, string stSubdirectory) {
            _stLocalFilePath = stLocalFilePath;
            _stAlarmStorageFileName = stAlarmStorageFileName;
            _stSubdirectory = stSubdirectory;
        }


        #region IAlarmStorageDownload Members

        /// <summary>
        /// Downloads the local file to the device and deletes it afterwards.
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="cb"></param>
        public virtual void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb) {
            DownloadProgress prog;

            AuthFileStream fileStream = null;
            IFileDownload2 stream = null;
            IAsyncResult ar = null;
            try {
                // The local file path must be set before Perform runs. InitialDownload passes null
                // here and sets the path later.
                fileStream = AuthFile.Open(_stLocalFilePath, FileMode.Open);

                long lBytes = 0, lBytesToDownload = -1, lBytesTmp = 0;

                string stCombinedFilename = string.Empty;
                // Example: "Alarms/App1" with "AlarmStorage1.sqlite" gives
                // "Alarms/App1/AlarmStorage1.sqlite".
                if (!string.IsNullOrEmpty(_stSubdirectory)) {
                    stCombinedFilename = string.Format("{0}/", _stSubdirectory);// used target name: '<_stSubdirectory>/<AlarmStorageBasicFilename>'
                }

                stCombinedFilename = string.Format("{0}{1}", stCombinedFilename, _stAlarmStorageFileName);
                
                stream = onlineDevice.CreateFileDownload(fileStream, stCombinedFilename) as IFileDownload2;

                // Checked transfer is turned off only on streams that support it.
                if (stream is ICheckedFileTransfer) {
                    ((ICheckedFileTransfer)stream).DisableCheckedFileTransfer();
                }
                
                ar = stream.BeginDownload(true, null, null);
                while (!ar.AsyncWaitHandle.WaitOne(10, false)) {
                    stream.GetProgress(ar, out prog, out lBytes, out lBytesToDownload);
                    switch (prog) {
                        case DownloadProgress.FileInfoRequest:
                            if (cb != null) {
                                cb.TaskProgress(Strings.ReadingFileInfo, 0);
                            }
                            break;
                        case DownloadProgress.FileHandleRequest:
                            if (cb != null) {
                                cb.TaskProgress(string.Format(Strings.DownloadAlarmStorageInitialize, _stAlarmStorageFileName), 0);
                            }
                            break;
                        case DownloadProgress.DataTransfer:
                            if (cb != null) {
                                // Reports the bytes sent since the previous poll, not the running
                                // total.
                                cb.TaskProgress(string.Format(Strings.DownloadAlarmStorageDownload, _stAlarmStorageFileName), (int)(lBytes - lBytesTmp));
                            }
                            lBytesTmp = lBytes;
                            break;
                        case DownloadProgress.TransferComplete:
                            if (cb != null) {
                                cb.TaskProgress(string.Format(Strings.DownloadAlarmStorageFinish, _stAlarmStorageFileName), 0);
                            }
                            break;
                    }
                    Application.DoEvents();
                }
            } catch (Exception ex) {
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
            } finally {
                if (fileStream != null) {
                    fileStream.Close();
                }
            }
            // EndDownload is skipped when the download never started.
            if (stream != null && ar != null) {
                stream.EndDownload(ar);
            }
            // Runs after errors too, because they are caught above, so the local copy is removed
            // in every case that reaches here.
            AuthFile.Delete(_stLocalFilePath);
        }


        public string AlarmStorageFileName {
            get {
                return _stAlarmStorageFileName;
            }
        }


        /// <summary>
        /// The caller owns the returned stream and must close it. Unlike Perform, this method
        /// leaves the local file in place.
        /// </summary>
        public virtual FileStream GetFileStream() {
            AuthFileStream as_stream = new AuthFileStream(_stLocalFilePath, FileMode.Open);
            return as_stream;
        }
        #endregion
    }
}
