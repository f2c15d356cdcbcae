/*
 * Decides how the alarm storage database on a connected device must be brought up to date, then
 * transfers it. DetermineDownload connects the device's directory service, lists the root
 * directory within ten seconds, and looks for the newest numbered database file and its metadata.
 * If none is found, an InitialDownload is prepared. If one is found but is behind in schema
 * version or latch-variable columns, it is uploaded to the temp directory, changed in place by a
 * sorted bundle of updaters, and an UpdateDownload is prepared to send it back.
 * DownloadAlarmStorageFile runs this decision, then performs the chosen transfer under a progress
 * callback.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download {
    /// <summary>
    /// Downloads alarm storage database (AlarmStorage.sqlite)
    /// 
    /// O Remarks.
    /// The DeviceDownloadManager is used to build the complete application and to download it.
    /// During the build of the application, the downloading of the alarm-storage takes place.
    /// This is done here and has nothing more to do with the build of the application, nor with the download
    /// of the application itself.
    /// </summary>
    internal sealed class AlarmStorageDownloader {

        /// <summary>
        /// Directory whose entries are listed on the device; only CheckAlarmStorageFileExist reads
        /// it.
        /// </summary>
        private string _stRootDirectory;
        /// <summary>
        /// Root plus the optional subdirectory, joined with "/". It is used for every file path on
        /// the device and for the subdirectory check.
        /// </summary>
        private string _stAlarmStorageDirectory;

        private string _stApplication;
        private IOnlineDevice3 _onlineDevice;



        /// <summary>
        /// Result of DetermineDownload; it stays null when nothing must be transferred or when
        /// deciding failed.
        /// </summary>
        private IAlarmStorageDownload _downloadToPerform;

        private DatabaseFileAlarmStorageObject _databaseFileAlarmStorageObject;


        /// <summary>
        /// Cache for CountLatchVariables; 0 means not yet computed.
        /// </summary>
        private int _iCountLatchVariables;
        /// <summary>
        /// Passed negated to CheckSubdirectoryAndCreateIfNeeded.
        /// </summary>
        private bool _bSupportsSynchronizedFileTransfer;
        /// <summary>
        /// A non-null value selects Version1_PageSize file names and makes InitialDownload set this
        /// page size.
        /// </summary>
        private int? _iPageSize;


        /// <summary>
        /// Create object
        /// </summary>
        /// <param name="stRootDirectory"></param>
        /// <param name="stOptionalSubdirectory"></param>
        /// <param name="stApplication"></param>
        /// <param name="databaseFileAlarmStorageObject"></param>
        /// <param name="onlineDevice"></param>
        /// <param name="bSupportsSynchronizedFileTransfer"><b>true</b> to wait for file system to signal all changed data is written safely (WDOG triggering); otherwise <b>false</b></param>
        /// <param name="iPageSize"></param>
        internal AlarmStorageDownloader(string stRootDirectory, string stOptionalSubdirectory, string stApplication, DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject, IOnlineDevice3 onlineDevice, bool bSupportsSynchronizedFileTransfer, int? iPageSize) {
            // Example: root "Alarms" with subdirectory "App1" gives "Alarms/App1". Root "" with
            // "App1" gives "App1", because no leading "/" is added. An empty subdirectory leaves
            // the root unchanged.
            _stRootDirectory = stRootDirectory;
            _stAlarmStorageDirectory = stRootDirectory;
            if (!string.IsNullOrEmpty(stOptionalSubdirectory)) {
                if (!string.IsNullOrEmpty(_stAlarmStorageDirectory)) {
                    _stAlarmStorageDirectory += "/";
                }
                _stAlarmStorageDirectory += stOptionalSubdirectory;
            }
            _stApplication = stApplication;
            _databaseFileAlarmStorageObject = databaseFileAlarmStorageObject;
            _onlineDevice = onlineDevice;
            _bSupportsSynchronizedFileTransfer = bSupportsSynchronizedFileTransfer;
            _iPageSize = iPageSize;
        }


        /// <summary>
        /// Leaves the device null and assumes synchronized transfer. Of the members that reach the
        /// device, only CreateInitialDownload can run without one.
        /// </summary>
        internal AlarmStorageDownloader(string stRootDirectory, string stOptionalSubdirectory, string stApplication, DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject, int? iPageSize)
            : this(stRootDirectory, stOptionalSubdirectory, stApplication, databaseFileAlarmStorageObject, null, true, iPageSize) {
        }


        internal InitialDownload CreateInitialDownload(string stAlarmStorageFileName) {
            // Builds the fresh-database download directly, with no device query. It still scans
            // the project's alarm groups for the latch count.
            return new InitialDownload(stAlarmStorageFileName, _stAlarmStorageDirectory, this.CountLatchVariables, _iPageSize);
        }

        /// <summary>
        /// Make sure to call this method only once for an application of an account because
        /// of the check of schema version within function DetermineDownload.
        /// 
        /// O create and initialize local temp directory +  file
        /// O upload alarm storage file
        /// O download alarm storage file
        /// </summary>
        internal void DownloadAlarmStorageFile() {
            // DetermineDownload may already have uploaded the device file and changed it locally.
            // This method only sends the chosen result back.
            DetermineDownload();
            if (_downloadToPerform != null) {
                IProgressCallback cb = null;
                try {
                    // The callback is finished in the finally block even if Perform throws.
                    // Perform reports its own errors as messages.
                    cb = APEnvironment.Engine.StartLengthyOperation();
                    _downloadToPerform.Perform(_onlineDevice, cb);
                } finally {
                    if (cb != null) {
                        cb.Finish();
                    }
                }
            }
        }


        internal IAlarmStorageDownload DetermineDownload() {
            _downloadToPerform = null;
            // This service is disconnected in exactly one place. Either GetDirectoryEntriesCB does
            // it in its finally block, or the catch below does it when the directory listing
            // throws first.
            IDirectoryFunctionService directoryFunctionService = _onlineDevice.CreateDirFunctionService();
            try {
                _onlineDevice.SharedConnect(directoryFunctionService);
                try {
                    CheckAlarmStorageFileExist(directoryFunctionService);
                } catch {
                    // Disconnects only on failure, then rethrows so the outer catch shows the
                    // message. On success the callback has already disconnected.
                    _onlineDevice.SharedDisconnect(directoryFunctionService);
                    throw;
                }
            } catch (Exception ex) {
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
            }
            // Errors never escape this method; they appear as messages, and a null result is
            // returned.
            return _downloadToPerform;
        }


        /// <summary>
        /// Determine number of necessary latch variables
        /// as specified per alarm group.
        /// </summary>
        private int CountLatchVariables {
            // The cached value is used only when it is non-zero. If no group contributes a count,
            // the scan repeats on every access.
            get {
                if (_iCountLatchVariables == 0) {
                    // Only alarm groups under the database object's parent in the same project are
                    // examined.
                    foreach (IObject objectAlarmGroup in APEnvironment.ObjectMgrUtilities.GetAllObjects(_databaseFileAlarmStorageObject.MetaObject.ProjectHandle, typeof(IAlarmGroupObject), _databaseFileAlarmStorageObject.MetaObject.ParentObjectGuid)) {
                        IAlarmGroupObject alarmGroup = objectAlarmGroup as IAlarmGroupObject;
                        if (alarmGroup != null) {
                            IAlarm[] alarms = alarmGroup.Alarms; // this is hopefully fast ...
                            // Only the first alarm of each group decides that group's count, and
                            // groups without alarms are skipped. Example: first alarms reporting 3
                            // and 5 give 5. A first alarm that is not IAlarm3 counts as 2.
                            if (alarms != null && 0< alarms.Length ) {
                                IAlarm3 alarm = alarms[0] as IAlarm3;
                                if (alarm == null)  // backward compatibilit: not known at design time
                                    _iCountLatchVariables= Math.Max(_iCountLatchVariables, 2);
                                else
                                	_iCountLatchVariables = Math.Max(_iCountLatchVariables, alarm.CountLatchVariables);
                            }
                        }
                    }
                }
                return _iCountLatchVariables;
            }
        }


        /// <summary>
        /// Example: "Alarms/App1" with "a.sqlite" gives "Alarms/App1/a.sqlite". A trailing "/" or
        /// "\" is not doubled, and an empty directory returns the name unchanged.
        /// </summary>
        private string CombineWithAlarmStorageDirectory(string stFilename) {
            if (!string.IsNullOrEmpty(_stAlarmStorageDirectory)) {
                if (_stAlarmStorageDirectory.EndsWith("/") || _stAlarmStorageDirectory.EndsWith(@"\")) {
                    stFilename = _stAlarmStorageDirectory + stFilename;
                } else {
                    stFilename = string.Format("{0}/{1}", _stAlarmStorageDirectory, stFilename);
                }
            }
            return stFilename;
        }


        /// <summary>
        /// Reads the small metadata file into memory and parses it as "&lt;version&gt;;&lt;latch
        /// count&gt;". Both outputs stay 0 if the file is empty.
        /// </summary>
        private void UploadAlarmStorageMetaDataFile(string stMetaDataFilename, out int iAlarmStorageVersion, out int iCountLatchVariablesTblAlarm) {
            iAlarmStorageVersion = 0;
            iCountLatchVariablesTblAlarm = 0;

            MemoryStream memoryStream = new MemoryStream();
            stMetaDataFilename = CombineWithAlarmStorageDirectory(stMetaDataFilename);
            IFileUpload fileUpload = _onlineDevice.CreateFileUpload(memoryStream, stMetaDataFilename);
            // The upload is polled every 100 ms while UI messages are pumped. EndUpload runs in
            // the finally block even if the loop is left by an exception.
            IAsyncResult ar = fileUpload.BeginUpload(true, null, null);
            try {
                while (!ar.IsCompleted) {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            } finally {
                if (fileUpload != null) {
                    fileUpload.EndUpload(ar);
                }
            }
            memoryStream.Seek(0, SeekOrigin.Begin);

            byte[] buffer = new byte[memoryStream.Length];
            memoryStream.Read(buffer, 0, (int)memoryStream.Length);
            // Digits before the first ';' build the version. Everything after it builds the latch
            // count, and later ';' bytes are skipped. Every other byte is taken as a decimal
            // digit. Example: "12;6" gives version 12 and count 6.
            bool bAlarmstorageVersionFound = true, bEndOfAlarmStorageVersionFound = true;
            for (int i = 0; i < buffer.Length; i++) {
                if (';' == buffer[i]) {
                    bAlarmstorageVersionFound = false;
                    bEndOfAlarmStorageVersionFound = true;
                } else if (bAlarmstorageVersionFound) {
                    iAlarmStorageVersion = (iAlarmStorageVersion * 10) + (buffer[i] - '0');
                } else if (bEndOfAlarmStorageVersionFound) {
                    iCountLatchVariablesTblAlarm = (iCountLatchVariablesTblAlarm * 10) + (buffer[i] - '0');
                }
            }
        }


        private string GetLocalFileName(string stFilenameOnPlc) {
            return string.Format("{0}\\{1}", System.IO.Path.GetTempPath(), stFilenameOnPlc);
        }


        /// <summary>
        /// Copies the device file into the temp directory, creating or truncating the local file.
        /// It returns that local path.
        /// </summary>
        private string UploadAlarmStorageFile(string stFilenameOnPlc, IProgressCallback cb) {
            UploadProgress prog;
            
            AuthFileStream localStream;
            IFileUpload2 stream;

            string stWholeFilename = GetLocalFileName(stFilenameOnPlc);

            localStream = new AuthFileStream(stWholeFilename, FileMode.Create);

            long lBytes = 0, lBytesToDownload = -1, lBytesTmp = 0;

            bool bFirstTime = true;

            stFilenameOnPlc = CombineWithAlarmStorageDirectory(stFilenameOnPlc);

            // The device path includes the alarm storage directory, but the local file keeps the
            // bare name.
            stream = _onlineDevice.CreateFileUpload(localStream, stFilenameOnPlc) as IFileUpload2;

            IFileUpload3 fileUpload3 = stream as IFileUpload3;
            if (fileUpload3 != null) {
                fileUpload3.SetHostPath(stWholeFilename);
            }

            IAsyncResult ar = stream.BeginUpload(true, null, null);
            try {
                cb.NextTask(stFilenameOnPlc, 1, string.Empty);

                // Waits on the handle in 10 ms steps and pumps UI messages between polls.
                while (!ar.AsyncWaitHandle.WaitOne(10, false)) {
                    stream.GetProgress(ar, out prog, out lBytes, out lBytesToDownload);// gui

                    switch (prog) {
                        case UploadProgress.FileInfoRequest:
                            cb.TaskProgress(Strings.ReadingFileInfo, 0);
                            break;
                        case UploadProgress.FileHandleRequest:
                            cb.TaskProgress(string.Format(Strings.UploadAlarmStorageInitialize, stFilenameOnPlc), 0);
                            break;
                        case UploadProgress.DataTransfer:
                            // The byte total is known only once data flows, so the sized progress
                            // task starts at the first DataTransfer poll.
                            if (bFirstTime) {
                                cb.NextTask(stFilenameOnPlc, (int)lBytesToDownload, " bytes");
                                bFirstTime = false;
                            }
                            // Progress is reported as the increase since the previous poll.
                            // Example: 4096 then 10240 bytes are reported as 4096 and 6144.
                            cb.TaskProgress(string.Format(Strings.UploadAlarmStorageUpload, stFilenameOnPlc), (int)(lBytes - lBytesTmp));
                            lBytesTmp = lBytes;
                            break;
                        case UploadProgress.TransferComplete:
                            cb.TaskProgress(string.Format(Strings.UploadAlarmStorageFinish, stFilenameOnPlc), 0);
                            break;
                    }

                    Application.DoEvents();
                }
            } catch (Exception ex) {
                ar = null;
                throw ex;
            } finally {
                // The local file is closed before EndUpload, whether the loop succeeded or threw.
                if (localStream != null) {
                    localStream.Close();
                }
            }
            
            stream.EndUpload(ar);
            return stWholeFilename;
        }


        /// <summary>
        /// Determines the best downloadable AlarmStorage###.sqlite file on the device.
        /// </summary>
        /// <param name="htAllFilesOnPlc"></param>
        /// <param name="eVersionOfIncompatibleChange"></param>
        /// <param name="stAlarmStorageFileName">file name actually present</param>
        /// <param name="stAlarmStorageMetaDataFileName">if null, initial download AlarmStorage.sqlite is necessary</param>
        /// <returns></returns>
        private bool ExistsAlarmStorageFileOnPlc(Dictionary<string, object> htAllFilesOnPlc, EAlarmStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange, out string stAlarmStorageFileName, out string stAlarmStorageMetaDataFileName) {
            // Looks for the database file name that belongs to one given version. The metadata
            // output stays null when no "<name>.metadata" entry exists.
            bool bExistsBestAlarmStorageFileOnPlc = false;
            stAlarmStorageFileName = null;
            stAlarmStorageMetaDataFileName = null;

            string stTmpAlarmStorageFileName;

            object val;
            stTmpAlarmStorageFileName = _databaseFileAlarmStorageObject.GetAlarmStorageFileName(_stApplication, eVersionOfIncompatibleChange);
            
            // Only presence in the listing is checked; the stored values are always null.
            if (htAllFilesOnPlc.TryGetValue(stTmpAlarmStorageFileName, out val)) {
                bExistsBestAlarmStorageFileOnPlc = true;
                stAlarmStorageFileName = stTmpAlarmStorageFileName;

                // try to find meta data file (AlarmStorage###.sqlite.metadata) for AlarmStorage###.sqlite
                stTmpAlarmStorageFileName = stAlarmStorageFileName + ".metadata";
                if (htAllFilesOnPlc.TryGetValue(stTmpAlarmStorageFileName, out val)) {
                    stAlarmStorageMetaDataFileName = stTmpAlarmStorageFileName;
                }
            }
            return bExistsBestAlarmStorageFileOnPlc;
        }

        /// <summary>
        /// Tries versions from the newest down to Version0_Initial and stops at the first file
        /// found. Example: with a page size, the Version1_PageSize name is tried first and the
        /// Version0_Initial name second.
        /// </summary>
        private bool ExistsAlarmStorageFileOnPlc(EAlarmStorageVersionsIncompatibleChanges eNewestAlarmStorageFileVersion, Dictionary<string, object> htAllFilesOnPlc, out string stAlarmStorageFileName, out string stAlarmStorageMetaDataFileName) {
            bool bExistsBestAlarmStorageFileOnPlc = false;
            stAlarmStorageFileName = null;
            stAlarmStorageMetaDataFileName = null;

            for (EAlarmStorageVersionsIncompatibleChanges eVersionUsedToFind = eNewestAlarmStorageFileVersion; !bExistsBestAlarmStorageFileOnPlc && EAlarmStorageVersionsIncompatibleChanges.Version0_Initial <= eVersionUsedToFind; eVersionUsedToFind--) {
                bExistsBestAlarmStorageFileOnPlc = ExistsAlarmStorageFileOnPlc(htAllFilesOnPlc, eVersionUsedToFind, out stAlarmStorageFileName, out stAlarmStorageMetaDataFileName);
            }
            return bExistsBestAlarmStorageFileOnPlc;
        }


        /// <summary>
        /// A configured page size raises the expected file version to Version1_PageSize; otherwise
        /// the expected version is Version0_Initial.
        /// </summary>
        private EAlarmStorageVersionsIncompatibleChanges NewestAlarmStorageFileVersion {
            get {
                EAlarmStorageVersionsIncompatibleChanges eCurrentAlarmStorageFileVersionNeeded = EAlarmStorageVersionsIncompatibleChanges.Version0_Initial;
                if (null != _iPageSize) {
                    eCurrentAlarmStorageFileVersionNeeded = EAlarmStorageVersionsIncompatibleChanges.Version1_PageSize;
                }
                return eCurrentAlarmStorageFileVersionNeeded;
            }
        }


        private void GetDirectoryEntriesCB(IAsyncResult asyncResult) {
            // The service arrives as the async state that CheckAlarmStorageFileExist passed in.
            IDirectoryFunctionService directoryFunctionService = asyncResult.AsyncState as IDirectoryFunctionService;

            IProgressCallback cb = null;
            try {
                IDirInfo[] infos = directoryFunctionService.EndGetDirectoryInfo(asyncResult);

                // This call may replace the listing. When it returns false, nothing is decided and
                // the result stays null.
                if (_databaseFileAlarmStorageObject.CheckSubdirectoryAndCreateIfNeeded(directoryFunctionService, ref infos, !_bSupportsSynchronizedFileTransfer, _stAlarmStorageDirectory)) {

                    // Holds only names ending in ".sqlite" or ".sqlite.metadata", used as a set of
                    // file names.
                    Dictionary<string, object> htAllFilesOnPlc = new Dictionary<string, object>();
                    if (infos != null) {
                        for (int i = 0; i < infos.Length; i++) {
                            try {
                                if (infos[i].Name != null) {
                                    if (infos[i].Name.EndsWith(".sqlite") || infos[i].Name.EndsWith(".sqlite.metadata")) {
                                        // A duplicate name throws ArgumentException here; the
                                        // catch below skips it, so each name is kept once.
                                        htAllFilesOnPlc.Add(infos[i].Name, null);
                                    }
                                }
                            } catch (ArgumentException) {// Name is not set
                            }
                        }
                    }

                    // Progress is shown only after the subdirectory check succeeds. The finally
                    // block finishes it.
                    cb = APEnvironment.Engine.StartLengthyOperation();


                    bool bDownloadAlarmStorageFilefromApplication = false;
                    bool bUpdateOk = false;
                    string stLocalFilename = null;

                    int iCountLatchVariables = CountLatchVariables;
                    EAlarmStorageVersionsIncompatibleChanges eNewestAlarmStorageFileVersion = NewestAlarmStorageFileVersion;

                    // exists 'best' AlarmStorage###.sqlite(.metadata)?
                    string stNumberedAlarmStorageFilename = null;
                    string stAlarmStorageMetaData = null;
                    if (ExistsAlarmStorageFileOnPlc(eNewestAlarmStorageFileVersion, htAllFilesOnPlc, out stNumberedAlarmStorageFilename, out stAlarmStorageMetaData)) {
                        // upload meta data file
                        int iDeviceAlarmStorageVersion = 0, iCountLatchVariablesTblAlarm = 0;
                        EAlarmStorageVersions eAlarmStorageVersionsPresentOnDevice = EAlarmStorageVersions.Version2_TblRootPages;
                        // A missing metadata file is taken to mean the first schema version with
                        // two latch columns.
                        if (!string.IsNullOrEmpty(stAlarmStorageMetaData)) {
                            UploadAlarmStorageMetaDataFile(stAlarmStorageMetaData, out iDeviceAlarmStorageVersion, out iCountLatchVariablesTblAlarm);
                            // The parsed number is cast directly to the enum.
                            eAlarmStorageVersionsPresentOnDevice = (EAlarmStorageVersions)iDeviceAlarmStorageVersion;
                        } else {
                            eAlarmStorageVersionsPresentOnDevice = EAlarmStorageVersions.Version1_Initial;
                            iCountLatchVariablesTblAlarm = 2;
                        }

                        //upload formal old sqlite file from application
                        stLocalFilename = GetLocalFileName(stNumberedAlarmStorageFilename);
                        AlarmStorageUpdaterBundle alarmStorageUpdaterBundle = new AlarmStorageUpdaterBundle(stLocalFilename);
                        // Example: the device table has 2 latch columns and the project needs 4,
                        // so an enlarger from 2 to 4 is added. An equal or larger device count
                        // adds nothing.
                        if (iCountLatchVariablesTblAlarm < iCountLatchVariables) {
                            alarmStorageUpdaterBundle.AddTblAlarmEnlarger(iCountLatchVariablesTblAlarm, iCountLatchVariables);
                        }
                        if (eAlarmStorageVersionsPresentOnDevice < EAlarmStorageVersions.Version3_TblLatchVarStrings) {
                            alarmStorageUpdaterBundle.Add(EAlarmStorageVersions.Version3_TblLatchVarStrings);
                        }
                        // This fills every missing version step up to Version3_TblLatchVarStrings,
                        // but only if an updater was already added above. A device at Version3
                        // with enough columns gets no updaters, so no transfer happens.
                        alarmStorageUpdaterBundle.AddMissingUpdaters(eAlarmStorageVersionsPresentOnDevice);

                        // The device file is uploaded only when something must change. The
                        // version-table updater and the sort must come before PerformUpdate runs.
                        if (alarmStorageUpdaterBundle.ContainsUpdates) {
                            alarmStorageUpdaterBundle.AddTblVersionUpdater();
                            alarmStorageUpdaterBundle.SortUpdates();
                            UploadAlarmStorageFile(stNumberedAlarmStorageFilename, cb);// uploadtime
                            bUpdateOk = true;
                            // After the first failing updater the rest are skipped. bUpdateOk then
                            // stays false, so no UpdateDownload is made and the device file
                            // remains as it was.
                            foreach (IAlarmStorageUpdater updater in alarmStorageUpdaterBundle.Updates) {
                                try {
                                    if (bUpdateOk) {
                                        updater.PerformUpdate();    // update time
                                    }
                                } catch (Exception ex) {
                                    bUpdateOk = false;
                                    APEnvironment.MessageService.Error(ex.Message, string.Empty);
                                }
                            }
                        }
                    } else {
                        bDownloadAlarmStorageFilefromApplication = true;
                    }

                    //determine file to download
                    if (bDownloadAlarmStorageFilefromApplication) {
                        // new "sqlite"-file has to be created / downloaded
                        stNumberedAlarmStorageFilename = _databaseFileAlarmStorageObject.GetAlarmStorageFileName(_stApplication, this._iPageSize);
                        // The fresh database is built later, in Perform, using the latch count and
                        // page size fixed here.
                        _downloadToPerform = new InitialDownload(stNumberedAlarmStorageFilename, _stAlarmStorageDirectory, iCountLatchVariables, _iPageSize);
                    } else if (bUpdateOk) {
                        // Sends the updated temp copy back under the same numbered name it was
                        // read from.
                        _downloadToPerform = new UpdateDownload(stLocalFilename, stNumberedAlarmStorageFilename, _stAlarmStorageDirectory);
                    }
                }
            } catch (Exception ex) {
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
            } finally {
                // The disconnect always runs here, because CheckAlarmStorageFileExist calls this
                // method directly.
                _onlineDevice.SharedDisconnect(directoryFunctionService);
                if (cb != null) {
                    cb.Finish();
                }
            }
        }


        /// <summary>
        /// Reads the directory entries of the root directory and determines the download to perform.
        /// </summary>
        /// <param name="directoryFunctionService">stream for 'WorkerThread' to communicate with CAA file system service</param>
        private void CheckAlarmStorageFileExist(IDirectoryFunctionService directoryFunctionService) {
            // The listing covers the root directory, not the alarm storage subdirectory.
            IAsyncResult asyncResult = directoryFunctionService.BeginGetDirectoryInfos(null, directoryFunctionService, _stRootDirectory, true);
            TimeSpan timeout = new TimeSpan(0, 0, 0, 10);
            DateTime dtStart = DateTime.Now;
            // The loop polls without sleeping and pumps UI messages. After 10 seconds the request
            // is cancelled and an exception is thrown, which DetermineDownload reports after
            // disconnecting.
            while (!asyncResult.IsCompleted) {
                Application.DoEvents();
                if (DateTime.Now - dtStart > timeout) {
                    directoryFunctionService.CancelGetDirectoryInfo(asyncResult);
                    throw new OnlineManagerException("Get directory infos failed!");
                }
            }
            // No callback is passed to BeginGetDirectoryInfos, so the result is processed here on
            // the calling thread.
            GetDirectoryEntriesCB(asyncResult);
        }
    }
}
