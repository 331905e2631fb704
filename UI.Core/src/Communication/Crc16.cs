/*
 * Computes a table-driven, reflected CRC-16 over a byte array with polynomial 0xA001, a starting
 * value of 0 and no final XOR. The static constructor fills the 256-entry table once, before
 * ComputeChecksum can first run, so each input byte then costs one table lookup.
 */
namespace UI.Core.Communication
{
    public static class Crc16
    {
        const ushort polynomial = 0xA001;
        static readonly ushort[] table = new ushort[256];

        static Crc16()
        {
            ushort value;
            ushort temp;

            for (ushort i = 0; i < table.Length; ++i)
            {
                value = 0;
                temp = i;

                for (byte j = 0; j < 8; ++j)
                {
                    // Each entry is the CRC of one byte worked bit by bit, lowest bit first: when
                    // the low bits differ, shift right and XOR in the polynomial, otherwise just
                    // shift.
                    if (((value ^ temp) & 0x0001) != 0)
                    {
                        value = (ushort)((value >> 1) ^ polynomial);
                    }
                    else
                    {
                        value >>= 1;
                    }
                    temp >>= 1;
                }

                table[i] = value;
            }
        }

        public static ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = 0;
            for (var i = 0; i < bytes.Length; ++i)
            {
                // The low byte of the running CRC XORed with the input byte picks the entry; an
                // empty array skips the loop and returns 0.
                var index = (byte)(crc ^ bytes[i]);
                crc = (ushort)((crc >> 8) ^ table[index]);
            }
            return crc;
        }
    }
}
