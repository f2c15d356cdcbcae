/*
 * Extends the login manager contract with what a login checks and sets beyond the base sequence.
 * It adds device and firmware version mismatch flags, hardware and stack mismatch flags, read
 * errors and soft parameter signature mismatches. It also adds write modes for power, non-power
 * and reserved parameters, required and fitted hardware values, AutoCorrectDevice with its
 * AutoCorrectHardware switch, and real-time clock options.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager3 : ILoginManager2
    {
        string DeviceVersion { get; }

        bool DeviceDriveFWVersionMismatch { get; }

        bool DeviceDriveFWVersionMismatchLoginAllowed { get;}

        bool HardwareMismatch { get; }
        bool StackMismatch { get; }

        string DeviceVersionAvailable { get; }

        bool IsDeviceVersionAvailable { get; }

        List<IDataElementNode3> DriveReadErrors { get; }

        ParameterWriteMode PowerParameterWriteMode { get; set; }

        ParameterWriteMode NonPowerParameterWriteMode { get; set; }

        ParameterWriteMode ReservedParameterWriteMode { get; set; }

        List<IDataElementNode5> SoftParameterSignatureMismatches { get; }

        IDataElementNode5 PowerStackRequired { get; }
        IDataElementNode5 NominalSupplyFrequency { get; }
        string PowerStackFitted { get; }

        string ProjectStackRequired { get; }
        string ProjectIoOptionRequired { get; }
        string ProjectCommsOptionRequired { get; }

        void AutoCorrectDevice();

        bool AutoCorrectHardware { get; set; }

        bool IsDriveRunning { get; }

        bool IsRTCFitted { get; }

        bool SetRTCToPCTime { get; set; }

        /// <summary>
        /// Unlike the void overloads from ILoginManager and ILoginManager2, this one returns a
        /// bool; ILoginManager5 adds a further overload with a partialParameterDownload flag.
        /// </summary>
        bool StartLoginSequence(bool showUI, bool stayLoggedIn, bool fromQuickTool, bool forceProgramDownload);
    }
}
