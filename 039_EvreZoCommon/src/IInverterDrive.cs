using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// Represents the concept of an Inverter Drive.
    /// A Drive expoes a collection of IParameter classes that may be viewed and edited on the drive
    /// using a PGMTool.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive
    {
        /// <summary>
        /// The name of the application loaded on the drive.
        /// </summary>
        string Application { get; set; }

        /// <summary>
        /// The author of the application on the drive.
        /// </summary>
        string ApplicationAuthor { get; set; }

        /// <summary>
        /// The version of the application on the drive.
        /// </summary>
        string ApplicationVersion { get; set; }

        /// <summary>
        /// The description of the application on the drive.
        /// </summary>
        string ApplicationDescription { get; set; }

        /// <summary>
        /// The state of the application on the drive.
        /// </summary>
        ApplicationState ApplicationState { get; set; }

        // whether we've aleady loaded this drive information from the network.
        bool Cached { get; set; }

        /// <summary>
        /// True while the drive is connected.
        /// </summary>
        bool Connected { get; set; }

        /// <summary>
        /// True when this drive is the selected one.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// The network address of the drive.
        /// </summary>
        IDeviceAddress DeviceAddress { get; set; }

        /// <summary>
        /// The identity of the device.
        /// </summary>
        IDeviceIdent DeviceIdent { get; set; }

        /// <summary>
        /// The image shown for this drive. It is read-only.
        /// </summary>
        string DriveImage { get; }

        /// <summary>
        /// The firmware version reported by the drive.
        /// </summary>
        string FirmwareVersion { get; set; }

        /// <summary>
        /// The gateway used to reach the drive.
        /// </summary>
        IGateway Gateway { get; set; }

        /// <summary>
        /// The IO option fitted to the drive.
        /// </summary>
        string IO { get; set; }
        /// <summary>
        /// The IP address, which is used for Ethernet drives.
        /// </summary>
        string IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the drive name.
        /// This is specifically for Ethernet Drives.
        /// The drive name can be configured by the user and 
        /// the system browse command will return the drive name also, along with
        /// ModelName and MacAddress.
        /// For CANOpen drives the drivename is always null.
        /// </summary>
        /// <value>The name of the drive.</value>
        string Name { get; set; }

        /// <summary>
        /// The option fitted to the drive.
        /// </summary>
        string Option { get; set; }

        /// <summary>
        /// The power stack fitted to the drive.
        /// </summary>
        string PowerStack { get; set; }


        /// <summary>
        /// Basic information on each parameter. GetBasicParameterInfo searches this by id.
        /// </summary>
        List<IBasicParameterInfo> ParameterInfoList { get; }


        /// <summary>
        /// Retrieves the IBasicParameterInfo object for the given parameter ID, 
        /// returning null if not found.
        /// </summary>
        /// <param name="parameterId">The parameter id to find.</param>
        /// <returns></returns>
        IBasicParameterInfo GetBasicParameterInfo(int parameterId);

        /// <summary>
        /// Populates all the drive information
        /// </summary>
        void PopulateDriveInfo(IOnlineDevice onlineDevice, IDeviceObject device, PELTELOR.ElreVia.Core.IMessageService messageService);

        /// <summary>
        /// Obsolete and kept for existing callers.
        /// </summary>
        [Obsolete]
        IOverlayParameters OverlayParameters { get; set; }

        /// <summary>
        /// Obsolete and kept for existing callers.
        /// </summary>
        [Obsolete]
        IMotorClass Motor { get; set; }

        /// <summary>
        /// Generates the online parameters list from the current configuration.
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        ObservableCollection<IDataElementNode> OnlineParameters { get; }
    }
}
