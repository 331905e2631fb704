/*
 * Writes text to a port as ASCII bytes and returns the port's own success flag.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal static class PortWriteStringAsync
    {
        public static Task<bool> WriteStringAsync(IPort port, string text, CancellationToken cancellationToken)
        {
            // -1 lets the write wait without a time limit, per IPort.
            return WriteStringAsync(port, text, -1, cancellationToken);
        }

        public static Task<bool> WriteStringAsync(IPort port, string text, int timeout, CancellationToken cancellationToken)
        {
            // Encoding.ASCII turns any non-ASCII character into '?'.
            var buffer = Encoding.ASCII.GetBytes(text);
            return port.WriteAsync(buffer, 0, buffer.Length, timeout, cancellationToken);
        }
    }
}
