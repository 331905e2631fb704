/*
 * Puts a device into its UART bootloader, retrying for up to a caller-given number of rounds. Each
 * round waits 200 ms, opens the port and sends the boot-mode command. It then waits in a way that
 * depends on port.DeviceType and looks for the bootloader's "CCCC" prompt for up to 10 s. If the
 * port fails to open, the operation ends at once with Error; running out of rounds gives Timeout.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Jalterex.FirmwareUpdater
{
    internal class EnterBootModeOperation : Operation<EnterBootModeOperation.Result>
    {
        protected readonly int _retryCount;

        public EnterBootModeOperation(int retryCount)
        {
            _retryCount = retryCount;
        }

        public override async Task<Result> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            var retryAttempt = 0;
            // With a retry count of zero or less the loop never runs and the result is Timeout.
            while (retryAttempt < _retryCount)
            {
                await Task.Delay(200, cancellationToken).ConfigureAwait(false);

                if (!await PortOpenAsync.OpenAsync(port, cancellationToken).ConfigureAwait(false))
                {
                    return Result.Error;
                }

                // A failed command write skips straight to the next round without reading
                // anything.
                if (await EnterBootMode(port, cancellationToken).ConfigureAwait(false))
                {
                    await Task.Delay(200, cancellationToken).ConfigureAwait(false);

                    switch (port.DeviceType)
                    {
                        case DeviceType.TM:
                            {
                                // TM devices get a fixed 10 s pause, after which the regex read
                                // below looks for the prompt.
                                await Task.Delay(10000, cancellationToken).ConfigureAwait(false);

                                break;
                            }

                        case DeviceType.FMB:
                            {
                                // FMB output is scanned as it arrives. A prompt seen here succeeds
                                // at once. The bootloader banner without a prompt reopens the port
                                // and falls through to the regex read below.
                                if (!await WaitForBootloaderStart(port, cancellationToken))
                                    break;

                                return Result.Ok;
                            }

                        default:
                            {
                                // Other types, TSM included, have the port closed and reopened
                                // (about 10 s) before the prompt is read.
                                await ReopenPort(port, cancellationToken);
                                break;
                            }
                    }

                    // A fresh 10 s token bounds the prompt wait; the caller's token is not linked
                    // to it.
                    using (var cancellation = TimeCancellation.FromMilliseconds(10000))
                    {
                        // A null read result counts the same as no match.
                        if ((await PortReadRegexAsync.ReadRegexAsync(port, BootStartRegex, cancellation.Token).ConfigureAwait(false))?.Success ?? false)
                        {
                            return Result.Ok;
                        }
                    }
                }

                retryAttempt++;
            }

            return Result.Timeout;
        }

        /// <summary>
        /// Every chunk read is appended, so a marker split across two reads still matches. The
        /// prompt is checked before the banner, so a buffer holding both returns true. The loop has
        /// no exit other than one of the two markers or an exception from the read.
        /// </summary>
        protected async Task<bool> WaitForBootloaderStart(IPort port, CancellationToken cancellationToken)
        {
            const string bootStartString = "Starting local bootloader...";
            const string magicNumberString = "CCCC";

            var buffer = new StringBuilder();

            while (true)
            {
                string msg = await PortReadStringAsync.ReadStringAsync(port, cancellationToken).ConfigureAwait(false);

                if (msg != null)
                {
                    buffer.Append(msg);

                    if (buffer.ToString().Contains(magicNumberString))
                    {
                        return true;
                    }

                    if (buffer.ToString().Contains(bootStartString))
                    {
                        break;
                    }
                }
            }

            await ReopenPort(port, cancellationToken);

            return false;
        }

        protected static async Task ReopenPort(IPort port, CancellationToken cancellationToken)
        {
            // Close, then a 10 s pause, then open; the result of the open is not checked here.
            await PortCloseAsync.CloseAsync(port, cancellationToken).ConfigureAwait(false);
            await Task.Delay(10000, cancellationToken).ConfigureAwait(false);
            await PortOpenAsync.OpenAsync(port, cancellationToken).ConfigureAwait(false);
        }

        private static async Task<bool> EnterBootMode(IPort handler, CancellationToken cancellationToken)
        {
            // TSM devices take a protocol sentence and all others a text command; both writes are
            // passed 10000 as their timeout argument.
            if (handler.DeviceType == DeviceType.TSM)
            {
                return await PortWriteStringAsync.WriteStringAsync(handler, "$SMRST,0,AAEE\r\n", 10000, cancellationToken).ConfigureAwait(false);
            }

            return await PortWriteStringAsync.WriteStringAsync(handler, ".run_uart_boot_mode\r\n", 10000, cancellationToken).ConfigureAwait(false);
        }

        protected static readonly Regex BootStartRegex = new Regex("CCCC", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public enum Result
        {
            Ok,
            Timeout,
            Error
        }
    }
}
