/*
 * Holds the inputs for one firmware update. The image path and IMEI are fixed at construction,
 * while the firmware version and the minification and BlueNRG flags stay settable afterwards.
 */
using System;

namespace Jalterex.Firmware
{
    public sealed class FirmwareConfiguration
    {
        public string FilePath { get; }


        public string IMEI { get; }


        public Version FirmwareVersion { get; set; }


        public bool SupportXimMinification { get; set; }


        public bool BlueNrg { get; set; }


        /// <summary>
        /// blueNrg defaults to false.
        /// </summary>
        public FirmwareConfiguration(string path, string imei, Version firmwareVersion, bool supportXimMinification, bool blueNrg = false)
        {
            FilePath = path;
            IMEI = imei;
            FirmwareVersion = firmwareVersion;
            SupportXimMinification = supportXimMinification;
            BlueNrg = blueNrg;
        }
    }
}
