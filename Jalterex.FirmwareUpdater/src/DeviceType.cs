/*
 * Device families; Unknown, the zero value, makes PacketBuffer.FromFile return null.
 */
namespace Jalterex.FirmwareUpdater
{
    public enum DeviceType
    {
        Unknown,
        FMB,
        TM,
        TSM
    }
}
