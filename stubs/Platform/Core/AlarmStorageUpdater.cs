// Stand-in for the platform (declared from what its callers use).
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.Core
{
    public class AlarmStorageUpdater
    {
        public static SQLiteConnection OpenConnection(string stLocalDatabaseFilename)
        {
            throw new NotImplementedException();
        }

        public static void CreateTblAlarm(SQLiteConnection conn, int iCountLatchVariables)
        {
            throw new NotImplementedException();
        }

        public static void CreateTblVersion(SQLiteConnection conn)
        {
            throw new NotImplementedException();
        }

        public static void CreateTblLatchVarStrings(SQLiteConnection conn)
        {
            throw new NotImplementedException();
        }

        public static void SetPageSize(SQLiteConnection conn, int? iPageSize)
        {
            throw new NotImplementedException();
        }

        public static void UpdateTblRootPages(SQLiteConnection conn)
        {
            throw new NotImplementedException();
        }

        public static SQLiteConnection CloseConnection(SQLiteConnection conn)
        {
            throw new NotImplementedException();
        }
    }
}
