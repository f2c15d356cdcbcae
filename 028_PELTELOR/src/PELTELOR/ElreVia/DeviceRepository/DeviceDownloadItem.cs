using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public enum DevicesDownloadState
	{
		Pending,
		Downloading,
		DownloadFinished,
		DownloadError,
		FileNotFound,
		Installing,
		InstallationFinished,
		InstallationError,
		Canceled
	}

	/// <summary>
	/// A device description that a project needs and the repository lacks: where it can be
	/// downloaded from (the urls of the download url providers) and how far its download got.
	/// </summary>
	public class DeviceDownloadItem
	{
		private readonly IDeviceInfo _deviceInfo;

		public DeviceDownloadItem(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
		{
			DeviceIdentification = deviceIdentification;
			_deviceInfo = deviceInfo;
			DownloadInfo = DeviceDownloadUrlProvider.GetDownloadUrls(deviceIdentification, deviceInfo);
		}

		public IDeviceIdentification DeviceIdentification { get; private set; }

		public IDevicesDownloadInfo[] DownloadInfo { get; private set; }

		public DevicesDownloadState DownloadState { get; set; }

		public override string ToString()
		{
			return _deviceInfo != null && !string.IsNullOrEmpty(_deviceInfo.Name) ? _deviceInfo.Name : DeviceIdentification.Id;
		}
	}
}
