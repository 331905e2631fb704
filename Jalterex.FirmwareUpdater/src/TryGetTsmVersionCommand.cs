/*
 * Queries a TSM device's version with "$SMSTA,0" and rebuilds it from the four comma-separated
 * fields of the "$SMRSP,STA,0" reply. The fields keep their reply order, so
 * "$SMRSP,STA,0,a,b,c,d*" gives "a.b.c.d". Success always reports DeviceType.TSM; no match gives
 * Unknown and an empty version.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class TryGetTsmVersionCommand
    {
        /// <summary>
        /// Each field is any run of characters other than commas; none of them needs to be numeric.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"\$SMRSP,STA,0,(?<branch>[^,]+),(?<minor>[^,]+),(?<major>[^,]+),(?<revision>[^,]+)\*");

        public static async Task<(bool Ok, DeviceType Device, string Version)> TryGetVersion(IPort handler, CancellationToken cancellationToken)
        {
            var match = await PortExecuteAsync.ExecuteAsync(handler, "$SMSTA,0\r\n", Regex, cancellationToken).ConfigureAwait(false);

            if (match == null)
            {
                return (false, DeviceType.Unknown, string.Empty);
            }

            var branch = match.Groups["branch"].Value;
            var minor = match.Groups["minor"].Value;
            var major = match.Groups["major"].Value;
            var revision = match.Groups["revision"].Value;
            var version = $"{branch}.{minor}.{major}.{revision}";

            return (true, DeviceType.TSM, version);
        }
    }
}
