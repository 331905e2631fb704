/*
 * Runs FirmwareUpdater operations through PortExecuteAsync.ExecuteAsync against a DeviceStandIn
 * port built with a device type, a fixed IMEI, a version string, device id 12 and spec id 5. The
 * Flash helper hooks every FlashOperationEvents event into a string log, so tests can compare the
 * exact order of steps and check what the port ended up holding. The tests cover device
 * identification, the update query's result mapping, flashing on each device type, BlueNrg
 * flashing and its rejection, and TimeCancellation expiry and disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalterex.Firmware;
using Jalterex.Firmware.BlueNrg;
using Jalterex.FirmwareUpdater;
using Jalterex.FirmwareUpdater.Events;
using Stubs;
using Xunit;

namespace Jalterex.Tests
{
    public class FirmwareUpdaterTests
    {
        private const string Imei = "352093081234567";

        /// <summary>
        /// Ids 12 and 5 and version 03.27.07 match the defaults of Container, so a query or flash
        /// matches the port unless a test changes one value.
        /// </summary>
        private static DeviceStandIn Device(DeviceType type, string version = "03.27.07")
        {
            return new DeviceStandIn(type, Imei, version, 12, 5);
        }

        private static FrameContainer Container(byte[] image, Version version = null, int? deviceId = 12, int? specId = 5)
        {
            return new FrameContainer(version ?? new Version(3, 27, 7), deviceId, specId, new ArraySegment<byte>(image),
                new List<string>(), new List<string>(), new Dictionary<string, string>(), new List<ArraySegment<byte>>());
        }

        private static byte[] Image(int size)
        {
            var image = new byte[size];
            // Seeding with the size gives the same bytes on each run for a given size, so a
            // failing image can be reproduced.
            new Random(size).NextBytes(image);
            return image;
        }

        /// <summary>
        /// Each handler writes one line tagged with its step name, giving a single ordered record
        /// of the whole run alongside the operation's boolean result.
        /// </summary>
        private static async Task<(bool Result, List<string> Events)> Flash(DeviceStandIn port, FrameContainer container, FlashType flashType)
        {
            var log = new List<string>();
            var events = new FlashOperationEvents();
            events.Started += () => log.Add("Started");
            events.Start += s => log.Add($"Start {s}");
            events.Progress += (s, index, count) => log.Add($"Progress {s} {index}/{count}");
            events.Completed += s => log.Add($"Completed {s}");
            events.Failed += s => log.Add($"Failed {s}");
            events.Error += (s, ex) => log.Add($"Error {s} {ex.Message}");
            events.Finished += () => log.Add("Finished");

            var operation = new FlashOperation("firmware.bin", container, events, flashType);
            var result = await PortExecuteAsync.ExecuteAsync(port, operation, -1, CancellationToken.None);
            return (result, log);
        }

        [Theory]
        [InlineData(DeviceType.FMB, "03.27.07")]
        [InlineData(DeviceType.TM, "01.02.03")]
        [InlineData(DeviceType.TSM, "7.2.1.4")]
        public async Task DeviceInfoIdentifiesTheDevice(DeviceType type, string version)
        {
            var port = Device(type, version);
            // The port is opened here by hand, whereas in the flashing tests OpenPort is one of
            // the operation's own logged steps.
            await port.OpenAsync(1000, CancellationToken.None);

            var device = await PortExecuteAsync.ExecuteAsync(port, DeviceInfoOperation.Default, -1, CancellationToken.None);

            Assert.Equal(type, device.Type);
            Assert.Equal(Imei, device.Imei);
            Assert.Equal(version, device.Version);
        }

        /// <summary>
        /// Each failing row changes exactly one value from the port's 12, 3.27.7 and 5; a missing
        /// spec id is reported as WrongSpecId, the same as a different one.
        /// </summary>
        [Theory]
        [InlineData(12, 3, 27, 7, 5, QueryUpdateOperation.Result.Ok)]
        [InlineData(13, 3, 27, 7, 5, QueryUpdateOperation.Result.WrongDeviceId)]
        [InlineData(12, 3, 26, 9, 5, QueryUpdateOperation.Result.WrongVersion)]
        [InlineData(12, 3, 27, 7, 6, QueryUpdateOperation.Result.WrongSpecId)]
        [InlineData(12, 3, 27, 7, null, QueryUpdateOperation.Result.WrongSpecId)]
        public async Task UpdateQueryMapsTheDeviceAnswer(int deviceId, int major, int minor, int build, int? specId, QueryUpdateOperation.Result expected)
        {
            var container = Container(Image(10), new Version(major, minor, build), deviceId, specId);

            var result = await PortExecuteAsync.ExecuteAsync(Device(DeviceType.FMB), new QueryUpdateOperation(container), -1, CancellationToken.None);

            Assert.Equal(expected, result);
        }

        [Fact]
        public async Task FlashingAnImageRaisesEachStepAndLeavesTheFileOnTheDevice()
        {
            var port = Device(DeviceType.FMB);
            var image = Image(3000);

            var (result, events) = await Flash(port, Container(image), FlashType.Firmware);

            Assert.True(result);
            // Every step except Transmit logs a Start and Completed pair. The 3000-byte image goes
            // out as three progress reports, indexed 0/3 to 2/3, between Transmit's own Start and
            // Completed.
            var steps = new[] { "OpenPort", "CreatePackets", "EnterBootMode", "Header" }
                .SelectMany(s => new[] { $"Start {s}", $"Completed {s}" })
                .Concat(new[] { "Start Transmit", "Progress Transmit 0/3", "Progress Transmit 1/3", "Progress Transmit 2/3", "Completed Transmit" })
                .Concat(new[] { "EndOfTransmission", "LastPacket", "ClosePort", "WaitForRestart" }.SelectMany(s => new[] { $"Start {s}", $"Completed {s}" }));
            // Compares the whole log, so any extra, missing or reordered event fails; Started must
            // come first and Finished last.
            Assert.Equal(new[] { "Started" }.Concat(steps).Append("Finished"), events);
            // After a successful run, the port holds the file name and every byte it was sent.
            Assert.Equal("firmware.bin", port.ReceivedFileName);
            Assert.Equal(image, port.ReceivedImage);
            Assert.Equal(DeviceType.FMB, port.DeviceType);
        }

        [Theory]
        [InlineData(DeviceType.TM)]
        [InlineData(DeviceType.TSM)]
        public async Task FlashingTakesTheLoaderBranchOfTheDeviceType(DeviceType type)
        {
            // The TSM port reports a four-part version, like the one identified in
            // DeviceInfoIdentifiesTheDevice.
            var port = Device(type, type == DeviceType.TSM ? "7.2.1.4" : "03.27.07");
            var image = Image(1500);

            var (result, events) = await Flash(port, Container(image), FlashType.Firmware);

            // Passes the event log as the failure message so a broken run shows which step
            // stopped.
            Assert.True(result, string.Join(", ", events));
            Assert.Equal(image, port.ReceivedImage);
        }

        [Fact]
        public async Task FlashingABlueNrgImageLeavesTheModuleOnItsVersion()
        {
            var port = Device(DeviceType.FMB);
            var image = FirmwareTests.BlueNrgImage(2000, 2, 1, 7);
            var validator = new BlueNrgValidator(image);
            Assert.True(validator.ValidateFile());

            // The container comes from the validator, so it carries 2.1.7, which the port must
            // report as its module version after flashing.
            var (result, events) = await Flash(port, validator.ExtractBlueNrgContainer(Container(image)), FlashType.BlueNrgFirmware);

            Assert.True(result, string.Join(", ", events));
            Assert.Equal(new Version(2, 1, 7), port.BlueNrgVersion);
            Assert.Equal(image, port.ReceivedImage);
        }

        [Fact]
        public async Task ARejectedBlueNrgImageFailsItsStep()
        {
            var port = Device(DeviceType.FMB);

            // Random bytes are neither validated nor stamped, so the run reaches WaitForRestart
            // and fails only there.
            var (result, events) = await Flash(port, Container(Image(2000)), FlashType.BlueNrgFirmware);

            Assert.False(result);
            // Only the last three events are pinned. Finished appears once, no earlier step may
            // fail, and the module version stays 0.0.0.
            Assert.Equal(new[] { "Start WaitForRestart", "Failed WaitForRestart", "Finished" }, events.Skip(events.Count - 3));
            Assert.Single(events, "Finished");
            Assert.DoesNotContain(events, e => e.StartsWith("Failed", StringComparison.Ordinal) && e != "Failed WaitForRestart");
            Assert.Equal(new Version(0, 0, 0), port.BlueNrgVersion);
        }

        [Fact]
        public async Task TimeCancellationCancelsWhenItsTimeRunsOutAndWhenDisposed()
        {
            using (var timed = TimeCancellation.FromMilliseconds(50))
            {
                Assert.False(timed.Token.IsCancellationRequested);
                // An infinite delay ends only through cancellation; ContinueWith absorbs the
                // resulting cancellation so the await does not throw.
                await Task.Delay(Timeout.Infinite, timed.Token).ContinueWith(_ => { });
                Assert.True(timed.Token.IsCancellationRequested);
            }

            // A one-minute timeout cannot expire during the test, so the token can only be
            // cancelled by Dispose, even though it was taken beforehand.
            var disposed = TimeCancellation.FromTimeSpan(TimeSpan.FromMinutes(1));
            var token = disposed.Token;
            disposed.Dispose();
            Assert.True(token.IsCancellationRequested);
        }
    }
}
