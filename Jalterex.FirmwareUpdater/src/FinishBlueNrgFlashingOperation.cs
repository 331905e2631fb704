/*
 * Completes a BlueNRG image transfer. It waits for the device's @asset_img_ymodem status line and
 * requires the result word to contain "done". It then reboots the asset and polls its info until
 * the reported code version equals the container's version. A missing status line, a result
 * without "done", an unparseable info reply or no matching version all end in Error; Timeout is
 * never returned.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Jalterex.Firmware;

namespace Jalterex.FirmwareUpdater
{
    internal class FinishBlueNrgFlashingOperation : Operation<FinishBlueNrgFlashingOperation.Result>
    {
        private readonly FrameContainer _container;
        
        private const int GetInfoRetry = 30;
        private const string ResetBlueNrgRequest = "asset reboot\r";
        private const string BlueNrgInfoRequest = "asset info\r";
        private const int WaitForResponseTmo = 10_000;
        private readonly Regex _assetImgRegex = new Regex(@"@asset_img_ymodem:(?<result>\w+)");
        private readonly Regex _blueNrgInfoRegex = new Regex(@"Code Version:(?<major>\d+).(?<minor>\d+).(?<build>\d+)");

        public FinishBlueNrgFlashingOperation(FrameContainer container)
        {
            _container = container;
        }
        
        public enum Result
        {
            Ok,
            Timeout,
            Error
        }

        public override async Task<Result> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            // Waits up to WaitForResponseTmo (10 s) for the status line.
            var match = await PortReadRegexAsync
                .ReadRegexAsync(port, _assetImgRegex, WaitForResponseTmo, cancellationToken)
                .ConfigureAwait(false);

            if (!match.Success)
            {
                return Result.Error;
            }

            var result = match.Groups["result"].ToString();
            // A substring test rather than equality, so any result word that contains "done"
            // passes.
            if (!result.Contains("done"))
            {
                return Result.Error;
            }

            if (!await RestartBlueNrg(port, cancellationToken))
            {
                return Result.Error;
            }

            return Result.Ok;
        }

        private async Task<bool> RestartBlueNrg(IPort port, CancellationToken cancellationToken)
        {
            await PortWriteStringAsync
                .WriteStringAsync(port, ResetBlueNrgRequest, cancellationToken)
                .ConfigureAwait(false);

            // A short pause after the reboot request, before polling begins.
            await Task.Delay(200, cancellationToken).ConfigureAwait(false);

            // Up to 30 info requests, each waiting up to 10 s for a reply. A reply without "Code
            // Version:", or with a different version, moves on to the next try. E.g. for a
            // container at 2.1.5, "Code Version:2.1.4" keeps polling and "Code Version:2.1.5"
            // returns true.
            for (var i = 0; i < GetInfoRetry; ++i)
            {
                await PortWriteStringAsync
                    .WriteStringAsync(port, BlueNrgInfoRequest, cancellationToken)
                    .ConfigureAwait(false);

                var response = await PortReadStringAsync
                    .ReadStringAsync(port, WaitForResponseTmo, cancellationToken);

                if (response.Contains("Code Version:"))
                {
                    var match = _blueNrgInfoRegex.Match(response);
                    // The marker text was seen but not in major.minor.build form, so polling stops
                    // with failure instead of retrying.
                    if (!match.Success)
                    {
                        return false;
                    }

                    var majorVersion = int.Parse(match.Groups["major"].ToString());
                    var minorVersion = int.Parse(match.Groups["minor"].ToString());
                    var buildVersion = int.Parse(match.Groups["build"].ToString());

                    if (_container.Version.Major == majorVersion &&
                        _container.Version.Minor == minorVersion &&
                        _container.Version.Build == buildVersion)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
