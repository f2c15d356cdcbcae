/*
 * Transfers a local trend storage file to a device under a target name, reports progress while it
 * polls the asynchronous transfer, and deletes the local file afterwards. Derived classes set the
 * two protected fields before Perform or GetFileStream runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
	[DebuggerDisplay( "UpdateDownload: {_stLocalFilePath} -> {_stTrendStorageFileName}" )]
	internal class UpdateDownload : ITrendStorageDownload
	{
		#region constructor
		internal UpdateDownload( string stLocalFilePath, string stTrendStorageFileName )
		{
			_stLocalFilePath = stLocalFilePath;
			_stTrendStorageFileName = stTrendStorageFileName;
		}
		#endregion
		#region ITrendStorageDownload Members

		public virtual void Perform( IOnlineDevice3 onlineDevice, Core.IProgressCallback cb )
		{
			AuthFileStream fs = null;
			IFileDownload2 download = null;

			IAsyncResult ar = null;
			try
			{
				fs = AuthFile.Open( _stLocalFilePath, FileMode.Open );

				DownloadProgress progress;
				long lShownDownloadProgress = 0;
				long iDownloadedSize;
				long iSize = -1;
				long iLastDownloadedSize = 0;

				// If the device's download object does not implement IFileDownload2, nothing is
				// transferred, but the local file is still deleted below.
				download = onlineDevice.CreateFileDownload( fs,
															_stTrendStorageFileName ) as IFileDownload2;
				if( null != download )
				{
					if( download is ICheckedFileTransfer )
					{
						// Device does not accept render thread calls.
						// This call will prevent from these calls.
						((ICheckedFileTransfer)download).DisableCheckedFileTransfer();
					}

					ar = download.BeginDownload( true, null, null );

					// Polls every 10 milliseconds until the transfer completes, pumping Windows
					// messages each round so the UI keeps responding on this thread.
					while( false == ar.AsyncWaitHandle.WaitOne( 10, false ) )
					{
						download.GetProgress( ar, out progress, out iDownloadedSize, out iSize );
						switch( progress )
						{
							case DownloadProgress.ReadingInfo:
								if( null != cb )
								{
									cb.TaskProgress( Strings.ReadingFileInfo, 0 );
								}
								break;
							case DownloadProgress.Initialize:
								if( null != cb )
								{
									cb.TaskProgress( String.Format( Strings.DownloadTrendStorageInitialize, _stTrendStorageFileName ), 0 );
								}
								break;
							case DownloadProgress.Download:
								if( null != cb )
								{
									// Reports the growth since the previous report; for example,
									// downloaded sizes of 4096 and then 10240 report 4096 and then
									// 6144.
									cb.TaskProgress( String.Format( Strings.DownloadTrendStorageDownload, _stTrendStorageFileName ), (int)(iDownloadedSize - lShownDownloadProgress) );
								}
								lShownDownloadProgress = iDownloadedSize;
								break;
							case DownloadProgress.Finished:
								if( null != cb )
								{
									cb.TaskProgress( String.Format( Strings.DownloadTrendStorageFinish, _stTrendStorageFileName ), 0 );
								}
								break;
						}
						System.Windows.Forms.Application.DoEvents();
					}
				}
			}
			catch( Exception ex )
			{
				// Errors are shown and swallowed; the file stream is still closed, and the end and
				// delete steps below still run.
				APEnvironment.MessageService.Error( ex.Message, string.Empty, null );
			}
			finally
			{
				if( null != fs )
				{
					fs.Close();
				}
			}

			if( null != download && null != ar )
			{
				// EndDownload is called outside the try block, so an exception from it is not
				// caught here and skips the delete.
				download.EndDownload( ar );
			}

			AuthFile.Delete( _stLocalFilePath );
		}

		public string TrendStorageFileName
		{
			get { return _stTrendStorageFileName; }
		}

		public virtual FileStream GetFileStream()
		{
			// Each call opens a new stream that the caller must close.
			return new AuthFileStream( _stLocalFilePath, FileMode.Open );
		}
		#endregion
		
		#region fields
		protected string _stLocalFilePath;
		protected string _stTrendStorageFileName;
		#endregion

	}
}
