/*
 * Sends the text command .imei and reads the IMEI from a reply of "IMEI:" plus 15 digits and CR.
 * The digits are optional in the pattern, so "IMEI:\r" still succeeds, with an empty IMEI. No
 * match gives (false, empty).
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class TryGetImeiCommand
    {
        private static readonly Regex Regex = new Regex("IMEI:(?<imei>\\d{15})?" + '\r',
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static async Task<(bool Ok, string Imei)> TryGetImei(IPort handler, CancellationToken cancellationToken)
        {
            var match = await PortExecuteAsync.ExecuteAsync(handler, ".imei\r\n", Regex, cancellationToken).ConfigureAwait(false);

            return match != null ? (true, match.Groups["imei"].Value) : (false, string.Empty);
        }
    }
}
