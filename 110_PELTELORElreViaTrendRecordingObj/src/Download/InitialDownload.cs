/*
 * Builds a fresh trend storage SQLite file from an embedded template in a local directory, then
 * sends it to the device through the inherited UpdateDownload transfer.
 * CreateLocalTrendStorageFile fills in the inherited local path and target file name that the base
 * class reads. Perform and GetFileStream therefore create the file before they delegate to the
 * base.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
	[DebuggerDisplay( "InitialDownload: -> {_trendRecordingObject.TrendStorageFileName}" )]
	internal sealed class InitialDownload : UpdateDownload, ITrendStorageDownload
	{
		#region constructor
		/// <summary>
		/// Passes nulls to the base because the local path and the target name are only known once
		/// CreateLocalTrendStorageFile has written the file.
		/// </summary>
		internal InitialDownload( TrendRecordingObject trendRecordingObject, Int32? iPageSize )
			: base( null, null )
		{
			_trendRecordingObject = trendRecordingObject;
			_iPageSize = iPageSize;
		}
		#endregion

		#region inherited ITrendStorageDownload members
		internal void CreateLocalTrendStorageFile( String stDirectory )
		{
			Stream resourceStream = Assembly.GetAssembly( GetType() ).GetManifestResourceStream( "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendStorage.sqlite" );

			String stTrendStorageFileName = null;
			// A null page size selects the current storage file name; a given page size selects
			// the name variant tied to Version1_PageSize.
			if( null == _iPageSize )
			{
				stTrendStorageFileName = _trendRecordingObject.TrendStorageFileName;	// Version5_TblTrendConfiguration is the latest and compatible version
			}
			else
			{
				stTrendStorageFileName = _trendRecordingObject.GetTrendStorageFileName( ETrendStorageVersionsIncompatibleChanges.Version1_PageSize );
			}

			String stLocalFilePath = String.Format( @"{0}\{1}", stDirectory, stTrendStorageFileName ); 

			SQLiteConnection con = null;
			try
			{
				using( AuthFileStream fileStream = new AuthFileStream( stLocalFilePath, FileMode.Create, FileAccess.Write ) )
				{
					Int32 iCountBytesRead = 0;
					Byte[] byteArray = new Byte[4096];
					// Copies the template in 4096-byte chunks until Read returns 0, and writes
					// only the bytes actually read from the last chunk.
					while( 0 !=(iCountBytesRead = resourceStream.Read( byteArray, 0, 4096 )) )
					{
						fileStream.Write( byteArray, 0, iCountBytesRead );
					}
				}

				// The schema steps run in this order on the copied template, and
				// UpdateTblRootPages comes last so the recorded root pages match the tables after
				// any VACUUM run by SetPageSize.
				con = TrendStorageUpdater.OpenConnection( stLocalFilePath );
				// VERSION 1: all tables
				TrendStorageUpdater.CreateTblTrendData( con, _trendRecordingObject.MaxNumberOfVariables );
				// VERSION 2: TblVersion
				TrendStorageUpdater.CreateTblVersion( con );
				// PRAGMA
				TrendStorageUpdater.SetPageSize( con, _iPageSize );
				// VERSION 2: all tables
				TrendStorageUpdater.UpdateTblRootPages( con );
				
				con = TrendStorageUpdater.CloseConnection( con );

				// add a small delay in the hope that the next select operation works in the sense 
				// that the structure has been updated
				Thread.Sleep( 10 );

				// The base class fields are set only after every step has succeeded; on an
				// exception they keep their previous values.
				_stLocalFilePath = stLocalFilePath;
				_stTrendStorageFileName = stTrendStorageFileName;
			}
			catch( Exception ex )
			{
				// Errors are reported through the message service and not rethrown, so callers
				// carry on into the base transfer.
				APEnvironment.MessageService.Error( ex.Message, string.Empty, null );
			}
			finally
			{
				if( null != resourceStream )
				{
					resourceStream.Close();
				}
				// CloseConnection returns null, so this call does nothing when the connection was
				// already closed above.
				con = TrendStorageUpdater.CloseConnection( con );
			}
		}

		public override void Perform( IOnlineDevice3 onlineDevice, Core.IProgressCallback cb )
		{
			CreateLocalTrendStorageFile( Path.GetTempPath() );
			base.Perform( onlineDevice, cb );
		}

		public override FileStream GetFileStream()
		{
			CreateLocalTrendStorageFile( Path.GetTempPath() );
			return base.GetFileStream();
		}
		#endregion
		
		#region other fields
		private TrendRecordingObject _trendRecordingObject;
		private Int32 ? _iPageSize;
		#endregion
	}
}
