namespace Jalterex.FirmwareUpdater
{
    /// <summary>
    /// A device as it identified itself: its type, IMEI and firmware version.
    /// </summary>
    public sealed class Device
    {
        public static readonly Device Empty = new Device(DeviceType.Unknown, string.Empty, string.Empty);

        private Device(DeviceType type, string imei, string version)
        {
            Type = type;
            Imei = imei;
            Version = version;
        }

        public DeviceType Type { get; }

        public string Imei { get; }

        public string Version { get; }

        public static Device Create(DeviceType type, string imei, string version)
        {
            return new Device(type, imei, version);
        }
    }
}
