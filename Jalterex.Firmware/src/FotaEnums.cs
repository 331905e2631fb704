using System.ComponentModel;

namespace Jalterex.Firmware
{
    /// <summary>
    /// The numeric values are part of the contract and must not be renumbered. Values 7 to 14
    /// correspond in order to the Transmission codes -1 to -8.
    /// </summary>
    public enum FirmwareUpdateResultType
    {
        /// <summary>
        /// Firmware successfuly updated
        /// </summary>
        [Description("Firmware successfuly updated")]
        Ok = 0,

        /// <summary>
        /// Update has been canceled
        /// </summary>
        [Description("Canceled")]
        Canceled = 1,

        /// <summary>
        /// Exception, can't read or write
        /// </summary>
        [Description("Can't read/write")]
        CantReadWrite = 2,

        /// <summary>
        /// Invalid file
        /// </summary>
        [Description("Invalid firmware")]
        InvalidFw = 3,

        /// <summary>
        /// IMEI do not match. Wrong firmware file selected
        /// </summary>
        [Description("Invalid IMEI")]
        InvalidImei = 4,

        /// <summary>
        /// Selected firmware file and current device do not support update 
        /// </summary>
        [Description("Firmware do not match")]
        FwNotMatch = 5,

        /// <summary>
        /// Firmware update not allowed
        /// </summary>
        [Description("Firmware update not allowed")]
        FwUpdateNotAllowed = 6,

        /// <summary>
        /// FSeek error
        /// </summary>
        [Description("FSeek")]
        NotAcceptedFseek = 7,

        /// <summary>
        /// Fread error
        /// </summary>
        [Description("FRead")]
        NotAcceptedFRead = 8,

        /// <summary>
        /// Invalid header
        /// </summary>
        [Description("InvalidHeader")]
        NotAcceptedInvalidHeader = 9,

        /// <summary>
        /// Head pointer null
        /// </summary>
        [Description("HeadPtrNull")]
        NotAcceptedHeadPtrNull = 10,

        /// <summary>
        /// Device ID mismatch
        /// </summary>
        [Description("DevIdMismatch")]
        NotAcceptedDevIdMismatch = 11,

        /// <summary>
        /// Device firmware update not allowed
        /// </summary>
        [Description("Firmware update not allowed")]
        NotAcceptedNotAllowed = 12,

        /// <summary>
        /// Invalid parameter
        /// </summary>
        [Description("InvalidParam")]
        NotAcceptedInvalidParam = 13,

        /// <summary>
        /// Spec ID mismatch
        /// </summary>
        [Description("InvalidSpecId")]
        NotAcceptedInvalidSpecId = 14,

        /// <summary>
        /// Fallback when a device rejection matches no known code.
        /// </summary>
        [Description("Firmware update failed. Unknown error")]
        NotAcceptedUnknown = 15,

        /// <summary>
        /// Error, FOTA running.
        /// </summary>
        [Description("Error, FOTA running.")]
        UartFotaRunning = 16,

        /// <summary>
        /// Error, No SD card.
        /// </summary>
        [Description("Error, No SD card.")]
        UartNoSdCard = 17,

        /// <summary>
        /// Error, Updater already running on another port.
        /// </summary>
        [Description("Error, Updater already running on another port.")]
        UartAnotherPortRunning = 18,

        /// <summary>
        /// Error, Not enough space on SD card.
        /// </summary>
        [Description("Error, Not enough space on SD card.")]
        UartNoFreeSpace = 19,

        /// <summary>
        /// Update failed while entering UART mode
        /// </summary>
        [Description("Failed enter UART mode")]
        UpdatedFailedEnterUart = 20,

        /// <summary>
        /// Update failed while building packets
        /// </summary>
        [Description("Failed to build packets")]
        UpdatedFailedBuildPackets = 21,

        /// <summary>
        /// Update failed
        /// </summary>
        [Description("Failed to update")]
        UpdatedFailed = 22,

        /// <summary>
        /// Device requires firmware update
        /// </summary>
        [Description("Two stages update required")]
        TwoStages = 23,

        /// <summary>
        /// Device requires firmware update
        /// </summary>
        [Description("FW update must be extended")]
        FwUpdateMustBeExtended = 24
    }

    /// <summary>
    /// Each non-zero status is 15 below its matching result type. For example, FotaRunning 1
    /// matches UartFotaRunning 16 and NoFreeSpace 4 matches UartNoFreeSpace 19.
    /// </summary>
    public enum UartBootModeStatusType
    {
        Ok = 0,
        FotaRunning = 1,
        NoSdCard = 2,
        AnotherPortRunning = 3,
        NoFreeSpace = 4,
    }

    /// <summary>
    /// Device error codes. They are negative, with 0 for success. Each code's absolute value plus 6
    /// gives its FirmwareUpdateResultType value; for example, -5 gives 11, DevIdMismatch.
    /// </summary>
    public enum Transmission
    {
        Ok = 0,

        /// <summary>
        /// FSeek error
        /// </summary>
        FSeek = -1,

        /// <summary>
        /// Fread error
        /// </summary>
        FRead = -2,

        /// <summary>
        /// Invalid header
        /// </summary>
        InvalidHeader = -3,

        /// <summary>
        /// Head pointer null
        /// </summary>
        HeadPtrNull = -4,

        /// <summary>
        /// Device ID mismatch
        /// </summary>
        DevIdMismatch = -5,

        /// <summary>
        /// Device firmware update not allowed
        /// </summary>
        NotAllowed = -6,

        /// <summary>
        /// Invalid parameter
        /// </summary>
        InvalidParam = -7,

        /// <summary>
        /// Spec ID mismatch
        /// </summary>
        InvalidSpecId = -8
    }

    /// <summary>
    /// Kinds of progress event raised during a transfer. Only the values declared here are used, so
    /// their order sets their numeric values.
    /// </summary>
    public enum TransmissionState
    {
        /// <summary>
        /// First state, before any counts are reported.
        /// </summary>
        Initializing,

        /// <summary>
        /// Transmission total data count event
        /// </summary>
        TransmissionTotalDataCount,

        /// <summary>
        /// Transmission Corrupted Data Count
        /// </summary>
        TransmissionCorruptedDataCount,

        /// <summary>
        /// Transmission Valid Data Count
        /// </summary>
        TransmissionValidDataCount,

        /// <summary>
        /// Transmission ended
        /// </summary>
        TransmissionEnded
    }
}
