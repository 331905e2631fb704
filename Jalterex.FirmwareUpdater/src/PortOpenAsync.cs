/*
 * Opens a port with a fixed one-second timeout and returns the port's success flag; without a
 * token the open cannot be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class PortOpenAsync
    {
        private const int OpenTimeout = 1000;

        public static Task<bool> OpenAsync(IPort port)
        {
            return OpenAsync(port, CancellationToken.None);
        }

        public static Task<bool> OpenAsync(IPort port, CancellationToken cancellationToken)
        {
            return port.OpenAsync(OpenTimeout, cancellationToken);
        }
    }
}
