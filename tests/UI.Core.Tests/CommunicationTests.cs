/*
 * Tests UI.Core.Communication helpers: Crc16 on the customary check string and on empty input,
 * KeywordInfo reading exactly five text fields, and SimOperationInfo turning a result code into
 * text and a success flag.
 */
using System;
using System.Text;
using UI.Core.Communication;
using Xunit;

namespace UI.Core.Tests
{
    public class CommunicationTests
    {
        [Fact]
        public void Crc16GivesTheCheckValueAndZeroForNoInput()
        {
            Assert.Equal(0xBB3D, Crc16.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0, Crc16.ComputeChecksum(new byte[0]));
        }

        [Fact]
        public void KeywordInfoReadsFiveFieldsAndRefusesAnotherCount()
        {
            // The fourth field has a leading space yet still reads as true. A non-numeric fifth
            // field yields zero retries, and four fields throw.
            var info = new KeywordInfo(new[] { "1", "0", "1", " 1", "3" });

            Assert.True(info.ResultSuccess);
            Assert.False(info.IsSecured);
            Assert.True(info.IsAuthorized);
            Assert.False(info.IsLocked);
            Assert.Equal(3, info.RetryLeft);
            Assert.Equal(0, new KeywordInfo(new[] { "1", "1", "1", "1", "x" }).RetryLeft);
            Assert.Throws<ArgumentOutOfRangeException>(() => new KeywordInfo(new[] { "1", "1", "1", "1" }));
        }

        /// <summary>
        /// Codes 0 to 5 have fixed texts, any other code gives "Unknown error", and only 0 counts
        /// as success; texts must match exactly, curly apostrophe included.
        /// </summary>
        [Theory]
        [InlineData("0", "Success", true)]
        [InlineData("1", "Bad arguments", false)]
        [InlineData("2", "Modem not ready can’t do requested operation", false)]
        [InlineData("3", "Operation error", false)]
        [InlineData("4", "Operation timeout", false)]
        [InlineData("5", "File System error", false)]
        [InlineData("9", "Unknown error", false)]
        public void SimOperationInfoTurnsTheCodeIntoText(string code, string text, bool success)
        {
            // The operation code is passed through unchanged; only the second argument is
            // translated.
            var info = new SimOperationInfo("7", code);

            Assert.Equal("7", info.OperationCode);
            Assert.Equal(text, info.Result);
            Assert.Equal(success, info.Success);
        }
    }
}
