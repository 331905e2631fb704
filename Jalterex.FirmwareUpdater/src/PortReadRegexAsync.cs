using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class PortReadRegexAsync
    {
        /// <summary>
        /// Reads until the text read matches, so a reply split across reads still matches.
        /// Returns null when the token ends first.
        /// </summary>
        public static async Task<Match> ReadRegexAsync(IPort port, Regex regex, CancellationToken cancellationToken)
        {
            var text = new StringBuilder();
            try
            {
                while (true)
                {
                    text.Append(await PortReadStringAsync.ReadStringAsync(port, cancellationToken).ConfigureAwait(false));
                    var match = regex.Match(text.ToString());
                    if (match.Success)
                    {
                        return match;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a failed match, not null, when the timeout or the token ends first.
        /// </summary>
        public static async Task<Match> ReadRegexAsync(IPort port, Regex regex, int timeout, CancellationToken cancellationToken)
        {
            using (var cancellation = TimeCancellation.FromMilliseconds(timeout))
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellation.Token, cancellationToken))
            {
                return await ReadRegexAsync(port, regex, linked.Token).ConfigureAwait(false) ?? Match.Empty;
            }
        }
    }
}
