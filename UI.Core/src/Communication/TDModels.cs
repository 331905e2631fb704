/*
 * Models for Bluetooth control replies: the abstract base carries the command and subcommand
 * numbers, and each subclass adds one payload, namely a success flag, a scan running flag, an
 * integer pairing state or a list of devices.
 */
using System.Collections.Generic;

namespace UI.Core.Communication
{
    public abstract class BluetoothControlInfo 
    {
        public int Cmd { get; set; }
        public int Subcmd { get; set; }

        protected BluetoothControlInfo(int cmd,int subcmd)
        {
            Cmd = cmd;
            Subcmd = subcmd;
        }
    }

    public class BluetoothControlInfoDefault : BluetoothControlInfo
    {
        public bool Success { get; set; }

        public BluetoothControlInfoDefault(int cmd, int subcmd, bool success) : base(cmd, subcmd)
        {
            Success = success;
        }
    }

    public class BluetoothControlInfoScanState : BluetoothControlInfo
    {
        public bool Running { get; set; }

        public BluetoothControlInfoScanState(int cmd, int subcmd, bool running) : base(cmd, subcmd)
        {
            Running = running;
        }
    }

    public class BluetoothControlInfoPairingState : BluetoothControlInfo
    {
        public int State { get; set; }

        public BluetoothControlInfoPairingState(int cmd, int subcmd, int state) : base(cmd, subcmd)
        {
            State = state;
        }
    }

    public class BluetoothControlInfoDevList : BluetoothControlInfo
    {
        public Dictionary<string, string> List { get; set; }

        public BluetoothControlInfoDevList(int cmd, int subcmd) : base(cmd, subcmd)
        {
            // List starts empty rather than null, so entries can be added straight after
            // construction; keys are unique, and Add with a key already present throws.
            List = new Dictionary<string, string>();
        }
    }
}
