/*
 * Defines the result value returned by firmware updates, the progress event argument, and two
 * wrappers over a native XIM minifier library. FirmwareUpdateResult is built only through static
 * factories, each fixing one result type and, for three header rejections, the matching
 * Transmission code. The two minificator classes carry identical code and differ only in which
 * native library (x86 or x64) their DllImport entries load, so the caller picks the one matching
 * the process bitness. Each minificator turns a container's image segment into a new, smaller
 * image and returns a copy of the container holding it.
 */
using Jalterex.Firmware.BlueNrg;
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;

namespace Jalterex.Firmware
{
    #region Results

    /// <summary>
    /// The result is immutable and its constructors are private, so the factory methods below are
    /// the only way to build one. Message stays null in all of them.
    /// </summary>
    public struct FirmwareUpdateResult
    {
        public readonly FirmwareUpdateResultType Type;

        /// <summary>
        /// Null unless the result came from NotAcceptedVersion, NotAcceptedDeviceId or
        /// NotAcceptedSpecId.
        /// </summary>
        public readonly Transmission? Transmission;

        public readonly string Message;

        private FirmwareUpdateResult(FirmwareUpdateResultType type)
        {
            Type = type;
            Transmission = null;
            Message = null;
        }

        private FirmwareUpdateResult(FirmwareUpdateResultType type, Transmission transmission)
        {
            Type = type;
            Transmission = transmission;
            Message = null;
        }

        public static FirmwareUpdateResult Ok()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.Ok);
        }

        /// <summary>
        /// Maps to the UpdatedFailed enum member, not to the narrower UpdatedFailedEnterUart or
        /// UpdatedFailedBuildPackets values.
        /// </summary>
        public static FirmwareUpdateResult UpdateFailed()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.UpdatedFailed);
        }

        public static FirmwareUpdateResult Cancelled()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.Canceled);
        }

        public static FirmwareUpdateResult NotAcceptedUnknown()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.NotAcceptedUnknown);
        }

        public static FirmwareUpdateResult FwUpdateMustBeExtended()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.FwUpdateMustBeExtended);
        }

        public static FirmwareUpdateResult FwNotMatch()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.FwNotMatch);
        }

        public static FirmwareUpdateResult FwUpdateNotAllowed()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.FwUpdateNotAllowed);
        }

        public static FirmwareUpdateResult InvalidImei()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.InvalidImei);
        }

        public static FirmwareUpdateResult InvalidFw()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.InvalidFw);
        }

        /// <summary>
        /// This factory and the next three produce the Uart* result types.
        /// </summary>
        public static FirmwareUpdateResult FotaRunning()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.UartFotaRunning);
        }

        public static FirmwareUpdateResult AnotherPortRunning()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.UartAnotherPortRunning);
        }

        public static FirmwareUpdateResult NoFreeSpace()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.UartNoFreeSpace);
        }

        public static FirmwareUpdateResult NoSdCard()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.UartNoSdCard);
        }

        /// <summary>
        /// Pairs the invalid-header result type with Transmission.NotAllowed.
        /// </summary>
        public static FirmwareUpdateResult NotAcceptedVersion()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.NotAcceptedInvalidHeader, Firmware.Transmission.NotAllowed);
        }

        public static FirmwareUpdateResult NotAcceptedDeviceId()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.NotAcceptedDevIdMismatch, Firmware.Transmission.DevIdMismatch);
        }

        public static FirmwareUpdateResult NotAcceptedSpecId()
        {
            return new FirmwareUpdateResult(FirmwareUpdateResultType.NotAcceptedInvalidSpecId, Firmware.Transmission.InvalidSpecId);
        }
    }
    #endregion

    #region Events

    public sealed class TransmissionEventArgs : EventArgs
    {
        /// <summary>
        /// Progress defaults to 0 when the caller passes only a state.
        /// </summary>
        public TransmissionEventArgs(TransmissionState state, int progress = 0)
        {
            State = state;
            Progress = progress;
        }

        public TransmissionState State { get; }

        public int Progress { get; }
    }

    #endregion

    public class XimMinificator32
    {
        #region Private Data

        /// <summary>
        /// The [Out] attribute on the destination array makes the marshaller return the bytes the
        /// native code writes into it.
        /// </summary>
        [DllImport(@"xim-minifier-x86", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 M2M_XIM_MinificatorVer();

        [DllImport(@"xim-minifier-x86", CallingConvention = CallingConvention.Cdecl)]
        private static extern int M2M_XIM_GetMinifiedSize(byte[] originalXimBuffer, int originalXimBufferSize);

        [DllImport(@"xim-minifier-x86", CallingConvention = CallingConvention.Cdecl)]
        private static extern int M2M_XIM_Minificator(byte[] originalXimBuffer, int originalXimBufferSize, [Out] byte[] minifiedXimBuffer, int minifiedXimBufferSize);

        #endregion

        #region XimMinificator Implementation

        /// <summary>
        /// Copies the image segment into its own array and asks the native library for the minified
        /// size. It then allocates exactly that many bytes, minifies into them, and returns a
        /// container equal to the input except for its image.
        /// </summary>
        public static FrameContainer ExtractMinifiedContainer(FrameContainer fullContainer)
        {
            // Only the segment's Count bytes are passed. For example, an array of 100 bytes with
            // offset 10 and count 50 passes 50 bytes.
            var originalBuffer = fullContainer.Image.Array;
            var dataStartOffset = fullContainer.Image.Offset;
            var image = originalBuffer.Skip(dataStartOffset).Take(fullContainer.Image.Count).ToArray();
            // The size query must come first because the destination buffer is sized from its
            // result.
            var minifiedBufferSize = M2M_XIM_GetMinifiedSize(image, image.Length);
            var minifiedBuffer = new byte[minifiedBufferSize];
            M2M_XIM_Minificator(image, image.Length, minifiedBuffer, minifiedBuffer.Length);
            // The new segment starts at 0 and spans the whole buffer.
            var segment = new ArraySegment<byte>(minifiedBuffer, 0, minifiedBufferSize);
            return new FrameContainer(fullContainer.Version, fullContainer.DeviceId, fullContainer.SpecId, segment,
                fullContainer.Devices, fullContainer.Firmwares, fullContainer.Properties, fullContainer.Frames);
        }

        #endregion
    }

    public class XimMinificator64
    {
        #region Private Data

        /// <summary>
        /// These are the same entry points as in XimMinificator32 but loaded from xim-minifier-x64,
        /// since a 64-bit process cannot load the x86 library.
        /// </summary>
        [DllImport(@"xim-minifier-x64", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 M2M_XIM_MinificatorVer();

        [DllImport(@"xim-minifier-x64", CallingConvention = CallingConvention.Cdecl)]
        private static extern int M2M_XIM_GetMinifiedSize(byte[] originalXimBuffer, int originalXimBufferSize);

        [DllImport(@"xim-minifier-x64", CallingConvention = CallingConvention.Cdecl)]
        private static extern int M2M_XIM_Minificator(byte[] originalXimBuffer, int originalXimBufferSize, [Out] byte[] minifiedXimBuffer, int minifiedXimBufferSize);

        #endregion

        #region XimMinificator Implementation

        /// <summary>
        /// Follows the same steps as XimMinificator32.ExtractMinifiedContainer.
        /// </summary>
        public static FrameContainer ExtractMinifiedContainer(FrameContainer fullContainer)
        {
            var originalBuffer = fullContainer.Image.Array;
            var dataStartOffset = fullContainer.Image.Offset;
            // Skip and Take copy only the segment's Count bytes starting at its Offset, so bytes
            // of the backing array outside the segment never reach the native call.
            var image = originalBuffer.Skip(dataStartOffset).Take(fullContainer.Image.Count).ToArray();
            var minifiedBufferSize = M2M_XIM_GetMinifiedSize(image, image.Length);
            var minifiedBuffer = new byte[minifiedBufferSize];
            M2M_XIM_Minificator(image, image.Length, minifiedBuffer, minifiedBuffer.Length);
            var segment = new ArraySegment<byte>(minifiedBuffer, 0, minifiedBufferSize);
            return new FrameContainer(fullContainer.Version, fullContainer.DeviceId, fullContainer.SpecId, segment,
                fullContainer.Devices, fullContainer.Firmwares, fullContainer.Properties, fullContainer.Frames);
        }

        #endregion
    }
}
