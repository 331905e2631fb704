/*
 * Turns a five-field reply into four flags and a retry count. Any other field count throws
 * ArgumentOutOfRangeException, and each of the first four fields counts as true only when it is
 * exactly "1" under ordinal comparison.
 */
using System;

namespace UI.Core.Communication
{
    public sealed class KeywordInfo
    {
        public KeywordInfo(string[] strings)
        {
            if (strings.Length != 5)
            {
                throw new ArgumentOutOfRangeException();
            }

            ResultSuccess = string.Equals(strings[0], "1", StringComparison.Ordinal);
            IsSecured = string.Equals(strings[1], "1", StringComparison.Ordinal);
            IsAuthorized = string.Equals(strings[2], "1", StringComparison.Ordinal);
            IsLocked = string.Equals(strings[3], "1", StringComparison.Ordinal);

            var retryLeft = 0;
            // RetryLeft is set only when the fifth field parses as an int and otherwise stays 0;
            // for example {"1","0","1","0","3"} gives success, not secured, authorized, not
            // locked, three retries.
            if (int.TryParse(strings[4], out retryLeft))
            {
                RetryLeft = retryLeft;
            }
        }

        public bool ResultSuccess { get; set; }
        public bool IsSecured { get; set; }
        public bool IsAuthorized { get; set; }
        public bool IsLocked { get; set; }
        public int RetryLeft { get; set; }
    }
}
