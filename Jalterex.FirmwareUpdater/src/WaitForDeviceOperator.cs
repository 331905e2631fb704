using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    /// <summary>
    /// Opens the port and reads the identity of the device behind it; with a device given, waits
    /// until that same device (same IMEI) answers.
    /// </summary>
    internal static class WaitForDeviceOperator
    {
        private const int Attempts = 10;
        private const int AttemptDelay = 1000;

        /// <summary>
        /// Returns null when no fitting device answered in time; a cancelled token throws.
        /// </summary>
        public static async Task<Device> WaitForDeviceAsync(IPort port, Device device, CancellationToken cancellationToken)
        {
            for (var attempt = 0; attempt < Attempts; attempt++)
            {
                if (await PortOpenAsync.OpenAsync(port, cancellationToken).ConfigureAwait(false))
                {
                    var found = await PortExecuteAsync.ExecuteAsync(port, DeviceInfoOperation.Default, -1, cancellationToken).ConfigureAwait(false);
                    if (found != Device.Empty && (device == null || found.Imei == device.Imei))
                    {
                        return found;
                    }
                }

                await Task.Delay(AttemptDelay, cancellationToken).ConfigureAwait(false);
            }

            return null;
        }
    }
}
