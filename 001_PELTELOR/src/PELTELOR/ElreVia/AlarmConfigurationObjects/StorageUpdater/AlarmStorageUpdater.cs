using System;
using System.Data.SQLite;
using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    /// <summary>
    /// The tables of an alarm storage file (a SQLite database) and the base of the updaters that
    /// bring an older file to the newest version: TblAlarm holds the alarm events with one column
    /// per latch variable, TblVersion the storage version, TblLatchVarStrings the string values of
    /// latch variables, TblRootPages the root page of each table.
    /// </summary>
    public class AlarmStorageUpdater
    {
        protected readonly string _stAlarmStorageFileName;

        protected AlarmStorageUpdater(string stAlarmStorageFileName)
        {
            _stAlarmStorageFileName = stAlarmStorageFileName;
        }

        public static SQLiteConnection OpenConnection(string stLocalDatabaseFilename)
        {
            SQLiteConnection conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = stLocalDatabaseFilename }.ConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>Closes the connection and gives null to assign to it.</summary>
        public static SQLiteConnection CloseConnection(SQLiteConnection conn)
        {
            if (conn != null)
                conn.Dispose();
            return null;
        }

        protected static void ExecuteCommand(SQLiteConnection conn, string stCommand)
        {
            using (SQLiteCommand command = new SQLiteCommand(stCommand, conn))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// The alarm events: time stamp, alarm group, alarm, state, class and one column per latch
        /// variable (LatchVar1 ... LatchVarN).
        /// </summary>
        public static void CreateTblAlarm(SQLiteConnection conn, int iCountLatchVariables)
        {
            StringBuilder sb = new StringBuilder("CREATE TABLE TblAlarm (ID INTEGER PRIMARY KEY, TimeStamp INTEGER, AlarmGroupID INTEGER, AlarmID INTEGER, State INTEGER, AlarmClassID INTEGER");
            for (int i = 1; i <= iCountLatchVariables; i++)
                sb.AppendFormat(", LatchVar{0} BLOB", i);
            sb.Append(")");
            ExecuteCommand(conn, sb.ToString());
        }

        /// <summary>Adds the latch variable columns from iCountFrom + 1 up to iCountTo.</summary>
        public static void AddLatchVariableColumns(SQLiteConnection conn, int iCountFrom, int iCountTo)
        {
            for (int i = iCountFrom + 1; i <= iCountTo; i++)
                ExecuteCommand(conn, string.Format("ALTER TABLE TblAlarm ADD COLUMN LatchVar{0} BLOB", i));
        }

        /// <summary>The version table with one row, the newest storage version.</summary>
        public static void CreateTblVersion(SQLiteConnection conn)
        {
            ExecuteCommand(conn, "CREATE TABLE TblVersion (Version INTEGER)");
            using (SQLiteCommand command = new SQLiteCommand("INSERT INTO TblVersion (Version) VALUES (@version)", conn))
            {
                command.Parameters.AddWithValue("@version", (int)EAlarmStorageVersions.Version3_TblLatchVarStrings);
                command.ExecuteNonQuery();
            }
        }

        public static void CreateTblLatchVarStrings(SQLiteConnection conn)
        {
            ExecuteCommand(conn, "CREATE TABLE TblLatchVarStrings (ID INTEGER PRIMARY KEY, AlarmRowID INTEGER, LatchVarIndex INTEGER, Value TEXT)");
        }

        /// <summary>
        /// Sets the page size (512 to 32768, a power of two) and rewrites the file with it.
        /// </summary>
        public static void SetPageSize(SQLiteConnection conn, int? iPageSize)
        {
            if (iPageSize == null)
                return;
            ExecuteCommand(conn, string.Format("PRAGMA page_size = {0}", (int)iPageSize.Value));
            ExecuteCommand(conn, "VACUUM");
        }

        /// <summary>Writes the root page of each table of the file into TblRootPages, created where missing.</summary>
        public static void UpdateTblRootPages(SQLiteConnection conn)
        {
            ExecuteCommand(conn, "CREATE TABLE IF NOT EXISTS TblRootPages (TableName TEXT PRIMARY KEY, RootPage INTEGER)");
            ExecuteCommand(conn, "DELETE FROM TblRootPages");
            ExecuteCommand(conn, "INSERT INTO TblRootPages (TableName, RootPage) SELECT name, rootpage FROM sqlite_master WHERE type = 'table' AND name <> 'TblRootPages'");
        }
    }
}
