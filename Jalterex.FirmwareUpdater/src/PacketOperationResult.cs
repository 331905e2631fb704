namespace Jalterex.FirmwareUpdater
{
    /// <summary>
    /// The reply a sent packet waits for: ACK alone, or ACK followed by 'C'.
    /// </summary>
    public enum PacketOperationResult
    {
        Ack,
        AckWithC
    }
}
