/*
 * Each Raise method invokes its event only when a handler is attached, so raising with no
 * subscribers does nothing. Started and Finished carry no data, while the per-step events all
 * carry the FlashOperationState of the step they concern.
 */
using System;

namespace Jalterex.FirmwareUpdater.Events
{
    /// <summary>
    /// What a flashing run reports: the run's start and end, and each step's start, progress and
    /// outcome.
    /// </summary>
    public sealed class FlashOperationEvents
    {
        public event Action Started;

        public event Action<FlashOperationState> Start;

        /// <summary>
        /// Passes the step, then the index and count exactly as the caller hands them in.
        /// </summary>
        public event Action<FlashOperationState, int, int> Progress;

        public event Action<FlashOperationState> Completed;

        public event Action<FlashOperationState> Failed;

        /// <summary>
        /// Besides the step, hands over the exception raised during it.
        /// </summary>
        public event Action<FlashOperationState, Exception> Error;

        public event Action Finished;

        public void RaiseStarted() => Started?.Invoke();

        public void RaiseStart(FlashOperationState state) => Start?.Invoke(state);

        public void RaiseProgress(FlashOperationState state, int index, int count) => Progress?.Invoke(state, index, count);

        public void RaiseCompleted(FlashOperationState state) => Completed?.Invoke(state);

        public void RaiseFailed(FlashOperationState state) => Failed?.Invoke(state);

        public void RaiseError(FlashOperationState state, Exception exception) => Error?.Invoke(state, exception);

        public void RaiseFinished() => Finished?.Invoke();
    }
}
