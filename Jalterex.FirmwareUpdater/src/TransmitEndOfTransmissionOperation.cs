/*
 * Sends the single end-of-transmission byte 0x04. It succeeds when, within 20 s, a reply matches
 * exactly ACK (0x06) followed by 'C'; with no reply it returns false.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    public sealed class TransmitEndOfTransmissionOperation : Operation<bool>
    {
        private static readonly Regex Regex = new Regex("^\x06" + "C" + "$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public override async Task<bool> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            using (var cancellation = TimeCancellation.FromMilliseconds(20000))
            {
                return await PortExecuteAsync.ExecuteAsync(port, "\x04", Regex, cancellation.Token).ConfigureAwait(false) != null;
            }
        }
    }
}
