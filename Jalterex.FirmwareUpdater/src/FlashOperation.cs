/*
 * Drives a whole firmware flash over one port and reports each stage through FlashOperationEvents.
 * It opens the port and identifies the device to set the port's device type. Then it splits the
 * file into packets, enters the matching boot mode, and sends the header packet, the data packets,
 * an end-of-transmission byte and finally the last packet. Standard firmware then has the port
 * closed and waits for the device to reappear; BlueNRG firmware instead waits for the asset to
 * confirm its new version. _packets is shared state written by CreatePackets and read by every
 * transmit step, so packets must be created first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using Jalterex.Firmware;
using Jalterex.FirmwareUpdater.Events;

namespace Jalterex.FirmwareUpdater
{
    public sealed class FlashOperation : Operation<bool>
    {
        private readonly FlashOperationEvents _events;
        private readonly FlashType _flashType;
        private readonly string _filename;
        private readonly FrameContainer _container;

        /// <summary>
        /// Written by CreatePackets. Element 0 is the header, the last element is sent after
        /// end-of-transmission, and the elements between are data.
        /// </summary>
        private IList<PacketBuffer> _packets;

        public FlashOperation(string filename, FrameContainer container, FlashOperationEvents events, FlashType flashType)
        {
            _filename = filename ?? throw new ArgumentNullException(nameof(filename));
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _events = events ?? throw new ArgumentNullException(nameof(events));
            _flashType = flashType;
        }

        [DebuggerStepThrough]
        private Task<bool> TryOpen(IPort handler)
        {
            // The lambda ignores its argument and opens the captured handler.
            return _events.Execute(FlashOperationState.OpenPort, x => PortOpenAsync.OpenAsync(handler), handler);
        }

        [DebuggerStepThrough]
        private Task<bool> TryCreatePackets(IPort handler)
        {
            // Cleared first so that a failed build leaves no packets from an earlier run.
            _packets = null;
            // The tuple carries this instance and the port into the delegate, which calls
            // CreatePackets synchronously and wraps its result in a completed task.
            return _events.Execute(FlashOperationState.CreatePackets, x => Task.FromResult(x.Item1.CreatePackets(x.Item2)), (this, handler));
        }

        private bool CreatePackets(IPort handler)
        {
            // Packet layout depends on the device type, which TryExecute sets on the port before
            // this runs.
            var packets = PacketBuffer.FromFile(handler.DeviceType, _filename, _container.Image);

            _packets = packets;

            // A null or empty list fails the stage, though _packets still holds whatever was
            // returned.
            return packets != null && packets.Count > 0;
        }

        [DebuggerStepThrough]
        private Task<bool> TryEnterBootMode(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            return _events.Execute(FlashOperationState.EnterBootMode, async x =>
            {
                // Four boot-mode rounds; only Ok counts as success, so Timeout and Error both fail
                // the stage.
                var enterBootModeOperation = new EnterBootModeOperation(4);

                var enterBootModeResult = await PortExecuteAsync
                    .ExecuteAsync(x, enterBootModeOperation, timeout, cancellationToken)
                    .ConfigureAwait(false);

                return enterBootModeResult == EnterBootModeOperation.Result.Ok;
            }, handler);
        }

        [DebuggerStepThrough]
        private Task<bool> TryEnterBlueNrgBootMode(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            return _events.Execute(FlashOperationState.EnterBootMode, async x =>
            {
                // The BlueNRG entry is reported under the same EnterBootMode stage as the standard
                // path.
                var enterBootModeOperation = new BlueNrgEnterBootModeOperation(4);

                var enterBootModeResult = await PortExecuteAsync
                    .ExecuteAsync(x, enterBootModeOperation, timeout, cancellationToken)
                    .ConfigureAwait(false);

                return enterBootModeResult == EnterBootModeOperation.Result.Ok;
            }, handler);
        }

        [DebuggerStepThrough]
        private Task<bool> TryTransmitHeader(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            // The header must be answered by ACK followed by 'C' before any data is sent.
            var transmitPacketOperation = new TransmitPacketOperation(_packets[0], PacketOperationResult.AckWithC);

            return _events.Execute(FlashOperationState.Header, 
                x => PortExecuteAsync.ExecuteAsync(x.Item1, x.Item2, timeout, cancellationToken), (handler, transmitPacketOperation));
        }

        private async Task<bool> TryTransmitData(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            _events.RaiseStart(FlashOperationState.Transmit);

            try
            {
                var packets = _packets;

                // Data packets are indexes 1 to Count-2. With 5 packets, packetEndIndex is 4,
                // packets 1, 2 and 3 are sent, packetCount is 3, and progress is reported as 0, 1
                // and 2 of 3.
                var packetEndIndex = packets.Count - 1;
                var packetCount = packetEndIndex - 1;
                // With fewer than three packets no data packet is sent, and the stage still
                // completes.
                for (var packetIndex = 1; packetIndex < packetEndIndex; packetIndex++)
                {
                    if (!await PortExecuteAsync.ExecuteAsync(
                        handler,
                        new TransmitPacketOperation(packets[packetIndex], PacketOperationResult.Ack),
                        timeout,
                        cancellationToken)
                        .ConfigureAwait(false))
                    {
                        // A packet without an acknowledgement stops the transfer at once; no
                        // resend is tried.
                        _events.RaiseFailed(FlashOperationState.Transmit);

                        return false;
                    }

                    _events.RaiseProgress(FlashOperationState.Transmit, packetIndex - 1, packetCount);
                }

                _events.RaiseCompleted(FlashOperationState.Transmit);

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions, cancellation included, become an Error event and a false result
                // instead of escaping.
                _events.RaiseError(FlashOperationState.Transmit, ex);

                return false;
            }
        }

        [DebuggerStepThrough]
        private Task<bool> TryTransmitEndOfTransmission(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            var operation = new TransmitEndOfTransmissionOperation();

            return _events.Execute(FlashOperationState.EndOfTransmission, 
                x => PortExecuteAsync.ExecuteAsync(x, operation, timeout, cancellationToken), handler);
        }

        [DebuggerStepThrough]
        private Task<bool> TryTransmitLastPacket(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            // The final packet goes out only after the end-of-transmission byte has been
            // acknowledged.
            var transmitPacketOperation = new TransmitPacketOperation(_packets[_packets.Count - 1], PacketOperationResult.Ack);

            return _events.Execute(FlashOperationState.LastPacket,
                x => PortExecuteAsync.ExecuteAsync(x.Item1, x.Item2, timeout, cancellationToken), (handler, transmitPacketOperation));
        }

        [DebuggerStepThrough]
        private Task<bool> TryClose(IPort handler)
        {
            return _events.Execute(FlashOperationState.ClosePort, async x =>
            {
                await PortCloseAsync.CloseAsync(x).ConfigureAwait(false);
                return true;
            }, handler);
        }

        [DebuggerStepThrough]
        private Task<bool> TryWaitForPortArrival(IPort port, Device device, CancellationToken cancellationToken)
        {
            return _events.Execute(FlashOperationState.WaitForRestart, async x =>
            {
                try
                {
                    // A 5 s pause comes before the search for the restarted device. Any exception,
                    // cancellation included, counts as the device not having arrived.
                    await Task.Delay(5000, x.Item3).ConfigureAwait(false);
                    return (await WaitForDeviceOperator.WaitForDeviceAsync(x.Item1, x.Item2, x.Item3).ConfigureAwait(false)) != null;
                }
                catch
                {
                    return false;
                }
            }, (port, device, cancellationToken));
        }
        
        [DebuggerStepThrough]
        private Task<bool> TryFinishBlueNrgFlashing(IPort handler, int timeout, CancellationToken cancellationToken)
        {
            // Reported under the WaitForRestart stage, the same stage the standard path uses for
            // its restart wait.
            return _events.Execute(FlashOperationState.WaitForRestart, async x =>
            {
                var operation = new FinishBlueNrgFlashingOperation(_container);

                var result = await PortExecuteAsync
                    .ExecuteAsync(x, operation, timeout, cancellationToken)
                    .ConfigureAwait(false);

                return result == FinishBlueNrgFlashingOperation.Result.Ok;
            }, handler);
        }

        public override async Task<bool> TryExecute(IPort port, int timeout, CancellationToken cancellationToken)
        {
            try
            {
                _events.RaiseStarted();
                if (!await TryOpen(port).ConfigureAwait(false))
                {
                    return false;
                }

                // Fetch device info to get device type.
                var device = await WaitForDeviceOperator.WaitForDeviceAsync(port, null, cancellationToken).ConfigureAwait(false);
                // If no device is found, the flash ends before any packets are built.
                if (device == null)
                {
                    return false;
                }

                // Set port device type based on device info.
                port.SetDeviceType(device.Type);

                if (!await TryCreatePackets(port).ConfigureAwait(false))
                {
                    return false;
                }
                
                if (_flashType == FlashType.BlueNrgFirmware)
                {
                    if (!await TryEnterBlueNrgBootMode(port, -1, cancellationToken).ConfigureAwait(false))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!await TryEnterBootMode(port, -1, cancellationToken).ConfigureAwait(false))
                    {
                        return false;
                    }
                }
                
                // These stages are passed -1 as timeout. The packet and end-of-transmission
                // operations bound their replies with their own 20 s limits instead.
                if (!await TryTransmitHeader(port, -1, cancellationToken).ConfigureAwait(false))
                {
                    return false;
                }

                if (!await TryTransmitData(port, -1, cancellationToken).ConfigureAwait(false))
                {
                    return false;
                }

                if (!await TryTransmitEndOfTransmission(port, -1, cancellationToken).ConfigureAwait(false))
                {
                    return false;
                }

                if (!await TryTransmitLastPacket(port, -1, cancellationToken).ConfigureAwait(false))
                {
                    return false;
                }

                // BlueNRG firmware is confirmed over the same open port; other firmware has the
                // port closed before the wait for the device to reappear.
                if (_flashType == FlashType.BlueNrgFirmware)
                {
                    // A timeout of 1 is passed here; the finish operation uses its own 10 s waits.
                    if (!await TryFinishBlueNrgFlashing(port, 1, cancellationToken).ConfigureAwait(false))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!await TryClose(port).ConfigureAwait(false))
                    {
                        return false;
                    }

                    if (!await TryWaitForPortArrival(port, device, cancellationToken).ConfigureAwait(false))
                    {
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions. On the standard
                // path this closes the port a second time after TryClose.
                await PortCloseAsync.CloseAsync(port).ConfigureAwait(false);
                _events.RaiseFinished();
            }
        }
    }
}
