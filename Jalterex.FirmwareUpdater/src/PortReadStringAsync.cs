using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class PortReadStringAsync
    {
        /// <summary>
        /// Waits for data without a time limit; throws when the token is cancelled.
        /// </summary>
        public static Task<string> ReadStringAsync(IPort port, CancellationToken cancellationToken)
        {
            return ReadStringAsync(port, -1, cancellationToken);
        }

        /// <summary>
        /// Returns what the port has, or an empty string when nothing came within the timeout.
        /// </summary>
        public static async Task<string> ReadStringAsync(IPort port, int timeout, CancellationToken cancellationToken)
        {
            var buffer = new byte[1024];
            var count = await port.ReadAsync(buffer, 0, buffer.Length, timeout, cancellationToken).ConfigureAwait(false);
            return Encoding.ASCII.GetString(buffer, 0, count);
        }
    }
}
