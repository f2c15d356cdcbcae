using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
	/// <summary>
	/// Provides auxiliary functions for downloading trend information during project download.
	/// </summary>
	internal static class DownloadTransferHelper
	{
		/// <summary>
		/// The version in which the runtime begins supporting sync downloads for trend data.
		/// </summary>
		internal static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");

        /// <summary>
        /// Path of stream file $PlcLogic$/$trend$
        /// </summary>
        internal const string PATH_PLACEHOLDER = "$PlcLogic$/$trend$";

		/// <summary>
		/// Checks if the given device supports the new sync-file download method
		/// </summary>
		/// <param name="guidDeviceObject">GUID of a device object</param>
		/// <returns>Returns true if the device supports file sync downloads.</returns>
		internal static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject)
		{
			return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
		}

		/// <summary>
		/// Checks the runtime version that can be found in the object.
		/// </summary>
		/// <param name="guidDeviceObject">The target object</param>
		/// <returns>Returns the runtime version that is defined by the object</returns>
		internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
		{
			// Returned when there is no project or device, or when no version can be read.
			Version version = new Version("0.0.0.0");

			// Any failure is swallowed, including a runtime version string that Version cannot
			// parse, and the result stays 0.0.0.0.
			try
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project != null)
				{
					int iProjectHandle = project.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, guidDeviceObject))
					{
                        IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guidDeviceObject).Object as IDeviceObject;
						if (device != null)
						{
							// The version comes from the target settings for the device's
							// identification.
							ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
							version = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return version;
		}
    }
}
