using System;
using System.Data.SQLite;
using System.Text;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater
{
	internal abstract class TrendStorageUpdater
	{
		#region static well known values: do not change them
		/// <summary>
		/// Written into TblVersion of new and upgraded files. Changing it changes the version every
		/// such file claims.
		/// </summary>
		internal const Int32 TREND_STORAGE_FILE_VERSION_CURRENT = 5;
		#endregion

		#region constructor
		protected TrendStorageUpdater( string stTrendStorageFileName )
		{
			_stTrendStorageFileName = stTrendStorageFileName;
		}	
		#endregion

		#region internal static functions
		internal static void ExecuteCommand( SQLiteConnection con, string stCommand )
		{
			SQLiteCommand cmd = con.CreateCommand();
			cmd.CommandText = stCommand;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
		}

		internal static SQLiteConnection OpenConnection( string stFileName )
		{
			SQLiteConnection con = new SQLiteConnection();

			SQLiteConnectionStringBuilder conSb = new SQLiteConnectionStringBuilder();
			conSb.DataSource = stFileName;
			// Full sync mode makes SQLite flush to disk at commit points, so the file is complete
			// on disk before it is transferred.
			conSb.SyncMode = SynchronizationModes.Full;
			con.ConnectionString = conSb.ConnectionString;
			con.Open();

			return con;
		}

		/// <summary>
		/// Returns null so callers can write con = CloseConnection(con); the second call in a
		/// finally block then does nothing.
		/// </summary>
		internal static SQLiteConnection CloseConnection( SQLiteConnection con )
		{
			if( null != con )
			{
				con.Close();
				con.Dispose();
				con = null;
			}

			return con;
		}

		internal static void CreateTblTrendData( SQLiteConnection con, int iCountColumns )
		{
			// with variables: newer trend storages have this format (variables count: V0001 to VLimit)
			StringBuilder stbCommand = new StringBuilder();
			// all columns are of INTEGER type (or its aliases) so THAT the sorting takes place with natural alignment of the alphabet
			// i.e. the index must be declared as follows: CREATE INDEX Blubb on TheTable (ID asc, Val1 asc) so THAT no COLLATEs are required
			stbCommand.Append( "CREATE TABLE TblTrendData (TS INTEGER " );
			for( int i = 0; i < iCountColumns; i++ )
			{
				// Example: with iCountColumns 3 the statement is "CREATE TABLE TblTrendData (TS
				// INTEGER , Val1 INTEGER, Val2 INTEGER, Val3 INTEGER)".
				stbCommand.AppendFormat( ", Val{0} INTEGER", i + 1 );
			}
			stbCommand.Append( ")" );
			ExecuteCommand( con,
							stbCommand.ToString() );

			// Because the index is unique, inserting two rows with the same TS fails.
			ExecuteCommand( con, "CREATE UNIQUE INDEX IdxTSAsc ON TblTrendData (TS ASC)" );
		}

		internal static void InsertIntoTblTrendData( SQLiteConnection con, int iCountColumns )
		{
			StringBuilder stbValNames = new StringBuilder();
			stbValNames.Append( "TS" );
			// Example: with 2 columns the list is "TS, Val1, Val2". TblTrendDataCopy must contain
			// every listed column.
			for( int i = 0; i < iCountColumns; i++ )
			{
				stbValNames.AppendFormat( ", Val{0}", i + 1 );
			}
			string stValNames = stbValNames.ToString();

			ExecuteCommand( con,
							String.Format( "INSERT INTO TblTrendData ({0}) SELECT {0} FROM TblTrendDataCopy", stValNames ) );
		}

		internal static void CreateTblVersion( SQLiteConnection con )
		{
			// CREATE TABLE TblVersion
			// (Version INTEGER)
			ExecuteCommand( con,
							"CREATE TABLE TblVersion (Version INTEGER)" );

			// INSERT INTO TblVersion
			// VALUES (Version)
			ExecuteCommand( con,
							String.Format( "INSERT INTO TblVersion VALUES ({0})", TREND_STORAGE_FILE_VERSION_CURRENT ) );
		}

		/// <summary>
		/// TblRootPages mirrors sqlite_master. Every updater calls this as its last step, so the
		/// copy reflects all schema changes made before it.
		/// </summary>
		internal static void UpdateTblRootPages( SQLiteConnection con )
		{
			ExecuteCommand( con,
							"DELETE FROM TblRootPages" );
			ExecuteCommand( con,
							"INSERT INTO TblRootPages (type, name, tbl_name, rootpage) SELECT type, name, tbl_name, rootpage FROM sqlite_master" );
		}

		internal static void SetPageSize( SQLiteConnection con, Int32? iPageSize )
		{
			// PRAGMA page_size = 8192;
			// VACUUM;
			if( null != iPageSize )
			{
				ExecuteCommand( con, String.Format( "PRAGMA page_size = {0}", iPageSize.Value ) );
				ExecuteCommand( con, "VACUUM" );
			}
		}
		#endregion

		#region protected fields
		protected string _stTrendStorageFileName;
		#endregion
	}
}
