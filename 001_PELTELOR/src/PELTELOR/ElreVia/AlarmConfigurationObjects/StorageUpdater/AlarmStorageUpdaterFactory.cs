/*
 * Hands out updaters for an alarm storage SQLite file through one shared instance: a version step,
 * the addition of latch variable columns, or the stamping of the version. Apart from the version
 * stamp, each updater is a TableUpdater. Its PerformUpdate opens a connection to the file, runs
 * one delegate on it and then closes the connection.
 */
using System.Data.SQLite;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    /// <summary>
    /// Creates the updater that brings an alarm storage file to a version, the one that enlarges its
    /// alarm table and the one that stamps the newest version.
    /// </summary>
    internal sealed class AlarmStorageUpdaterFactory
    {
        /// <summary>
        /// The constructor is private, so this is the only instance.
        /// </summary>
        internal static readonly AlarmStorageUpdaterFactory Instance = new AlarmStorageUpdaterFactory();

        private AlarmStorageUpdaterFactory()
        {
        }

        /// <summary>The updater to the version; null for a version that needs none.</summary>
        internal IAlarmStorageUpdater CreateInstance(EAlarmStorageVersions eTargetVersion, string stAlarmStorageFileName)
        {
            // Only the two versions below have a step. Any other value, Undefined included, yields
            // null, so callers must check for null before calling PerformUpdate.
            switch (eTargetVersion)
            {
                case EAlarmStorageVersions.Version2_TblRootPages:
                    return new TableUpdater(stAlarmStorageFileName, eTargetVersion, AlarmStorageUpdater.UpdateTblRootPages);
                case EAlarmStorageVersions.Version3_TblLatchVarStrings:
                    return new TableUpdater(stAlarmStorageFileName, eTargetVersion, AlarmStorageUpdater.CreateTblLatchVarStrings);
            }
            return null;
        }

        internal IAlarmStorageUpdater CreateInstance(string stAlarmStorageFileName, int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
        {
            // The lambda captures both counts, so the update uses the values given here even if it
            // runs later. Its target version is Undefined because it belongs to no version step.
            return new TableUpdater(stAlarmStorageFileName, EAlarmStorageVersions.Undefined,
                conn => AlarmStorageUpdater.AddLatchVariableColumns(conn, iCountLatchVariablesCurr, iCountLatchVariablesMax));
        }

        internal IAlarmStorageUpdater CreateVersionUpdater(string stAlarmStorageFileName)
        {
            return new TblVersionUpdater(stAlarmStorageFileName);
        }

        /// <summary>An updater that runs one change on the file.</summary>
        private sealed class TableUpdater : AlarmStorageUpdater, IAlarmStorageUpdater
        {
            private readonly EAlarmStorageVersions _eTargetVersion;
            private readonly System.Action<SQLiteConnection> _update;

            internal TableUpdater(string stAlarmStorageFileName, EAlarmStorageVersions eTargetVersion, System.Action<SQLiteConnection> update)
                : base(stAlarmStorageFileName)
            {
                _eTargetVersion = eTargetVersion;
                _update = update;
            }

            public void PerformUpdate()
            {
                // Starts as null so the finally block can always pass it on, even when
                // OpenConnection throws before anything is assigned.
                SQLiteConnection conn = null;
                try
                {
                    conn = OpenConnection(_stAlarmStorageFileName);
                    _update(conn);
                }
                finally
                {
                    // Runs whether the delegate succeeds or throws, so the connection is closed
                    // before any exception leaves PerformUpdate.
                    conn = CloseConnection(conn);
                }
            }

            public EAlarmStorageVersions TargetVersion
            {
                get { return _eTargetVersion; }
            }
        }
    }
}
