using System;
using System.Collections.Generic;

namespace Jalterex.Firmware
{
    /// <summary>
    /// A firmware image with what describes it: version, device and spec ids, and the devices,
    /// firmwares, properties and frames that come with it.
    /// </summary>
    public sealed class FrameContainer
    {
        public FrameContainer(Version version, int? deviceId, int? specId, ArraySegment<byte> image,
            IList<string> devices, IList<string> firmwares, IDictionary<string, string> properties, IList<ArraySegment<byte>> frames)
        {
            Version = version;
            DeviceId = deviceId;
            SpecId = specId;
            Image = image;
            Devices = devices;
            Firmwares = firmwares;
            Properties = properties;
            Frames = frames;
        }

        public Version Version { get; }

        public int? DeviceId { get; }

        public int? SpecId { get; }

        public ArraySegment<byte> Image { get; }

        public IList<string> Devices { get; }

        public IList<string> Firmwares { get; }

        public IDictionary<string, string> Properties { get; }

        public IList<ArraySegment<byte>> Frames { get; }
    }
}
