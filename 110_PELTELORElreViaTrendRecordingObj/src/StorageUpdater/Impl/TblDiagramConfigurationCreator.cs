using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
	/// <summary>
	/// Adds TblDiagramConfiguration and its index, which yields Version4.
	/// </summary>
	internal sealed class TblDiagramConfigurationCreator : TrendStorageUpdater, ITrendStorageUpdater
	{
		#region constructor
		internal TblDiagramConfigurationCreator( string stTrendStorageFileName )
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
				
				// CREATE TABLE TblDiagramConfiguration
				// (ConfId     INTEGER,
				// VarIdx       INTEGER,
				// DiagramId    TEXT,
				// YAxisDescription TEXT,
				// YAxisDescriptionTextID TEXT)
				ExecuteCommand( con, "CREATE TABLE TblDiagramConfiguration ("
									 + "ConfId INTEGER, "
									 + "VarIdx INTEGER, "
									 + "DiagramId TEXT, "
									 + "YAxisDescription TEXT, "
									 + "YAxisDescriptionTextID TEXT)"
							  );

				// CREATE INDEX IdxConfIdVarIdx
				// ON TblDiagramConfiguration (ConfId DESC, VarIdx ASC)
				ExecuteCommand( con, "CREATE INDEX IdxConfIdVarIdx ON TblDiagramConfiguration (ConfId DESC, VarIdx ASC)" );

				// DELETE FROM TblRootPages
				// INSERT INTO ....(generic)
				UpdateTblRootPages( con );
				
				// Closed here and again in finally; the second call does nothing because con is
				// already null.
				con = CloseConnection( con );
			}
			finally
			{
				con = CloseConnection( con );
			}
		}

		public ETrendStorageVersions TargetVersion
		{
			get { return ETrendStorageVersions.Version4_TblDiagramConfiguration; }
		}
	
		#endregion
	}
}
