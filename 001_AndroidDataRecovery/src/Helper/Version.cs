/*
 * XmlSerializer mapping for a version history document: a Versions root holding repeated Version
 * elements, each with build attributes and a list of feature strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Android_Data_Recovery.Helper
{
    [XmlRoot("Versions")]
    public class Versions
    {
        /// <summary>
        /// With no wrapper element, each Version element sits directly under Versions.
        /// </summary>
        [XmlElement("Version")]
        public List<Version> VersionList { get; set; }
    }

    public class Version
    {
        [XmlAttribute("BuildNumber")]
        public string BuildNumber { get; set; }

        [XmlAttribute("BuildTime")]
        public string BuildTime { get; set; }

        /// <summary>
        /// 特征
        /// </summary>
        [XmlElement("Features")]
        public List<string> Features { get; set; }
    }
}
