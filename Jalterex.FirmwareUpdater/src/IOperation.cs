/*
 * A port step; PortExecuteAsync.ExecuteAsync just forwards to TryExecute.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    public interface IOperation<TResult>
    {
        Task<TResult> TryExecute(IPort port, int timeout, CancellationToken cancellationToken);
    }
}
