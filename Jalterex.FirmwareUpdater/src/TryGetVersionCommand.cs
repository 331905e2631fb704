/*
 * Sends the version query and turns the reply into a device type and version string.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class TryGetVersionCommand
    {
        /// <summary>
        /// The reply names the device type, FMB or TM, then the firmware version.
        /// </summary>
        private static readonly Regex Regex = new Regex("VER:(?<device>FMB|TM),(?<version>[^\r]+)\r",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static async Task<(bool Ok, DeviceType Device, string Version)> TryGetVersion(IPort handler, CancellationToken cancellationToken)
        {
            // No timeout of its own: only the caller's token ends the wait, and a failed write or
            // cancellation gives null.
            var match = await PortExecuteAsync.ExecuteAsync(handler, ".ver\r\n", Regex, cancellationToken).ConfigureAwait(false);

            if (match == null)
            {
                return (false, DeviceType.Unknown, string.Empty);
            }

            // The regex admits only FMB or TM, so anything but TM is FMB; "VER:TM,03.25\r" gives
            // (true, TM, "03.25").
            var device = match.Groups["device"].Value == "TM" ? DeviceType.TM : DeviceType.FMB;

            return (true, device, match.Groups["version"].Value);
        }
    }
}
