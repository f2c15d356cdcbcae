/*
 * Builds and refreshes a trend storage SQLite file through one open connection. It creates a table
 * with a timestamp column and a chosen number of value columns, then copies rows into it from
 * TblTrendDataCopy. It also records the file format version and refills TblRootPages from
 * sqlite_master.
 */
using System.Data.SQLite;
using System.Text;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    internal static class TrendStorageUpdater
    {
        /// <summary>
        /// Written into TblVersion by CreateTblVersion.
        /// </summary>
        internal const int TREND_STORAGE_FILE_VERSION = 2;

        internal static void ExecuteCommand(SQLiteConnection con, string stCommand) {
            SQLiteCommand cmd = con.CreateCommand();
            cmd.CommandText = stCommand;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        internal static SQLiteConnection OpenConnection(string stFileName) {
            SQLiteConnection sqlCon = new SQLiteConnection();

            SQLiteConnectionStringBuilder csb = new SQLiteConnectionStringBuilder();
            csb.DataSource = stFileName;
            csb.SyncMode = SynchronizationModes.Full;
            sqlCon.ConnectionString = csb.ConnectionString;

            sqlCon.Open();

            return sqlCon;
        }

        /// <summary>
        /// Returns null after disposing, so callers can assign the result back to clear their
        /// reference; a null input also returns null.
        /// </summary>
        internal static SQLiteConnection CloseConnection(SQLiteConnection con) {
            if (null != con) {
                con.Close();
                con.Dispose();
                con = null;
            }
            return con;
        }

        internal static void CreateTblTrendData(SQLiteConnection con, int iCountColumns) {
            StringBuilder sbTableColumns = new StringBuilder();
            sbTableColumns.Append("CREATE TABLE TblTrendData (TS INTEGER ");
            for (int i = 0; i < iCountColumns; i++) {
                // Example: iCountColumns 3 gives columns TS, Val1, Val2, Val3; iCountColumns 0
                // gives only TS.
                sbTableColumns.AppendFormat(", Val{0} INTEGER", i + 1);
            }
            sbTableColumns.Append(")");
            ExecuteCommand(con, sbTableColumns.ToString());
            // The unique index makes any later insert of a duplicate TS fail.
            ExecuteCommand(con, "CREATE UNIQUE INDEX IdxTSAsc ON TblTrendData (TS ASC)");
        }

        internal static void InsertIntoTblTrendData(SQLiteConnection con, int iCountColumns) {
            StringBuilder sbTableColumns = new StringBuilder();
            sbTableColumns.Append("TS");
            int i;
            for (i = 0; i < iCountColumns; i++) {
                sbTableColumns.AppendFormat(", Val{0}", i + 1);
            }
            string stTableColumns = sbTableColumns.ToString();
            // The same column list names both target and source, so TblTrendDataCopy must have TS
            // and Val1..ValN for the given count.
            ExecuteCommand(con, string.Format("INSERT INTO TblTrendData ({0}) SELECT {0} FROM TblTrendDataCopy", stTableColumns));
        }

        internal static void CreateTblVersion(SQLiteConnection con) {
            ExecuteCommand(con, "CREATE TABLE TblVersion (Version INTEGER)");
            ExecuteCommand(con, string.Format("INSERT INTO TblVersion VALUES ({0})", TREND_STORAGE_FILE_VERSION));
        }

        internal static void UpdateTblRootPages(SQLiteConnection con) {
            // Clearing first leaves TblRootPages holding exactly the rows sqlite_master has at
            // this moment.
            ExecuteCommand(con, "DELETE FROM TblRootPages");
            ExecuteCommand(con,
                "INSERT INTO TblRootPages (type, name, tbl_name, rootpage) " +
                "SELECT type, name, tbl_name, rootpage FROM sqlite_master");
        }
    }
}
