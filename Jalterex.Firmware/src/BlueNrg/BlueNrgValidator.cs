/*
 * Checks that a byte array is a complete BlueNRG image and records the version from its header on
 * success. It reads a fixed little-endian header, then skips past the declared payload to a
 * trailer marker. ExtractBlueNrgContainer copies a container with that version, so ValidateFile
 * must succeed first; until then Version is null.
 */
using System;
using System.IO;

namespace Jalterex.Firmware.BlueNrg
{
    public class BlueNrgValidator
    {
        private const int HeadSize = 512;
        private const uint HeadMagic = 0x96F3B83Du;
        private const ushort TrailMagic = 0x6907;

        public Version Version { get; private set; }
        private readonly byte[] _fileArray;

        public BlueNrgValidator(byte[] fileArray)
        {
            _fileArray = fileArray;
        }

        public bool ValidateFile()
        {
            try
            {
                int major, minor;
                ushort patch;
                using (var bin = new BinaryReader(new MemoryStream(_fileArray)))
                {
                    var head = bin.ReadUInt32();
                    if (head != HeadMagic)
                    {
                        return false;
                    }

                    // The header is read as follows: magic at offset 0, length at 12, major at 20,
                    // minor at 21, and patch at 22-23, which leaves the reader at 24.
                    bin.ReadBytes(8);
                    var length = bin.ReadUInt32();
                    bin.ReadBytes(4);
                    major = bin.ReadByte();
                    minor = bin.ReadByte();
                    patch = bin.ReadUInt16();

                    if (length + HeadSize + sizeof(ushort) > _fileArray.Length)
                    {
                        return false;
                    }

                    // Skips from offset 24 to offset length + 512, where the trailer sits. For
                    // example, a length of 1000 puts the trailer at 1512, so the check above needs
                    // at least 1514 bytes.
                    var dataSize = (int)length + HeadSize - 24;
                    bin.ReadBytes(dataSize);
                    var trail = bin.ReadUInt16();
                    if (trail != TrailMagic)
                    {
                        return false;
                    }
                }
                Version = new Version(major, minor, patch);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public FrameContainer ExtractBlueNrgContainer(FrameContainer fullContainer)
        {
            return new FrameContainer(Version, fullContainer.DeviceId, fullContainer.SpecId, fullContainer.Image, fullContainer.Devices,
                fullContainer.Firmwares, fullContainer.Properties, fullContainer.Frames);
        }
    }
}
