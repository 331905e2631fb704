// Stand-in for a tracking device at the far end of a port: the device is a host that is not
// here. It implements IPort and answers from its own settings and from what it is sent: identity,
// the update query, the loader prompt, YMODEM reception, its restart, and the BlueNRG module's
// asset commands. A caller can read back the image it received.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jalterex.Firmware.BlueNrg;
using Jalterex.FirmwareUpdater;

namespace Stubs
{
    public sealed class DeviceStandIn : IPort
    {
        private const byte Soh = 0x01;
        private const byte Stx = 0x02;
        private const byte Eot = 0x04;
        private const string Ack = "\x06";
        private const string Nak = "\x15";

        private enum Mode
        {
            Command,
            Loader,
            BlueNrgLoader
        }

        private readonly object _lock = new object();
        private readonly Queue<byte> _output = new Queue<byte>();
        private readonly List<byte> _input = new List<byte>();
        private readonly StringBuilder _line = new StringBuilder();
        private bool _open;
        private bool _promptOnOpen;
        private Mode _mode;
        private bool _expectHeader;
        private byte _nextBlock;
        private string _fileName;
        private int _fileSize;
        private List<byte> _file;
        private Version _receivedBlueNrgVersion;
        private string _report;

        /// <summary>
        /// The version is the device's text: "MM.mm.bb" for FMB and TM, "branch.minor.major.revision"
        /// for TSM. A TSM port is a TSM port from the start; other ports learn their type.
        /// </summary>
        public DeviceStandIn(DeviceType type, string imei, string version, int deviceId, int specId)
        {
            Type = type;
            Imei = imei;
            Version = version;
            DeviceId = deviceId;
            SpecId = specId;
            DeviceType = type == DeviceType.TSM ? DeviceType.TSM : DeviceType.Unknown;
        }

        public DeviceType Type { get; }

        public string Imei { get; }

        public string Version { get; }

        public int DeviceId { get; }

        public int SpecId { get; }

        public DeviceType DeviceType { get; private set; }

        public Version BlueNrgVersion { get; private set; } = new Version(0, 0, 0);

        public string ReceivedFileName { get; private set; }

        public byte[] ReceivedImage { get; private set; }

        public void SetDeviceType(DeviceType deviceType) => DeviceType = deviceType;

        public Task<bool> OpenAsync(int timeout, CancellationToken cancellationToken)
        {
            lock (_lock)
            {
                if (!_open && _promptOnOpen)
                {
                    _promptOnOpen = false;
                    Send("CCCC");
                }

                _open = true;
            }

            return Task.FromResult(true);
        }

        public Task CloseAsync(int timeout, CancellationToken cancellationToken)
        {
            lock (_lock)
            {
                _open = false;
                _output.Clear();
            }

            return Task.CompletedTask;
        }

        public Task<bool> WriteAsync(byte[] buffer, int offset, int count, int timeout, CancellationToken cancellationToken)
        {
            lock (_lock)
            {
                if (!_open)
                {
                    return Task.FromResult(false);
                }

                foreach (var value in buffer.Skip(offset).Take(count))
                {
                    if (_mode == Mode.Command)
                    {
                        ReceiveCommandByte(value);
                    }
                    else
                    {
                        _input.Add(value);
                        ReceivePackets();
                    }
                }
            }

            return Task.FromResult(true);
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, int timeout, CancellationToken cancellationToken)
        {
            var waited = Stopwatch.StartNew();
            while (true)
            {
                lock (_lock)
                {
                    if (!_open)
                    {
                        throw new InvalidOperationException("The port is closed.");
                    }

                    // A report comes once what was sent before it has been read.
                    if (_output.Count == 0 && _report != null)
                    {
                        Send(_report);
                        _report = null;
                    }

                    if (_output.Count > 0)
                    {
                        var read = Math.Min(count, _output.Count);
                        for (var i = 0; i < read; i++)
                        {
                            buffer[offset + i] = _output.Dequeue();
                        }

                        return read;
                    }
                }

                if (timeout >= 0 && waited.ElapsedMilliseconds >= timeout)
                {
                    return 0;
                }

                await Task.Delay(5, cancellationToken).ConfigureAwait(false);
            }
        }

        private void Send(string text)
        {
            foreach (var value in Encoding.ASCII.GetBytes(text))
            {
                _output.Enqueue(value);
            }
        }

        private void ReceiveCommandByte(byte value)
        {
            if (value != '\r' && value != '\n')
            {
                _line.Append((char)value);
                return;
            }

            var command = _line.ToString();
            _line.Clear();
            if (command.Length > 0)
            {
                OnCommand(command);
            }
        }

        private void OnCommand(string command)
        {
            if (Type == DeviceType.TSM && command == "$SMSTA,0")
            {
                Send($"$SMRSP,STA,0,{Version.Replace('.', ',')}*");
            }
            else if (Type == DeviceType.TSM && command == "$SMSTA,1")
            {
                Send($"$SMRSP,STA,1,{Imei}*");
            }
            else if (Type == DeviceType.TSM && command == "$SMRST,0,AAEE")
            {
                // The device restarts into its loader; the prompt comes once the port is reopened.
                EnterLoader(Mode.Loader);
                _promptOnOpen = true;
            }
            else if (Type != DeviceType.TSM && command == ".imei")
            {
                Send($"IMEI:{Imei}\r");
            }
            else if (Type != DeviceType.TSM && command == ".ver")
            {
                Send($"VER:{Type},{Version}\r");
            }
            else if (Type != DeviceType.TSM && command == ".run_uart_boot_mode")
            {
                EnterLoader(Mode.Loader);
                Send("CCCC");
            }
            else if (command.StartsWith(":cfg_updquery:", StringComparison.Ordinal))
            {
                Send($"<UPDQUERY>:{QueryUpdate(command.Substring(":cfg_updquery:".Length).Split(','))}\r");
            }
            else if (command == "asset img_ymodem")
            {
                EnterLoader(Mode.BlueNrgLoader);
                Send("CCCC");
            }
            else if (command == "asset reboot")
            {
                BlueNrgVersion = _receivedBlueNrgVersion ?? BlueNrgVersion;
            }
            else if (command == "asset info")
            {
                Send($"Code Version:{BlueNrgVersion.Major}.{BlueNrgVersion.Minor}.{BlueNrgVersion.Build}\r\n");
            }
        }

        /// <summary>
        /// The offered id, version and spec id against the device's own: -5 for another device
        /// id, -6 for a version older than the device's, -8 for another spec id.
        /// </summary>
        private int QueryUpdate(string[] fields)
        {
            if (int.Parse(fields[0]) != DeviceId)
            {
                return -5;
            }

            if (System.Version.TryParse(Version, out var own) && System.Version.Parse(fields[1]) < own)
            {
                return -6;
            }

            var specId = fields.Length > 2 ? int.Parse(fields[2]) : 0;
            return specId != SpecId ? -8 : 0;
        }

        private void EnterLoader(Mode mode)
        {
            _mode = mode;
            _expectHeader = true;
            _input.Clear();
        }

        private void ReceivePackets()
        {
            while (_input.Count > 0)
            {
                if (_input[0] == Eot)
                {
                    _input.RemoveAt(0);
                    _expectHeader = true;
                    Send(Ack + "C");
                    continue;
                }

                var size = _input[0] == Soh ? 128 : _input[0] == Stx ? 1024 : 0;
                if (size == 0)
                {
                    _input.RemoveAt(0);
                    Send(Nak);
                    continue;
                }

                if (_input.Count < size + 5)
                {
                    return;
                }

                var packet = _input.GetRange(0, size + 5).ToArray();
                _input.RemoveRange(0, size + 5);
                var data = packet.Skip(3).Take(size).ToArray();
                var number = _expectHeader ? (byte)0 : _nextBlock;
                if (packet[1] != number || packet[2] != (byte)~number || Crc(data) != (packet[size + 3] << 8 | packet[size + 4]))
                {
                    Send(Nak);
                }
                else if (_expectHeader)
                {
                    OnHeader(data);
                }
                else
                {
                    _file.AddRange(data);
                    _nextBlock++;
                    Send(Ack);
                }
            }
        }

        private void OnHeader(byte[] data)
        {
            var fields = Encoding.ASCII.GetString(data).Split('\0');
            if (fields[0].Length == 0)
            {
                Send(Ack);
                OnTransferEnd();
                return;
            }

            _fileName = fields[0];
            _fileSize = int.Parse(fields[1].Split(' ')[0]);
            _file = new List<byte>();
            _nextBlock = 1;
            _expectHeader = false;
            Send(Ack + "C");
        }

        /// <summary>
        /// The device restarts after the transfer; the BlueNRG module first reports whether the
        /// image it received holds.
        /// </summary>
        private void OnTransferEnd()
        {
            ReceivedFileName = _fileName;
            ReceivedImage = _file.Take(_fileSize).ToArray();
            if (_mode == Mode.BlueNrgLoader)
            {
                var validator = new BlueNrgValidator(ReceivedImage);
                var valid = validator.ValidateFile();
                _receivedBlueNrgVersion = valid ? validator.Version : null;
                _report = $"@asset_img_ymodem:{(valid ? "done" : "error")}\r\n";
            }

            _mode = Mode.Command;
        }

        private static int Crc(byte[] data)
        {
            var crc = 0;
            foreach (var value in data)
            {
                crc ^= value << 8;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = ((crc << 1) ^ ((crc & 0x8000) != 0 ? 0x1021 : 0)) & 0xFFFF;
                }
            }

            return crc;
        }
    }
}
