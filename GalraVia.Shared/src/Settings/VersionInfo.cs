/*
 * XmlSerializer skips Version, and VersionString carries it instead; setting "1.2.3" parses to
 * Version 1.2.3, and a null or malformed string throws.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalraVia.Shared.Settings
{
   public class VersionInfo
    {
        [XmlIgnore]
        public Version Version { get; set; }
        [DataMember]
        public string PatchNotes { get; set; }

        [DataMember]
        public string VersionString
        {
            get
            {
                return Version?.ToString();
            }
            set
            {
                Version = new Version(value);
            }
        }
    }
}
