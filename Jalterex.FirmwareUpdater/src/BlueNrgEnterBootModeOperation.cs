/*
 * Each attempt waits 200 ms, opens the port, sends the loader request and gives the reply ten
 * seconds to match BootStartRegex. A failed open ends the whole operation with Error at once,
 * while a failed write just moves on to the next attempt.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    /// <summary>
    /// Switches the BlueNRG module into its YMODEM loader and waits for the "CCCC" prompt, trying
    /// up to _retryCount times.
    /// </summary>
    internal sealed class BlueNrgEnterBootModeOperation : EnterBootModeOperation
    {
        private const string BlueNrgYmodemRequest = "asset img_ymodem\r";

        public BlueNrgEnterBootModeOperation(int retryCount)
            : base(retryCount)
        {
        }

        public override async Task<Result> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            for (var retryAttempt = 0; retryAttempt < _retryCount; retryAttempt++)
            {
                await Task.Delay(200, cancellationToken).ConfigureAwait(false);

                if (!await PortOpenAsync.OpenAsync(port, cancellationToken).ConfigureAwait(false))
                {
                    return Result.Error;
                }

                if (!await PortWriteStringAsync.WriteStringAsync(port, BlueNrgYmodemRequest, cancellationToken).ConfigureAwait(false))
                {
                    continue;
                }

                using (var cancellation = TimeCancellation.FromMilliseconds(10000))
                {
                    // ReadRegexAsync gives null when the ten-second token runs out, so the null
                    // check counts that as no match and the loop tries again.
                    if ((await PortReadRegexAsync.ReadRegexAsync(port, BootStartRegex, cancellation.Token).ConfigureAwait(false))?.Success ?? false)
                    {
                        return Result.Ok;
                    }
                }
            }

            // Reached only when every attempt failed to write or saw no prompt in time.
            return Result.Timeout;
        }
    }
}
