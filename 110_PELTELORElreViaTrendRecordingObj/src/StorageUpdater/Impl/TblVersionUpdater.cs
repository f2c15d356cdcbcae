/*
 * Stamps TblVersion with TREND_STORAGE_FILE_VERSION_CURRENT and refreshes TblRootPages from
 * sqlite_master. It opens and closes its own connection on the file name given at construction.
 */
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
	internal sealed class TblVersionUpdater : TrendStorageUpdater, ITrendStorageUpdater
	{
		#region constructor
		internal TblVersionUpdater( string stTrendStorageFileName )
			: base( stTrendStorageFileName )
		{
		}
		#endregion

		#region ITrendStorageUpdater Members
		public void PerformUpdate()
		{
			SQLiteConnection con = null;
			
			try
			{
				con = OpenConnection( _stTrendStorageFileName );

				// UPDATE TblVersion SET Version=<version> 
				ExecuteCommand( con , String.Format( "UPDATE TblVersion SET Version = {0}", TREND_STORAGE_FILE_VERSION_CURRENT ) );

				// DELETE FROM TblRootPages
				// INSERT INTO ....(generic)
				UpdateTblRootPages( con );
				
				con = CloseConnection( con );
			}
			finally
			{
				con = CloseConnection( con );
			}
		}

		public ETrendStorageVersions TargetVersion
		{
			// Undefined lets the bundle accept this updater every time it is requested, not only
			// once per version.
			get { return ETrendStorageVersions.Undefined; }
		}
		#endregion
	}
}
