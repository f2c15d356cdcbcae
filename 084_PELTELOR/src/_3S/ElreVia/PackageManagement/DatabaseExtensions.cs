using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Extension helpers for an open SQLiteConnection. None of them opens or closes the connection.
    /// </summary>
    static class DatabaseExtensions
    {
        /// <summary>
        /// Execute a single SQLite query not returning any results
        /// </summary>
        /// <param name="sqliteConnection">The SQLiteConnection (keep it open since the method does not open it)</param>
        /// <param name="batch">The query</param>
        public static void ExecuteNonQuery(this SQLiteConnection sqliteConnection, string batch)
        {
            // Null or empty text is ignored, so callers may pass optional statements without
            // checking them.
            if (string.IsNullOrEmpty(batch)) { return; }

            using (var query = new SQLiteCommand(batch, sqliteConnection))
            {
                query.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Execute a single or multiple SQLite query not returning any results within a transaction.
        /// </summary>
        /// <param name="conn">The connection (must be open)</param>
        /// <param name="stQuery">The query of multiple queries</param>
        internal static void ExecuteBatch(this SQLiteConnection conn, string stQuery)
        {
            // An empty or null batch returns at once and opens no transaction.
            if (string.IsNullOrEmpty(stQuery)) { return; }

            bool bTransaction = false;
            // The transaction is opened before the try block, so a failed BEGIN is thrown without
            // an attempt to roll back.
            conn.ExecuteNonQuery("BEGIN TRANSACTION;");
            try
            {
                // prepare for rolling back the transaction
                bTransaction = true;

                // The whole text goes to a single command, so several statements separated by
                // semicolons run inside one transaction.
                conn.ExecuteNonQuery(stQuery);

                // commit the transaction (of the batch)
                conn.ExecuteNonQuery("END TRANSACTION;");
            }
            catch
            {
                // roll back the transaction (of the batch)
                if (bTransaction) { conn.ExecuteNonQuery("ROLLBACK TRANSACTION;"); }
                // After the rollback the original exception is rethrown unchanged. If the rollback
                // itself fails, that exception replaces the original one.
                throw;
            }
        }

        /// <summary>
        /// Execute a query and handle the returned row results
        /// </summary>
        /// <param name="conn">The connection (must be open)</param>
        /// <param name="stQuery">The query</param>
        /// <param name="rowAction">The action to be executed the row results</param>
        internal static void ExecuteQueryAllRows(this SQLiteConnection conn, string stQuery, Action<SQLiteDataReader> rowAction)
        {
            using (var query = new SQLiteCommand(stQuery, conn))
            {
                using (var dataReader = query.ExecuteReader())
                {
                    // With no rows the callback is never called.
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            // The reader is disposed after the loop, so the callback must not keep
                            // it or read from it later.
                            rowAction(dataReader); 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Execute a query and handle the returned first row
        /// </summary>
        /// <param name="conn">The connection (must be open)</param>
        /// <param name="stQuery">The query</param>
        /// <param name="rowAction">The action to be executed the row results</param>
        internal static void ExecuteQueryFirstRow(this SQLiteConnection conn, string stQuery, Action<SQLiteDataReader> rowAction)
        {
            using (var query = new SQLiteCommand(stQuery, conn))
            {
                using (var reader = query.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        // Only the first row reaches the callback; any further rows are discarded
                        // when the reader is disposed.
                        if (reader.Read())
                        {
                            rowAction(reader);
                        }
                    }
                }
            }
        }
    }
}
