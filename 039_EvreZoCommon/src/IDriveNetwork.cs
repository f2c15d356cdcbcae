using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using EvreZo.Common.Firmware;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;

namespace EvreZo.Common
{
    /// <summary>
    /// IDriveNetwork
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveNetwork
    {
        /// <summary>
        /// Drives
        /// </summary>
        ObservableCollection<IInverterDrive> Drives { get; }

        /// <summary>
        /// DriveConnected
        /// </summary>
        bool DriveConnected { get; }

        /// <summary>
        /// SelectedDrive
        /// </summary>
        IInverterDrive SelectedDrive { get; set; }

        /// <summary>
        /// OnlineDevice
        /// </summary>
        IOnlineDevice2 OnlineDevice { get; }

        /// <summary>
        /// DestinationDrive
        /// </summary>
        [Obsolete]
        IInverterDrive DestinationDrive { get; set; }

        /// <summary>
        /// Detection
        /// </summary>
        int DetectionProgress { get; set; }

        /// <summary>
        /// StartDetection
        /// </summary>
        ICommand StartDetectionCommand { get; }

        /// <summary>
        /// Read Progress
        /// </summary>
        int ReadProgress { get; set; }

        /// <summary>
        /// StartRead
        /// </summary>
        ICommand StartReadCommand { get; }

        /// <summary>
        /// IsOkToStartDetection
        /// </summary>
        bool IsOkToStartDetection { get; set; }

        /// <summary>
        /// Triggers detection procedure
        /// </summary>
        [Obsolete]
        void StartDriveDetection();

        /// <summary>
        /// Triggers detection procedure
        /// </summary>
        /// <param name="statusCallback">performs drive detection status callback</param>
        /// <param name="completeCallback">performs drive detection complete call back</param>
        void StartDriveDetection(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback);

        /// <summary>
        /// Register for detection callback events
        /// </summary>
        /// <param name="statusCallback">DetectionStatusCallback</param>
        /// <param name="completeCallback">DetectionCompleteCallback</param>
        /// <param name="progressCallback">DetectionProgressCallback</param>
        void RegisterDetectionCallbackEvents(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback, DetectionProgressCallback progressCallback);

        /// <summary>
        /// UnRegister for detection callback events
        /// </summary>
        /// <param name="statusCallback">DetectionStatusCallback</param>
        /// <param name="completeCallback">DetectionCompleteCallback</param>
        /// <param name="progressCallback">DetectionProgressCallback</param>
        void UnRegisterDetectionCallbackEvents(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback, DetectionProgressCallback progressCallback);

        /// <summary>
        /// Updates the Device Detection Progress
        /// </summary>
        void UpdateDeviceDetectionProgress();

        /// <summary>
        /// Callback to note selected drive change
        /// </summary>
        /// <param name="driveChangedCallback"></param>
        void RegisterSelectedDriveChangedCallback(SelectedDriveChangedCallback driveChangedCallback);

        /// <summary>
        /// To create offline drives.
        /// </summary>
        void CreateOfflineDrive();

        /// <summary>
        /// Raise "DriveSelected" on selecting the drive
        /// </summary>
        event EventHandler DriveSelected;
    }

    /// <summary>
    /// IDriveNetwork1:IDriveNetwork
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveNetwork1 : IDriveNetwork
    {
        /// <summary>
        ///  FirmWareVersion Manager
        /// </summary>
        IFirmwareVersionManager1 FirmwareVersionManager { get; set; }
    }

    /// <summary>
    /// IDriveNetwork2:IDriveNetwork1
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveNetwork2 : IDriveNetwork1
    {
        /// <summary>
        /// ReconfigureParameterSetProvider
        /// </summary>
        /// <param name="parameterSetProvider"></param>
        void ReconfigureParameterSetProvider(IParameterSetProvider parameterSetProvider);
    }

    /// <summary>
    /// IDriveNetwork3:IDriveNetwork2
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveNetwork3 : IDriveNetwork2
    {
        /// <summary>
        /// RemoveGateWay
        /// </summary>
        /// <param name="gateway"></param>
        void RemoveGateWay(IGateway gateway);

        /// <summary>
        /// GetGateways
        /// </summary>
        /// <returns></returns>
        System.Collections.Generic.List<IGateway> GetGateways();
    }

    /// <summary>
    /// IDriveNetwork4:IDriveNetwork3
    /// </summary>
    [ReleasedInterface()]
    public interface IDriveNetwork4 : IDriveNetwork3
    {
        #region FlashSelectedDriveGKP
        /// <summary>
        /// Flash LED on selected drive
        /// </summary>
        bool FlashSelectedDriveGKP();
        #endregion

        #region RefreshSelectedDrive
        /// <summary>
        /// Refresh Selected Drive
        /// </summary>
        /// <param name="onlineDevice">IOnlineDevice selected device</param>
        void RefreshSelectedDrive(IOnlineDevice onlineDevice);
        #endregion

        #region StartDriveDetection
        /// <summary>
        /// Start drive detection
        /// </summary>
        /// <param name="setActiveDeviceAfterScan">set active device after scan(Restore)</param>
        void StartDriveDetection(bool setActiveDeviceAfterScan = false);

        /// <summary>
        /// Start drive detection
        /// </summary>
        /// <param name="statusCallback"></param>
        /// <param name="completeCallback"></param>
        /// <param name="setActiveDeviceAfterScan">set active device after scan(Restore)</param>
        void StartDriveDetection(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback, bool setActiveDeviceAfterScan = false);
        #endregion
    }
}
