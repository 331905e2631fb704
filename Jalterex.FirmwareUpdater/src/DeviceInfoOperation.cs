/*
 * Reads a device's identity over a port: first the firmware version and device type, then the
 * IMEI, which are combined into a Device. Both queries pick a TSM-specific or a generic command
 * from port.DeviceType. Both run under one 5000 ms budget, so a slow version reply leaves less
 * time for the IMEI. A failed query at either step yields Device.Empty, never a partial result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    public sealed class DeviceInfoOperation : Operation<Device>
    {
        private static DeviceInfoOperation _default;

        private DeviceInfoOperation()
        {
        }

        /// <summary>
        /// The single instance is created on first read; the private constructor stops other code
        /// from making more.
        /// </summary>
        public static DeviceInfoOperation Default => _default ?? (_default = new DeviceInfoOperation());

        public override async Task<Device> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            using (var cancellation = TimeCancellation.FromMilliseconds(5000))
            {
                // The IMEI is asked for only after the version query has succeeded.
                var (res, type, version) = await DetectVersion(port, cancellation).ConfigureAwait(false);
                if (!res)
                {
                    return Device.Empty;
                }

                var (resImei, imei) = await DetectImei(port, cancellation).ConfigureAwait(false);
                if (!resImei)
                {
                    return Device.Empty;
                }

                return Device.Create(type, imei, version);
            }
        }

        private static Task<(bool Ok, string Imei)> DetectImei(IPort handler, TimeCancellation cancellation)
        {
            if (handler.DeviceType == DeviceType.TSM)
            {
                return TryGetTsmImeiCommand.TryGetImei(handler, cancellation.Token);
            }

            return TryGetImeiCommand.TryGetImei(handler, cancellation.Token);
        }

        private static Task<(bool Ok, DeviceType Device, string Version)> DetectVersion(IPort handler, TimeCancellation cancellation)
        {
            if (handler.DeviceType == DeviceType.TSM)
            {
                return TryGetTsmVersionCommand.TryGetVersion(handler, cancellation.Token);
            }

            return TryGetVersionCommand.TryGetVersion(handler, cancellation.Token);
        }
    }
}
