/*
 * Tests the firmware image helpers. BlueNrgValidator checks a built image and stamps its version
 * onto a FrameContainer. The two XimMinificator types cut trailing 0xFF bytes from an image.
 * UpdateConfiguration is read from XML through XmlSerializer. Shared helpers build a well-formed
 * BlueNrg image and a fully populated container, and a shared assertion requires every derived
 * container to keep the source's ids and the same collection instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Jalterex.Firmware;
using Jalterex.Firmware.BlueNrg;
using Xunit;

namespace Jalterex.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// Lays out the smallest image the validator accepts. It has a fixed 32-bit value at offset
        /// 0, the payload length at 12, major and minor at 20 and 21, a 16-bit patch at 22, and a
        /// fixed 16-bit value in the last two bytes at length + 512. For length 1000 the buffer is
        /// 1514 bytes and that closing value sits at 1512; every other byte stays zero.
        /// </summary>
        internal static byte[] BlueNrgImage(uint length, byte major, byte minor, ushort patch)
        {
            var image = new byte[length + 512 + 2];
            BitConverter.GetBytes(0x96F3B83Du).CopyTo(image, 0);
            BitConverter.GetBytes(length).CopyTo(image, 12);
            image[20] = major;
            image[21] = minor;
            BitConverter.GetBytes(patch).CopyTo(image, 22);
            BitConverter.GetBytes((ushort)0x6907).CopyTo(image, length + 512);
            return image;
        }

        /// <summary>
        /// Sets every field to a non-default value so that AssertCarriedOver notices a dropped or
        /// replaced field; 9.9 also differs from any version a stamp produces here.
        /// </summary>
        private static FrameContainer Container(byte[] image)
        {
            return new FrameContainer(new Version(9, 9), 12, 5, new ArraySegment<byte>(image),
                new List<string> { "FMB920" }, new List<string> { "03.27" },
                new Dictionary<string, string> { ["key"] = "value" }, new List<ArraySegment<byte>>());
        }

        /// <summary>
        /// Ids are compared by value, but the collections must be the very same instances, so a
        /// derived container that copies or rebuilds a list fails.
        /// </summary>
        private static void AssertCarriedOver(FrameContainer expected, FrameContainer actual)
        {
            Assert.Equal(expected.DeviceId, actual.DeviceId);
            Assert.Equal(expected.SpecId, actual.SpecId);
            Assert.Same(expected.Devices, actual.Devices);
            Assert.Same(expected.Firmwares, actual.Firmwares);
            Assert.Same(expected.Properties, actual.Properties);
            Assert.Same(expected.Frames, actual.Frames);
        }

        [Fact]
        public void BlueNrgImageValidatesAndStampsItsVersion()
        {
            var image = BlueNrgImage(1000, 2, 1, 7);
            var validator = new BlueNrgValidator(image);

            Assert.True(validator.ValidateFile());

            var container = Container(image);
            var stamped = validator.ExtractBlueNrgContainer(container);
            // The version is assembled from header bytes 20, 21 and 22–23, so (2, 1, 7) becomes
            // 2.1.7, while the image itself passes through unchanged.
            Assert.Equal(new Version(2, 1, 7), stamped.Version);
            Assert.Equal(container.Image, stamped.Image);
            AssertCarriedOver(container, stamped);
        }

        [Fact]
        public void BlueNrgImageWithBadHeadTrailerOrLengthFails()
        {
            // Each copy breaks one part: the first header byte, the first byte of the closing
            // value at 1000 + 512, or the total size, which drops one byte below what the declared
            // length requires; a 10-byte buffer is too short even for the header.
            var badHead = BlueNrgImage(1000, 2, 1, 7);
            badHead[0] ^= 0xFF;
            var badTrailer = BlueNrgImage(1000, 2, 1, 7);
            badTrailer[1000 + 512] ^= 0xFF;
            var cutShort = BlueNrgImage(1000, 2, 1, 7);
            Array.Resize(ref cutShort, cutShort.Length - 1);

            foreach (var image in new[] { badHead, badTrailer, cutShort, new byte[10] })
            {
                var validator = new BlueNrgValidator(image);
                Assert.False(validator.ValidateFile());
                // A failed check leaves Version null rather than a partly read value.
                Assert.Null(validator.Version);
            }
        }

        [Fact]
        public void XimMinificatorsDropTrailingPadding()
        {
            // Only the final run of 0xFF is removed: the 0xFF between 2 and 3 stays, so seven
            // bytes become four.
            var image = new byte[] { 1, 2, 0xFF, 3, 0xFF, 0xFF, 0xFF };
            var container = Container(image);

            foreach (var minified in new[] { XimMinificator64.ExtractMinifiedContainer(container), XimMinificator32.ExtractMinifiedContainer(container) })
            {
                Assert.Equal(new byte[] { 1, 2, 0xFF, 3 }, minified.Image.ToArray());
                Assert.Equal(container.Version, minified.Version);
                AssertCarriedOver(container, minified);
            }

            // Only the segment's own bytes are the image: the 7 after it is not.
            var segment = new FrameContainer(null, null, null, new ArraySegment<byte>(new byte[] { 9, 1, 2, 0xFF, 0xFF, 7 }, 1, 4),
                null, null, null, null);
            // The segment covers {1, 2, 0xFF, 0xFF}, so trimming leaves {1, 2}, and the all-null
            // metadata must not stop either minificator.
            Assert.Equal(new byte[] { 1, 2 }, XimMinificator64.ExtractMinifiedContainer(segment).Image.ToArray());
            Assert.Equal(new byte[] { 1, 2 }, XimMinificator32.ExtractMinifiedContainer(segment).Image.ToArray());
        }

        [Fact]
        public void UpdateConfigurationReadsPackagesAndFallsBackToZeroVersions()
        {
            // The second package has no Min and an unparsable Max; both must come back as version
            // 0.0 instead of throwing.
            const string xml = "<Configuration>" +
                "<Package Path=\"fw/a.bin\" ErrorId=\"3\" Min=\"1.2\" Max=\"2.0.1\" />" +
                "<Package Path=\"fw/b.bin\" ErrorId=\"4\" Max=\"not a version\" />" +
                "</Configuration>";

            var configuration = (UpdateConfiguration)new XmlSerializer(typeof(UpdateConfiguration)).Deserialize(new StringReader(xml));

            Assert.Equal(2, configuration.Packages.Count);
            var first = configuration.Packages[0];
            // The raw attribute strings are kept as written, while MinVersion and MaxVersion
            // expose them parsed.
            Assert.Equal(("fw/a.bin", 3, "1.2", "2.0.1"), (first.Path, first.ErrorId, first.Min, first.Max));
            Assert.Equal(new Version(1, 2), first.MinVersion);
            Assert.Equal(new Version(2, 0, 1), first.MaxVersion);
            var second = configuration.Packages[1];
            Assert.Equal(4, second.ErrorId);
            Assert.Equal(new Version(0, 0), second.MinVersion);
            Assert.Equal(new Version(0, 0), second.MaxVersion);
        }
    }
}
