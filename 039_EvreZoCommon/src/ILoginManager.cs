using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager
    {

        /// <summary>
        /// Raised once parameters have been synchronised with the drive.
        /// </summary>
        event EventHandler ParametersSynchronised;
        /// <summary>
        /// Raised when the login sequence hits an exception.
        /// </summary>
        event EventHandler LoginException;

        /// <summary>
        /// Parameters left out of the synchronisation.
        /// </summary>
        List<IDataElementNode3> ExcludedParameters { get; }

        /// <summary>
        /// Parameters taking part in the synchronisation.
        /// </summary>
        List<IDataElementNode3> Parameters { get; }

        /// <summary>
        /// Starts the login sequence. showUI controls whether dialogs are shown.
        /// </summary>
        void StartLoginSequence(bool showUI);

        /// <summary>
        /// Logs in to the drive.
        /// </summary>
        void Login();

        /// <summary>
        /// Connects to the drive.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects from the drive.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Writes out all the software parameters to the addinistration drive.
        /// </summary>
        void ParameterUpload();

        /// <summary>
        /// Synchronizes all realtime objects in AdministrationDrive.Parameters (in memory) with the values in the IParameter objects in AdministrationDrive.Parameters.
        /// If the Administration Drive belongs to a ProjectTreeRoot which has defined GroupParameters (a list of ParameterGroups that have downloadable parameters defined via GroupId) 
        /// then by traversing each IInverterDrive representation in the hardware these GroupParameters are then downloaded to that IInverterDrive Object 
        /// where the download is performed by StartSendValuesToDevice. This method also calls StartSendAppInfoToOnlineDeviceRoot in order to download the ApplicationInfo 
        /// Common Datapoint.
        /// 
        /// Getting a warning whenever the driver is recognised but creating a fault is no longer necessary as the login sequence happens 
        /// elsewhere
        /// 
        /// </summary>
        void ParameterSynchronize();



        /// <summary>
        /// Gets or sets a value indicating whether the login session will login the project archive
        /// </summary>
        /// <value><c>true</c> if [login project]; otherwise, <c>false</c>.</value>
        bool FullLogin { get; set; }

        /// <summary>
        /// Tests whether a drive that is already connected is 
        /// up-to-date and has the same application and parameters as displayed in the GUI. If they are the same then
        /// a full download of the drive is not required.
        /// </summary>
        bool IsUpToDate { get; }

        /// <summary>
        /// Indicates whether the Drive Download Report should be shown
        /// </summary>
        bool ShowDriveDownloadReport { get; set; }

        /// <summary>
        /// Get the Dictionary containing DataElementNodes that are Software Paramter Inconsistencies and their original and 
        /// parameter values.
        /// </summary>
        Dictionary<long, IDownloadWasIs> DriveDownloadWasIsReport { get; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; set; }


        /// <summary>
        /// Gets the state of the Login Sequence.
        /// </summary>
        /// <value>The state of the Login Sequence manager.</value>
        LoginManagerState LoginManagerState { get; }


        /// <summary>
        /// Gets the parameter status.
        /// </summary>
        /// <value>The parameter status.</value>
        DownloadStatus ParameterStatus { get; }


        /// <summary>
        /// Gets the application status.
        /// </summary>
        /// <value>The application status.</value>
        DownloadStatus ApplicationStatus { get; }

        /// <summary>
        /// Gets or sets the drive sync mode. In automatic mode if a 
        /// connection is possible but required and automatic transfer is permitted then the transfer will happen.
        /// Otherwise a message will be displayed requesting you to synchronise the drive.
        /// </summary>
        DriveSyncMode DriveSyncMode { get; set; }
    }
}
