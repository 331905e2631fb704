using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Jalterex.FirmwareUpdater
{
    /// <summary>
    /// One YMODEM packet: start byte, block number, its complement, the data and the CRC-16 of the
    /// data, high byte first.
    /// </summary>
    public sealed class PacketBuffer
    {
        private const byte Soh = 0x01;
        private const byte Stx = 0x02;
        private const byte Padding = 0x1A;
        private const int HeaderSize = 128;
        private const int DataSize = 1024;

        private PacketBuffer(byte[] buffer)
        {
            Buffer = buffer;
        }

        public byte[] Buffer { get; }

        /// <summary>
        /// Index 0 is the header with the file's name and size, then come the data blocks, and
        /// last the empty header. The layout is not known for an unknown device type, which gives
        /// null.
        /// </summary>
        public static IList<PacketBuffer> FromFile(DeviceType deviceType, string filename, ArraySegment<byte> image)
        {
            if (deviceType == DeviceType.Unknown)
            {
                return null;
            }

            var header = Encoding.ASCII.GetBytes($"{Path.GetFileName(filename)}\0{image.Count}\0");
            var packets = new List<PacketBuffer> { Create(0, header, header.Length <= HeaderSize ? HeaderSize : DataSize, 0) };

            for (var offset = 0; offset < image.Count; offset += DataSize)
            {
                var data = new byte[Math.Min(DataSize, image.Count - offset)];
                Array.Copy(image.Array, image.Offset + offset, data, 0, data.Length);
                packets.Add(Create((byte)packets.Count, data, DataSize, Padding));
            }

            packets.Add(Create(0, new byte[0], HeaderSize, 0));

            return packets;
        }

        private static PacketBuffer Create(byte number, byte[] data, int size, byte padding)
        {
            var buffer = new byte[size + 5];
            buffer[0] = size == HeaderSize ? Soh : Stx;
            buffer[1] = number;
            buffer[2] = (byte)~number;
            Array.Copy(data, 0, buffer, 3, data.Length);
            for (var i = 3 + data.Length; i < 3 + size; i++)
            {
                buffer[i] = padding;
            }

            var crc = Crc16(buffer, 3, size);
            buffer[size + 3] = (byte)(crc >> 8);
            buffer[size + 4] = (byte)crc;

            return new PacketBuffer(buffer);
        }

        /// <summary>
        /// YMODEM's CRC-16: polynomial 0x1021, initial value zero.
        /// </summary>
        private static ushort Crc16(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (var i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }

            return crc;
        }
    }
}
