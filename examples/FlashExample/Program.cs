/*
 * Flashes a firmware or BlueNRG image into a DeviceStandIn port running in this process, then
 * checks that the port holds the same bytes. The file is wrapped in a FrameContainer. A BlueNRG
 * image must pass BlueNrgValidator, which then supplies the container; plain firmware must first
 * get Ok from QueryUpdateOperation. FlashOperation then runs on the same port and prints each
 * event. Exit code 2 means bad arguments, 1 a refused or failed flash, 0 success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Jalterex.Firmware;
using Jalterex.Firmware.BlueNrg;
using Jalterex.FirmwareUpdater;
using Jalterex.FirmwareUpdater.Events;
using Stubs;

// Flashes a file into the device stand-in: FlashExample <FMB|TM|TSM> <file> [bluenrg]
if (args.Length < 2 || !Enum.TryParse<DeviceType>(args[0], true, out var deviceType))
{
    Console.WriteLine("usage: FlashExample <FMB|TM|TSM> <file> [bluenrg]");
    return 2;
}

// A missing third argument, or any word other than bluenrg in any letter case, means plain
// firmware.
var flashType = args.Length > 2 && args[2].Equals("bluenrg", StringComparison.OrdinalIgnoreCase) ? FlashType.BlueNrgFirmware : FlashType.Firmware;
var image = File.ReadAllBytes(args[1]);
var port = new DeviceStandIn(deviceType, "352093081234567", deviceType == DeviceType.TSM ? "1.2.3.4" : "03.27.07", 1, 0);
var container = new FrameContainer(new Version(3, 28, 0), 1, null, new ArraySegment<byte>(image),
    new List<string>(), new List<string>(), new Dictionary<string, string>(), new List<ArraySegment<byte>>());

if (flashType == FlashType.BlueNrgFirmware)
{
    var validator = new BlueNrgValidator(image);
    if (!validator.ValidateFile())
    {
        Console.WriteLine($"{args[1]} is not a BlueNRG image; not flashed.");
        return 1;
    }

    container = validator.ExtractBlueNrgContainer(container);
}
else
{
    var query = await PortExecuteAsync.ExecuteAsync(port, new QueryUpdateOperation(container), -1, CancellationToken.None);
    Console.WriteLine($"update query: {query}");
    if (query != QueryUpdateOperation.Result.Ok)
    {
        return 1;
    }
}

var events = new FlashOperationEvents();
events.Started += () => Console.WriteLine("started");
events.Start += state => Console.WriteLine($"{state}: start");
events.Progress += (state, index, count) => Console.WriteLine($"{state}: {index + 1}/{count}");
events.Completed += state => Console.WriteLine($"{state}: completed");
events.Failed += state => Console.WriteLine($"{state}: failed");
events.Error += (state, exception) => Console.WriteLine($"{state}: error {exception.Message}");
events.Finished += () => Console.WriteLine("finished");

var result = await PortExecuteAsync.ExecuteAsync(port, new FlashOperation(args[1], container, events, flashType), -1, CancellationToken.None);
Console.WriteLine($"result: {result}");
// ReceivedImage holds the transferred bytes cut to the size the transfer header gave, and stays
// null until a transfer ends.
Console.WriteLine($"device holds the file: {port.ReceivedImage != null && port.ReceivedImage.SequenceEqual(image)}");
if (flashType == FlashType.BlueNrgFirmware)
{
    // The port takes a new BlueNRG version only on asset reboot after an image that validated, so
    // otherwise this prints 0.0.0.
    Console.WriteLine($"BlueNRG version: {port.BlueNrgVersion}");
}

return result ? 0 : 1;
