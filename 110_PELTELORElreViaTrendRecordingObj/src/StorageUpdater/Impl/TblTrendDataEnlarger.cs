using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
	/// <summary>
	/// Widens TblTrendData in four steps: copy it, drop it, recreate it wider, and insert the saved
	/// rows back.
	/// </summary>
	internal sealed class TblTrendDataEnlarger : TrendStorageUpdater, ITrendStorageUpdater
	{
		#region constructor
		internal TblTrendDataEnlarger( string stTrendStorageFileName,
									   int iCountColumnsCurr,
									   int iCountColumnsMax )
			: base( stTrendStorageFileName )
		{
			// Both values are column counts; Max sets the width of the recreated table.
			_iCountColumnsCurr = iCountColumnsCurr;
			_iCountColumnsMax = iCountColumnsMax;
		}
		#endregion

		#region ITrendStorageUpdater Members
		public void PerformUpdate()
		{
			SQLiteConnection con = null;

			try
			{
				// The copy must be made before the drop, or the data is lost. Only TS and Val1 to
				// Val(Curr-1) are copied back. Example: Curr 11 and Max 20 copies TS and Val1 to
				// Val10 into a table with 20 value columns, and the remaining columns are NULL.
				con = OpenConnection( _stTrendStorageFileName );

				// CREATE TABLE TblTrendDataCopy AS
				// SELECT * FROM TblTrendData
				ExecuteCommand( con, 
								"CREATE TABLE TblTrendDataCopy AS SELECT * FROM TblTrendData" );
				// DROP TABLE TblTrendData
				ExecuteCommand( con, 
								"DROP TABLE TblTrendData" );
				// CREATE TABLE TblTrendData
				// (TS INTEGER, Val1 INTEGER,...,Val20 INTEGER)
				CreateTblTrendData( con, _iCountColumnsMax );

				// INSERT INTO TblTrendData
				// SELECT TS, Val1,...,Val10
				// FROM TblTrendDataCopy
				InsertIntoTblTrendData( con, _iCountColumnsCurr - 1 );

				// DROP TABLE TblTrendDataCopy
				ExecuteCommand( con, 
								"DROP TABLE TblTrendDataCopy" );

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
			get { return ETrendStorageVersions.Undefined; }
		}	
		#endregion

		#region fields
		private int _iCountColumnsCurr;
		private int _iCountColumnsMax;
		#endregion
	}
}
