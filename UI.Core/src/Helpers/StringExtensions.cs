using System;

namespace UI.Core.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Hex text to bytes, two digits a byte: "1203" gives 0x12, 0x03.
        /// </summary>
        public static byte[] StringToByteArray(this string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }

            return bytes;
        }
    }
}
