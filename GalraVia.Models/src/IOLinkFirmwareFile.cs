/*
 * Maps the root and MetaInfo element of an IO-Link firmware XML document for XmlSerializer, so the
 * fwRevision attribute can be read.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GalraVia.Models
{
    [XmlRoot(ElementName = "IOLinkFWData", Namespace = "http://www.io-link.com/iolfw/2016", IsNullable = false)]
    public class IOLinkFirmwareFile
    {
        /// <summary>
        /// MetaInfo stays null if the element is missing.
        /// </summary>
        [XmlElement(ElementName = "MetaInfo", Namespace = "http://www.io-link.com/iolfw/2016", IsNullable = true)]
        public IOLinkFirmwareFileMetaInfo MetaInfo { get; set; }
    }

    public class IOLinkFirmwareFileMetaInfo
    {
        [XmlAttribute(AttributeName = "fwRevision", Form = XmlSchemaForm.Qualified)]
        public string FwRevision { get; set; }
    }
}
