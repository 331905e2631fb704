/*
 * Wraps one flash stage in a fixed event sequence: Start, then Completed if the delegate returns
 * true, Failed if it returns false, or Error if it throws. Exceptions never leave these methods
 * and are turned into a false result. The generic overload passes a caller-chosen value to the
 * delegate, as FlashOperation does with ports and tuples.
 */
using System;
using System.Threading.Tasks;

using Jalterex.FirmwareUpdater.Events;

namespace Jalterex.FirmwareUpdater
{
    internal static class FlashOperationEventsExecute
    {
        public static async Task<bool> Execute(this FlashOperationEvents events, FlashOperationState state, Func<Task<bool>> execute)
        {
            events.RaiseStart(state);

            try
            {
                // Start is raised before the delegate runs, so even a synchronous throw from
                // execute is reported as Error.
                var result = await execute().ConfigureAwait(false);

                if (result)
                {
                    events.RaiseCompleted(state);
                }
                else
                {
                    events.RaiseFailed(state);
                }

                return result;
            }
            catch (Exception ex)
            {
                events.RaiseError(state, ex);

                return false;
            }
        }

        public static async Task<bool> Execute<T>(this FlashOperationEvents events, FlashOperationState state, Func<T, Task<bool>> execute, T parameters)
        {
            events.RaiseStart(state);
            try
            {
                var result = await execute(parameters).ConfigureAwait(false);
                if (result)
                {
                    events.RaiseCompleted(state);
                }
                else
                {
                    events.RaiseFailed(state);
                }

                return result;
            }
            catch (Exception ex)
            {
                events.RaiseError(state, ex);

                return false;
            }
        }
    }
}
