/*
 * Asks the device whether it would accept the firmware in a container. It opens the port and sends
 * a cfg_updquery line built from the container's device id, version and spec id. It then waits up
 * to 5 s for an <UPDQUERY> reply and maps the numeric code onto Result. No reply gives Timeout,
 * and a port that fails to open gives Error.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Jalterex.Firmware;

namespace Jalterex.FirmwareUpdater
{
    public sealed class QueryUpdateOperation : Operation<QueryUpdateOperation.Result>
    {
        private readonly FrameContainer _container;

        public QueryUpdateOperation(FrameContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Matches e.g. "&lt;UPDQUERY&gt;:-6\r", capturing -6; the code must be followed by CR or
        /// LF.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"\<UPDQUERY\>\:(?<Result>-?\d+)[\r\n]", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public enum Result
        {
            Timeout = -1,
            Ok = 0,
            WrongDeviceId = 1,
            WrongVersion = 2,
            WrongSpecId = 3,
            Error = 4
        }
        
        public override async Task<Result> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            using (var cancellation = TimeCancellation.FromMilliseconds(5000))
            {
                // Opening and closing use the caller's token with 1000; only the exchange itself
                // is bound by the 5 s token.
                if (!await port.OpenAsync(1000, cancellationToken).ConfigureAwait(false))
                {
                    return Result.Error;
                }

                var query = FormatQuery(_container);

                Match match;
                try
                {
                    match = await PortExecuteAsync.ExecuteAsync(port, $"{query}\r\n", Regex, cancellation.Token).ConfigureAwait(false);
                }
                finally
                {
                    // The port is closed before the answer is parsed, whatever the outcome, even
                    // when the exchange throws.
                    await port.CloseAsync(1000, cancellationToken).ConfigureAwait(false);
                }

                if (match == null)
                {
                    return Result.Timeout;
                }

                // Device codes map as 0 to Ok, -5, -6 and -8 to the three mismatch cases, and any
                // other number to Error, so the enum values are not the codes sent by the device.
                var result = int.Parse(match.Groups["Result"].Value, CultureInfo.InvariantCulture);

                switch (result)
                {
                    case 0:
                        return Result.Ok;

                    case -5:
                        return Result.WrongDeviceId;

                    case -6:
                        return Result.WrongVersion;

                    case -8:
                        return Result.WrongSpecId;

                    default:
                        return Result.Error;
                }
            }
        }

        private static string FormatQuery(FrameContainer container)
        {
            // Missing values fall back to an empty Version, id -1 and spec 0. A default Version
            // has Build -1, which the clamps below print as 00.
            var version = container.Version ?? new Version();
            var id = container.DeviceId ?? -1;
            var specId = container.SpecId ?? 0;

            // E.g. id 123, version 1.2.3 and spec 0 give ":cfg_updquery:123,01.02.03", and spec 7
            // appends ",7". Each version part is printed with at least two digits, and a negative
            // part prints as 00.
            var result = new StringBuilder()
                .Append(":cfg_updquery:")
                .AppendFormat("{0},", id)
                .AppendFormat("{0:00}", version.Major > 0 ? version.Major : 0)
                .Append(".")
                .AppendFormat("{0:00}", version.Minor > 0 ? version.Minor : 0)
                .Append(".")
                .AppendFormat("{0:00}", version.Build > 0 ? version.Build : 0);

            // Spec id 0 means no spec field is sent at all.
            if (specId != 0)
            {
                result = result.AppendFormat(",{0}", specId);
            }

            return result.ToString();
        }
    }
}
