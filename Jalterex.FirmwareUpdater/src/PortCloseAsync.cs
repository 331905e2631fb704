/*
 * Closes a port with a fixed one-second timeout; the overload without a token passes
 * CancellationToken.None, so that close cannot be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class PortCloseAsync
    {
        private const int CloseTimeout = 1000;

        public static Task CloseAsync(IPort port)
        {
            return CloseAsync(port, CancellationToken.None);
        }

        public static Task CloseAsync(IPort port, CancellationToken cancellationToken)
        {
            return port.CloseAsync(CloseTimeout, cancellationToken);
        }
    }
}
