/*
 * The two kinds of image a run can flash: main firmware or BlueNRG firmware.
 */
namespace Jalterex.FirmwareUpdater
{
    public enum FlashType
    {
        Firmware,
        BlueNrgFirmware
    }
}
