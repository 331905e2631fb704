/*
 * An exception carrying a fixed message for a failed flashing operation.
 */
using System;

namespace Jalterex.FirmwareUpdater
{
    public sealed class FlashOperationFailedException : Exception
    {
        public FlashOperationFailedException()
            : base("Flashing operation has failed.")
        {
        }
    }
}
