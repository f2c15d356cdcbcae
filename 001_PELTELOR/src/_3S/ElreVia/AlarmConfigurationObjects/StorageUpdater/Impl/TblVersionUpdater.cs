/*
 * Sets TblVersion's version to the Version3_TblLatchVarStrings number and refreshes the stored
 * table root pages in one connection. The connection is closed even when a step throws.
 */
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl {
    internal sealed class TblVersionUpdater : AlarmStorageUpdater, IAlarmStorageUpdater {

        internal TblVersionUpdater(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName) {
        }


        #region IAlarmStorageUpdater Members

        public void PerformUpdate() {
            SQLiteConnection conn = null;
            try {
                conn = OpenConnection(_stAlarmStorageFileName);
                ExecuteCommand(conn, string.Format("UPDATE TblVersion SET Version = {0}", (int)EAlarmStorageVersions.Version3_TblLatchVarStrings));
                UpdateTblRootPages(conn);
            } finally {
                conn = CloseConnection(conn);
            }
        }

        /// <summary>
        /// Undefined lets the bundle add this updater without its one-updater-per-version check.
        /// </summary>
        public EAlarmStorageVersions TargetVersion {
            get {
                return EAlarmStorageVersions.Undefined;
            }
        }

        #endregion 
    }
}
