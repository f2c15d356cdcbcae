/*
 * Gives fixed integer codes to drive-related states, outcomes and modes, and declares three
 * parameterless detection callbacks that pass no data. Every enum member has an explicit number,
 * so adding or reordering members does not change what an existing value means when it is cast or
 * stored as an integer; two of the enums also carry a TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// ArrayBitFieldDisplayMode
    /// </summary>
    public enum ArrayBitFieldDisplayMode
    {
        /// <summary>
        /// Zero is the default of any enum field, so an unset display mode means BOTH.
        /// </summary>
        BOTH = 0,
        ELEMENTSONLY = 1,
        PARENTONLY = 2,
    }

    /// <summary>
    /// CloneCategory
    /// </summary>
    public enum CloneCategory
    {
        NEVER = 0,
        ALWAYS = 1,
        MOTOR_DEPENDANT = 2,
        STACK_DEPENDANT = 3,
        DRIVE_UNIQUE = 4,
    }

    /// <summary>
    /// ConversionStatus
    /// </summary>
    public enum ConversionStatus
    {
        /// <summary>
        /// An unassigned ConversionStatus reads as Ok, because Ok is zero.
        /// </summary>
        Ok = 0,
        OutOfLimits = 1,
        NaN = 2,
        Unchanged = 3,
        Undetermined = 4,
        IncompatibleValue = 5,
        TimePrefixNotCorrect = 6,
        TimeSuffixNotCorrect = 7,
    }

    /// <summary>
    /// DetectionCompleteCallback
    /// </summary>
    public delegate void DetectionCompleteCallback();

    /// <summary>
    /// DetectionProgressCallback
    /// </summary>
    public delegate void DetectionProgressCallback();

    /// <summary>
    /// DetectionStatusCallback
    /// </summary>
    public delegate void DetectionStatusCallback();

    /// <summary>
    /// DeviceState
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// A default DeviceState is INITIALISING, as it is the zero member.
        /// </summary>
        INITIALISING = 0,
        INITIALISED = 1,
        PREPARING_PREOP = 2,
        PREOPERATIONAL = 3,
        PREPARING_OP = 4,
        FAILED_TO_READY = 5,
        READY_FOR_OP = 6,
        OPERATIONAL = 7,
        FAULTED = 8,
        FATAL_ERROR_RECOVER = 9,
    }

    /// <summary>
    /// DownloadStatus
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// UpToDate (0) and OK (4) are separate members, and a default DownloadStatus is UpToDate,
        /// not OK.
        /// </summary>
        UpToDate = 0,
        OutOfDate = 1,
        Unknown = 2,
        ElreviaDataOutOfDate = 3,
        OK = 4,
    }

    /// <summary>
    /// DriveSyncMode
    /// </summary>
    public enum DriveSyncMode
    {
        ProjectToDrive = 0,
        DriveToProject = 1,
        ByParameter = 2,
    }

    /// <summary>
    /// EdsCommsProtocol
    /// </summary>
    [TypeGuid("{DE5FF02C-0CE7-4F35-85F3-708408E4E873}")]
    public enum EdsCommsProtocol
    {
        CANOPEN = 0,
        CC_LINK = 1,
        CONTROLNET = 2,
        DEVICENET = 3,
        ETHERCAT = 4,
        ETHERNET_IP = 5,
        PROFIBUS_DPV1 = 6,
        PROFINET_IO = 7,
        POWERLINK = 8,
    }

    /// <summary>
    /// EdsSupportedParamListSize
    /// </summary>
    [TypeGuid("{449B7206-3F62-42F6-8247-4BAC9030F6E7}")]
    public enum EdsSupportedParamListSize
    {
        /// <summary>
        /// Zero selects All_Parameters, so that is what an unset list size means.
        /// </summary>
        All_Parameters = 0,
        Mapped_Parameters = 1,
    }
}
