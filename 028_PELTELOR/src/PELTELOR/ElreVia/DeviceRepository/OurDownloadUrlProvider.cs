using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceRepository
{

    /// <summary>
    /// Merges URLs from every registered provider. A provider returning null counts as returning
    /// none.
    /// </summary>
    internal static class DeviceDownloadUrlProvider
    {
        /// <summary>
        /// Gets download urls from all registered IDeviceDownloadUrlProviders
        /// </summary>
        /// <param name="deviceIdentification"></param>
        /// <param name="devInfo"></param>
        /// <returns>  an array of IDevicesDownloadInfo
        /// </returns>
        public static IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo devInfo)
        {
            return APEnvironment.DeviceDownloadUrlProviders
                .SelectMany<IDeviceDownloadUrlProvider, IDevicesDownloadInfo>(p =>
                {
                    return p.GetDownloadUrls(deviceIdentification, devInfo) ?? new IDevicesDownloadInfo[0];
                })
                .Where(i => i != null && i.DownloadUrl != null)
                .Distinct(new DeviceDownloadInfoComparer())
                .ToArray();
        }
    }

    /// <summary>
    /// Two infos are equal when their URLs are equal; no other member is compared.
    /// </summary>
    internal class DeviceDownloadInfoComparer : IEqualityComparer<IDevicesDownloadInfo>
    {
        /// <summary>
        /// Determines whether two IDevicesDownloadInfos are the same.
        /// </summary>
        /// <param name="x">the first IDevicesDownloadInfo</param>
        /// <param name="y">the second IDevicesDownloadInfo</param>
        /// <returns>true, if the DownloadUrl if both IDevicesDownloadInfos are equal
        /// </returns>
        public bool Equals(IDevicesDownloadInfo x, IDevicesDownloadInfo y)
        {
            return x.DownloadUrl.Equals(y.DownloadUrl);
        }

        public int GetHashCode(IDevicesDownloadInfo obj)
        {
            return obj.DownloadUrl.GetHashCode();
        }
    }

    /// <summary>
    /// An implementation of IDeviceDownloadUrlProvider provides URLs from which an unknown device can be downloaded.
    /// </summary>
    [TypeGuid("{E37BA526-A5BD-471F-A259-622870774F6C}")]
    public class OurDownloadUrlProvider : IDeviceDownloadUrlProvider
    {
        /// <summary>
        /// Returns URLs where the given device package can be downloaded from.
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        public IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
        {
            LList<IDevicesDownloadInfo> lstDownloadInfo = new LList<IDevicesDownloadInfo>();

            ArrayList list = OptionsHelper.DevicesDownloadServers;

            for (int i = 0; i < list.Count; i++)
            {
                // Non-string and blank entries are skipped.
                string stDownloadServer = list[i] as string;

                if (!string.IsNullOrWhiteSpace(stDownloadServer))
                {
                    // Trailing slashes and backslashes are trimmed so the separator is not
                    // doubled.
                    string urlString = string.Format("{0}/{1}/{2}/{3}", stDownloadServer.TrimEnd(new char[] { '\\', '/' }), deviceIdentification.Type, deviceIdentification.Id, deviceIdentification.Version);

                    // A server entry that does not form a valid absolute URI is skipped without an
                    // error.
                    try
                    {
                        Uri url = new Uri(urlString);
                        if (url != null)
                        {
                            lstDownloadInfo.Add(new DevicesDownloadInfo(url));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            lstDownloadInfo.Distinct(new DeviceDownloadInfoComparer());

            return lstDownloadInfo.ToArray();
        }
    }

    /// <summary>
    /// Holds one download URL, fixed at construction.
    /// </summary>
    internal class DevicesDownloadInfo : IDevicesDownloadInfo
    {
        public DevicesDownloadInfo(Uri downloadUrl)
        {
            _downloadUrl = downloadUrl;
        }

        #region IDevicesDownloadInfo Members

        public Uri DownloadUrl
        {
            get { return _downloadUrl; }
        }

        #endregion

        private Uri _downloadUrl;
    }
}
