using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    /// <summary>
    /// The port to one device, handed in by the library's caller. A timeout of -1 waits without
    /// limit.
    /// </summary>
    public interface IPort
    {
        DeviceType DeviceType { get; }

        void SetDeviceType(DeviceType deviceType);

        Task<bool> OpenAsync(int timeout, CancellationToken cancellationToken);

        Task CloseAsync(int timeout, CancellationToken cancellationToken);

        Task<bool> WriteAsync(byte[] buffer, int offset, int count, int timeout, CancellationToken cancellationToken);

        /// <summary>
        /// Reads up to count bytes once some are there; returns 0 when the timeout runs out and
        /// throws OperationCanceledException when the token is cancelled.
        /// </summary>
        Task<int> ReadAsync(byte[] buffer, int offset, int count, int timeout, CancellationToken cancellationToken);
    }
}
