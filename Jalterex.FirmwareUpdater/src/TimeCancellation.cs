/*
 * A cancellation token that cancels itself after a set number of milliseconds, or when disposed,
 * whichever comes first. The one-shot timer and Dispose both lead to the guarded Dispose(bool).
 * That method cancels the source and releases the timer, registration and source just once.
 * Because disposing cancels the token, a using block ends with its token cancelled.
 */
using System;
using System.Threading;

namespace Jalterex.FirmwareUpdater
{
    public sealed class TimeCancellation : IDisposable
    {
        private int _disposed;

        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly System.Threading.Timer _timer;
        private CancellationToken _cancellationToken;
        private CancellationTokenRegistration _registration;

        public static TimeCancellation FromTimeSpan(TimeSpan timeout)
        {
            // Converts to whole milliseconds and drops any fraction, so 1.9 ms becomes 1.
            return new TimeCancellation((int)(timeout.Ticks / TimeSpan.TicksPerMillisecond));
        }

        public static TimeCancellation FromMilliseconds(int milliseconds)
        {
            return new TimeCancellation(milliseconds);
        }

        private TimeCancellation(int timeout)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            // A period of Infinite makes the timer fire once; a timeout of Timeout.Infinite never
            // fires, leaving Dispose as the only way to cancel.
            _timer = new System.Threading.Timer(x => ((TimeCancellation)x).OnTimerCallback(), this, timeout, Timeout.Infinite);

            // When the token is cancelled, including by Cancel inside Dispose, this callback calls
            // Dispose again, which the guard turns into a no-op.
            _registration = _cancellationToken.Register(x => ((TimeCancellation)x).OnCancellation(), this, false);
        }

        public CancellationToken Token => _cancellationToken;

        private void OnTimerCallback()
        {
            Dispose(true);
        }

        private void OnCancellation()
        {
            Dispose(true);
        }

        ~TimeCancellation()
        {
            Dispose(false);
        }

        public void Dispose() => Dispose(true);

        private void Dispose(bool isDisposing)
        {
            // Only the first caller, whether timer, callback, user or finalizer, gets past this
            // exchange and runs the cleanup.
            if (Interlocked.Exchange(ref _disposed, 1) == 1)
            {
                return;
            }

            if (isDisposing)
            {
                GC.SuppressFinalize(this); // only suppress finalize on disposure
            }

            try
            {
                if (!_cancellationToken.IsCancellationRequested)
                {
                    _cancellationTokenSource.Cancel();
                }
            }
            finally
            {
                _timer.Dispose();
                _registration.Dispose();
                _cancellationTokenSource.Dispose();
            }
        }
    }
}
