// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AlarmStorageUpdater
    {
        public static System.Data.SQLite.SQLiteConnection OpenConnection(string stLocalDatabaseFilename)
        {
            throw new System.NotImplementedException();
        }

        public static void CreateTblAlarm(System.Data.SQLite.SQLiteConnection conn, int iCountLatchVariables)
        {
            throw new System.NotImplementedException();
        }

        public static void CreateTblVersion(System.Data.SQLite.SQLiteConnection conn)
        {
            throw new System.NotImplementedException();
        }

        public static void CreateTblLatchVarStrings(System.Data.SQLite.SQLiteConnection conn)
        {
            throw new System.NotImplementedException();
        }

        public static void SetPageSize(System.Data.SQLite.SQLiteConnection conn, int? iPageSize)
        {
            throw new System.NotImplementedException();
        }

        public static void UpdateTblRootPages(System.Data.SQLite.SQLiteConnection conn)
        {
            throw new System.NotImplementedException();
        }

        public static System.Data.SQLite.SQLiteConnection CloseConnection(System.Data.SQLite.SQLiteConnection conn)
        {
            throw new System.NotImplementedException();
        }
    }
}
