/*
 * TSM variant of the IMEI query: it sends "$SMSTA,1" and expects "$SMRSP,STA,1," followed by
 * exactly 15 digits and '*'. The digits are required here, so any match carries a full IMEI; no
 * match gives (false, empty).
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class TryGetTsmImeiCommand
    {
        private static readonly Regex Regex = new Regex(@"\$SMRSP,STA,1,(?<imei>\d{15})\*",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static async Task<(bool Ok, string Imei)> TryGetImei(IPort handler, CancellationToken cancellationToken)
        {
            var match = await PortExecuteAsync.ExecuteAsync(handler, "$SMSTA,1\r\n", Regex, cancellationToken).ConfigureAwait(false);

            return match != null ? (true, match.Groups["imei"].Value) : (false, string.Empty);
        }
    }
}
