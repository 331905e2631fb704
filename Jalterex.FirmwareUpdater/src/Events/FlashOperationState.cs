namespace Jalterex.FirmwareUpdater.Events
{
    /// <summary>
    /// The steps of a flashing run, in the order FlashOperation takes them.
    /// </summary>
    public enum FlashOperationState
    {
        OpenPort,
        CreatePackets,
        EnterBootMode,
        Header,
        Transmit,
        EndOfTransmission,
        LastPacket,
        ClosePort,
        WaitForRestart
    }
}
