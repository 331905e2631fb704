using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    public static class PortExecuteAsync
    {
        /// <summary>
        /// Writes the command, then reads until the regex matches; null when the write fails or
        /// the token ends first.
        /// </summary>
        internal static async Task<Match> ExecuteAsync(IPort port, string command, Regex regex, CancellationToken cancellationToken)
        {
            if (!await PortWriteStringAsync.WriteStringAsync(port, command, cancellationToken).ConfigureAwait(false))
            {
                return null;
            }

            return await PortReadRegexAsync.ReadRegexAsync(port, regex, cancellationToken).ConfigureAwait(false);
        }

        public static Task<TResult> ExecuteAsync<TResult>(IPort port, IOperation<TResult> operation, int timeout, CancellationToken cancellationToken)
        {
            return operation.TryExecute(port, timeout, cancellationToken);
        }
    }
}
