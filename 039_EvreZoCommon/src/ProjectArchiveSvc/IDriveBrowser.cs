/*
 * Declares drive discovery: a FindDrives call, the found and selected drives, the subnets to scan,
 * a selection event and an Error property. Each numbered interface inherits every earlier one and
 * adds members, so an IDriveBrowser3 reference reaches all of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IDriveBrowser
    {
        event EventHandler OnDriveSelected;
        ObservableCollection<ISimpleDriveInfo> DriveList { get; }
        Exception Error { get; }
        ISimpleDriveInfo SelectedDrive { get; set; }
        ObservableCollection<IPAddress> SubnetsToScan { get; }
        void FindDrives();
        void WinkDrive(ISimpleDriveInfo drive);
    }

    [ReleasedInterface]
    public interface IDriveBrowser1 : IDriveBrowser
    {
        string SubnetToScan { get; set; }
        bool ScanSubNet { get; set; }
    }

    [ReleasedInterface]
    public interface IDriveBrowser2 : IDriveBrowser, IDriveBrowser1
    {
        List<KeyValuePair<string, string>> SelectedDriveAllSettingsKVP { get; }
        /// <summary>
        /// ISimpleDriveInfo3.IpAddress is settable, so the updated object can carry a different
        /// address than originalIpAddress, which is therefore passed on its own.
        /// </summary>
        void UpdateDriveSettings(ISimpleDriveInfo3 updatedSimpleDriveInfo, IPAddress originalIpAddress, bool saveToFlash);
    }

    [ReleasedInterface]
    public interface IDriveBrowser3 : IDriveBrowser, IDriveBrowser1, IDriveBrowser2
    {
        /// <summary>
        /// Takes the MAC as a string, whereas ISimpleDriveInfo exposes it as a byte array and
        /// ISimpleDriveInfo3 also exposes it as MacIdString.
        /// </summary>
        void ForceDriveRefresh(string macId);
    }
}
