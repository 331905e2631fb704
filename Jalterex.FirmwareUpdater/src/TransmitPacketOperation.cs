/*
 * Sends one prepared packet, then waits up to 20 s for the acknowledgement chosen at construction:
 * ACK alone, or ACK followed by 'C'. The reply patterns are not anchored, so the expected bytes
 * may appear anywhere in what is read. A write failure returns false without reading.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    public sealed class TransmitPacketOperation : Operation<bool>
    {
        private static readonly Regex AckWithCRegex = new Regex("\x06" + "C", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AckRegex = new Regex("\x06", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private readonly PacketBuffer _packet;

        private readonly Regex _regex;

        public TransmitPacketOperation(PacketBuffer packet, PacketOperationResult type)
        {
            _packet = packet;
            // An unsupported type throws NotSupportedException here, at construction rather than
            // when sending.
            _regex = SelectResponseExpression(type);
        }

        public override async Task<bool> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            using (var cancellation = TimeCancellation.FromMilliseconds(20000))
            {
                var buffer = _packet.Buffer;
                var bytesSent = 0;

                // Ensure port will send whole buffer.
                while (bytesSent < buffer.Length)
                {
                    // The write is given -1 and the caller's token; the 20 s limit applies only to
                    // reading the reply.
                    var result = await port.WriteAsync(buffer, bytesSent, buffer.Length, -1, cancellationToken).ConfigureAwait(false);

                    if (result)
                    {
                        // A successful write counts the whole buffer as sent, so the loop ends
                        // after one successful call.
                        bytesSent += buffer.Length;
                    }

                    if(!result)
                    {
                        return false;
                    }
                }

                return await PortReadRegexAsync.ReadRegexAsync(port, _regex, cancellation.Token).ConfigureAwait(false) != null;
            }
        }

        private static Regex SelectResponseExpression(PacketOperationResult type)
        {
            switch (type)
            {
                case PacketOperationResult.Ack:
                    return AckRegex;

                case PacketOperationResult.AckWithC:
                    return AckWithCRegex;

                default:
                    throw new NotSupportedException();
            }
        }
    }
}
