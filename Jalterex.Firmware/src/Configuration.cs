/*
 * Maps the XML update configuration: a Configuration root holding Package elements, each with a
 * path, an error id and a version range kept as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Jalterex.Firmware
{
    [XmlRoot]
    public sealed class Package
    {
        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public int ErrorId { get; set; }

        [XmlAttribute]
        public string Min { get; set; }

        [XmlAttribute]
        public string Max { get; set; }

        /// <summary>
        /// A missing or unparsable Min or Max yields version 0.0 instead of throwing.
        /// </summary>
        [XmlIgnoreAttribute]
        public Version MinVersion => Version.TryParse(Min, out var val) ? val : new Version(0, 0);

        [XmlIgnoreAttribute]
        public Version MaxVersion => Version.TryParse(Max, out var val) ? val : new Version(0, 0);
    }


    [XmlRoot("Configuration")]
    public sealed class UpdateConfiguration
    {
        public UpdateConfiguration()
        {
            // Created here so that a document with no Package elements still gives an empty list.
            Packages = new List<Package>();
        }

        [XmlElement("Package")]
        public List<Package> Packages { get; set; }
    }
}
