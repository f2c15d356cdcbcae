using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Threading;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download {
    /// <summary>
    /// Encapsulates the initial download of a "sqlite"-file containing
    /// a set of tables created and inserted only once and read in future runs.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("InitialDownload: -> {_stAlarmStorageFileName}")]
    internal sealed class InitialDownload : UpdateDownload, IAlarmStorageDownload {

        private int? _iPageSize;
        private int _iCountLatchVariables;


        /// <summary>
        /// Create object.
        /// </summary>
        /// <param name="stAlarmStorageFileName"></param>
        /// <param name="stSubdirectory"></param>
        /// <param name="iCountLatchVariables"></param>
        /// <param name="iPageSize">
        /// If null a default page size is used depending on the version of sqlite.
        /// o Version 3.3.x uses 1024 as default page size (sqlite_default_page_size),
        /// o Version 3.5.x uses 4096 as page size! That's why table root pages have to be specified in
        ///   TBLVERSION.
        /// The minimum page size is 512. This may be also configured by sqlite.
        /// The maximum page size is 32768.
        /// </param>
        internal InitialDownload(string stAlarmStorageFileName, string stSubdirectory, int iCountLatchVariables, int? iPageSize)
            : base(null, null, stSubdirectory) {
            _stAlarmStorageFileName = stAlarmStorageFileName;
            _iCountLatchVariables = iCountLatchVariables;
            _iPageSize = iPageSize;
        }


        /// <summary>
        /// Encapsulates creation of local database file.
        /// </summary>
        /// <param name="stDirectory">path to local temporary directory.</param>
        internal void CreateLocalAlarmStorageFile(string stDirectory) {
            // Embedded template database; it is copied to disk and then extended with the tables
            // below.
            Stream stream = Assembly.GetAssembly(this.GetType()).GetManifestResourceStream("_3S.ElreVia.AlarmConfigurationObjects.Resources.AlarmStorage.sqlite");
            string stLocalDatabaseFilename = string.Format("{0}\\{1}", stDirectory, _stAlarmStorageFileName);

            SQLiteConnection conn = null;
            try {
                // FileMode.Create truncates any file left in the temp directory from an earlier
                // run.
                using(AuthFileStream afs = new AuthFileStream(stLocalDatabaseFilename, FileMode.Create, FileAccess.Write)) {
                    int iBytesRead = 0;
                    byte[] ac = new byte[4096];
                    // Read returns 0 only at the end of the resource, so partial reads are written
                    // with their actual length.
                    while ((iBytesRead = stream.Read(ac, 0, 4096)) != 0) {
                        afs.Write(ac, 0, iBytesRead);
                    }
                }

                // modify local AlarmStorage.sqlite file - has to be downloaded to device
                conn = AlarmStorageUpdater.OpenConnection(stLocalDatabaseFilename);

                // Latch column count comes from the alarm groups; for example 3 latch variables
                // give three latch columns in TblAlarm.
                AlarmStorageUpdater.CreateTblAlarm(conn, _iCountLatchVariables);
                AlarmStorageUpdater.CreateTblVersion(conn);
                AlarmStorageUpdater.CreateTblLatchVarStrings(conn);
                // Without an explicit page size the template keeps the default of the SQLite
                // version that opens it.
                if (_iPageSize != null) {
                    AlarmStorageUpdater.SetPageSize(conn, _iPageSize);
                }
                // Must run last, after every table is created and the page size is set, because
                // both change where the tables' root pages lie.
                AlarmStorageUpdater.UpdateTblRootPages(conn);

                conn = AlarmStorageUpdater.CloseConnection(conn);
                
                // Gives the file a short pause after closing before it is read for transfer.
                Thread.Sleep(10);   // wait a little it to have closed the file properly
                // Only set on success, so a failed creation leaves the base class pointing at no
                // local file.
                _stLocalFilePath = stLocalDatabaseFilename;
                _stAlarmStorageFileName = _stAlarmStorageFileName;
                
            } catch (Exception ex) {
                // Errors are reported, not rethrown; the caller still goes on to transfer.
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
            } finally {
                if (stream != null) {
                    stream.Close();
                }
                conn = AlarmStorageUpdater.CloseConnection(conn);
            }
            
        }

        #region IAlarmStorageDownload Members

        /// <summary>
        /// Download local AlarmStorage.sqlite to device.
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="cb"></param>
        public override void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb) {
            // The file is built freshly in the temp directory on every call, just before transfer.
            CreateLocalAlarmStorageFile(System.IO.Path.GetTempPath());
            base.Perform(onlineDevice, cb);
        }


        public override FileStream GetFileStream() {
            // Builds the local file first, since the base class opens it by path.
            CreateLocalAlarmStorageFile(System.IO.Path.GetTempPath());
            return base.GetFileStream();
        }
        #endregion
    }
}
