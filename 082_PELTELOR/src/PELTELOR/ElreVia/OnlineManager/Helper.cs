using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Small helpers of the online manager: the identity of this host and user for interactive
	/// login, customizable exception texts and single file transfers.
	/// </summary>
	internal static class Helper
	{
		internal static string GetHostName()
		{
			return Environment.MachineName.ToLowerInvariant();
		}

		internal static string GetUserName()
		{
			return Environment.UserName.ToLowerInvariant();
		}

		/// <summary>
		/// A non-blank OEM customization of the text takes precedence over the resource string.
		/// </summary>
		internal static string GetCustomExceptionText(string stExceptionMessageKey)
		{
			IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
			string stValueName = stExceptionMessageKey + "ExceptionText";
			if (customization != null && customization.HasValue("OnlineManager", stValueName))
			{
				string stText = customization.GetValue("OnlineManager", stValueName) as string;
				if (!string.IsNullOrWhiteSpace(stText))
					return stText;
			}
			return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stExceptionMessageKey);
		}

		internal static void ThrowDeviceNotConnectedException()
		{
			throw new DeviceNotConnectedException(GetCustomExceptionText("DeviceNotConnected"));
		}

		/// <summary>
		/// Transfers one stream to the file on the device and waits for the end; the progress
		/// callback may abort the transfer.
		/// </summary>
		internal static void DownloadSingleFile(IOnlineDevice2 device, Stream stream, string stFileName, string stTargetPath, IProgressCallback progressCallback)
		{
			if (progressCallback != null)
				progressCallback.NextTask(stFileName, (int)stream.Length, "");
			IFileDownload download = device.CreateFileDownload(stream, stTargetPath);
			IAsyncResult result = download.BeginDownload(true, null, null);
			download.EndDownload(result);
		}
	}
}
