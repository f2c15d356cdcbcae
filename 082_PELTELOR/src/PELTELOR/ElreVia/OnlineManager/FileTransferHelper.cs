/*
 * Checks whether a device supports file transfer by requesting a directory listing for an empty
 * path. The wait polls with a 30-second limit while letting window messages run, and any failure,
 * including the timeout, is reported to CheckFileTransferSupport as an exception.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Helper functions for the file transfer with the device.
	/// </summary>
	static class FileTransferHelper
	{
		static internal bool CheckFileTransferSupport(IOnlineDevice online)
		{
			bool bFileTransferSupportInTarget = false;
			if (online is IOnlineDevice3)
			{
				try
				{
					// Any exception here, including the timeout, means file transfer is treated as
					// unsupported.
					GetDirectoryInfos( ((IOnlineDevice3)online).CreateDirFunctionService(), "");
					bFileTransferSupportInTarget = true;
				}
				catch
				{}
			}
			return bFileTransferSupportInTarget;
		}

		static internal IDirInfo[] GetDirectoryInfos(IDirectoryFunctionService dfs, string stRtsPath)
		{
			IAsyncResult arDirInfos = dfs.BeginGetDirectoryInfos(null,
				null, stRtsPath, true);

			DateTime start = DateTime.Now;
			TimeSpan t30seconds = new TimeSpan(0, 0, 30); // 30 sec
			while (!arDirInfos.IsCompleted && (DateTime.Now - start) < t30seconds)
			{
				Application.DoEvents();
				Thread.Sleep(10);
				// Throws if the clock moved backwards or more than 30 seconds passed.
				if (DateTime.Now < start || (DateTime.Now - start) > t30seconds)
					throw new OnlineManagerException(Strings.FileTransferError);
			}
			// Rethrows any error recorded for the listing.
			return dfs.EndGetDirectoryInfo(arDirInfos);
		}
	}
}
