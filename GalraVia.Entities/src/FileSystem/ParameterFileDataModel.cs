/*
 * Contents of a parameter file for XML serialization: device identity, parameter key and value
 * pairs, and error reaction lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using GalraVia.Shared.Enums;
using GalraVia.SharedModels;

namespace GalraVia.Entities.FileSystem
{
    public class ParameterFileDataModel
    {
        public ParameterFileDataModel()
        {
            Parameters = new List<ParameterDataPair>();
        }

        /// <summary>
        /// XmlSerializer skips this, so the file name never goes into or comes from the XML.
        /// </summary>
        [XmlIgnore]
        public string Filename { get; set; }

        public int? Moduletype { get; set; }

        public List<ParameterDataPair> Parameters { get; set; }

        /// <summary>
        /// Unlike Parameters, this list is not created by the constructor, so it is null until
        /// assigned.
        /// </summary>
        public List<ErrorReactionData> ErrorReactions { get; set; }

        public List<ErrorReactionData> ProductionErrorReactions { get; set; }

        public string FW { get; set; }

        public string DeviceCode { get; set; }
        public int DeviceId { get; set; }
        public int VendorId { get; set; }
        public bool IsIOLinkDevice { get; set; }
        public ProgramMode? ProgramMode { get; set; }
        public long? CustomerAreaId { get; set; }
        public string CustomerAreaName { get; set; }
    }
}
