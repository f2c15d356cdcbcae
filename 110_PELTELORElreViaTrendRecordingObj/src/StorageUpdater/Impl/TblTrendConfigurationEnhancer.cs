/*
 * Adds columns to TblTrendConfiguration for storage version 3 or 5, then creates its Id/VarIdx
 * index and refreshes TblRootPages. Both versions run the same index statement. A generic SQLite
 * error raised by that statement alone is swallowed, which lets the second enhancer run on a file
 * whose index the first one already created.
 */
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
	internal sealed class TblTrendConfigurationEnhancer : TrendStorageUpdater, ITrendStorageUpdater
	{
		#region constructor
		internal TblTrendConfigurationEnhancer( string stTrendStorageFileName,
												ETrendStorageVersions eTargetVersion )
			: base( stTrendStorageFileName )
		{
			// Only Version3 and Version5 are expected; with any other value PerformUpdate alters
			// nothing before the index step.
			_eTargetVersion = eTargetVersion;
			System.Diagnostics.Debug.Assert( ETrendStorageVersions.Version3_TblTrendConfiguration == eTargetVersion ||
											 ETrendStorageVersions.Version5_TblTrendConfiguration == eTargetVersion,
											 String.Format( "{0}: unsupported version", eTargetVersion ) );
		}
		#endregion

		#region ITrendStorageUpdater Members
		public void PerformUpdate()
		{
			bool bErrorExpected = false;
			SQLiteConnection con = null;

			try
			{
				con = OpenConnection( _stTrendStorageFileName );

				switch( _eTargetVersion )
				{
					case ETrendStorageVersions.Version3_TblTrendConfiguration:
						#region
						// ALTER TABLE TblTrendConfiguration
						// ADD COLUMN DescriptionTextID TEXT
						ExecuteCommand( con, "ALTER TABLE TblTrendConfiguration ADD COLUMN DisplayVariableName BOOL" );
						ExecuteCommand( con, "ALTER TABLE TblTrendConfiguration ADD COLUMN DescriptionTextID TEXT" );
						#endregion
						break;
					
					// Existing rows get LineStyle 0 and LineWidth 1, because newly added columns
					// are null.
					case ETrendStorageVersions.Version5_TblTrendConfiguration:
						#region
						// ALTER TABLE TblTrendConfiguration
						// ADD COLUMN LineStyle INTEGER
						ExecuteCommand( con, "ALTER TABLE TblTrendConfiguration ADD COLUMN LineStyle INTEGER" );
						
						// ALTER TABLE TblTrendConfiguration
						// ADD COLUMN LineWidth INTEGER
						ExecuteCommand( con, "ALTER TABLE TblTrendConfiguration ADD COLUMN LineWidth INTEGER" );

						// UPDATE TblTrendConfiguration
						// SET LineStyle=0, LineWidth=1
						ExecuteCommand( con, "UPDATE TblTrendConfiguration SET LineStyle = 0, LineWidth = 1" );
						#endregion
						break;

				}
				// Only errors from the index statement below may be ignored; failures of the ALTER
				// and UPDATE statements before it are rethrown.
				bErrorExpected = true;

				// CREATE INDEX IdxIdVarIdx
				// ON TblTrendConfiguration (Id DESC, VarIdx ASC)
				ExecuteCommand( con, "CREATE INDEX IdxIdVarIdx ON TblTrendConfiguration (Id DESC, VarIdx ASC)" );

				bErrorExpected = false;
				// DELETE FROM TblRootPages
				// INSERT INTO ....(generic)
				UpdateTblRootPages( con );
				
				con = CloseConnection( con );
			}
			catch( SQLiteException e )
			{
				if( bErrorExpected )
				{
					// A swallowed error skips UpdateTblRootPages, so this call leaves TblRootPages
					// as it was; any other error code is rethrown.
					if( e.ErrorCode != (Int32)SQLiteErrorCode.Error )
					{
						throw;
					}
				}
				else
				{
					throw;
				}
			}
			finally
			{
				con = CloseConnection( con );
			}
		}

		public ETrendStorageVersions TargetVersion
		{
			get { return _eTargetVersion; }
		}	
		#endregion

		#region fields
		ETrendStorageVersions _eTargetVersion;
		#endregion
	}
}
