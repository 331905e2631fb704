/*
 * Base for port operations: each runs against an IPort with a timeout and a cancellation token,
 * and returns its own typed result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    public abstract class Operation<TResult> : IOperation<TResult>
    {
        public abstract Task<TResult> TryExecute(IPort port, int timeout, CancellationToken cancellationToken);
    }
}
