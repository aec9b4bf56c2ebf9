using System.Collections.Generic;

using GalraVia.Entities.Interfaces;

using GalraVia.Shared.Enums;

namespace GalraVia.Entities
{
    /// <summary>
    /// The parameter entity class.
    /// </summary>
    public class Parameter : BaseEntity, IEntityTranslation
    {
        /// <summary>
        /// One device parameter with labels in five languages, rights for each user level, IO-Link
        /// typing and flags for which files include it. Multiplicator links real and firmware
        /// values, but this class does no conversion itself.
        /// </summary>
        public Parameter()
        {
            // Every collection starts empty, so a fresh instance can be added to or enumerated
            // without a null check.
            ParameterStatements = new HashSet<ParameterStatement>();
            // Numeric allowed values go to ParameterValidValues as double and text values to
            // ParameterValidStringValues as string. Both derive from BaseParameterValidValue and
            // carry their own rights and labels.
            ParameterValidValues = new HashSet<ParameterValidValue>();
            ParameterValidStringValues = new HashSet<ParameterValidStringValue>();
            // ParameterDefaults tie this parameter to string values, and IsSetDefault marks an
            // entry as the default.
            ParameterDefaults = new HashSet<ParameterDefault>();
            // BitEncodings give labels per BitNumber of this parameter's value.
            BitEncodings = new HashSet<BitEncoding>();
            // Links to protected customer areas go through ParameterCustomerArea rows, not a
            // direct collection of areas.
            ParameterCustomerAreas = new HashSet<ParameterCustomerArea>();
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The valid data values for min max parameters
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// The unit.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// The firmware specific command phrase.
        /// </summary>
        public string CommandPhrase { get; set; }

        /// <summary>
        /// The valid data values for min max parameters
        /// </summary>
        public string ValidDataValues { get; set; }

        /// <summary>
        /// The translation de.
        /// </summary>
        public string TranslationDE { get; set; }

        /// <summary>
        /// The translation en.
        /// </summary>
        public string TranslationEN { get; set; }

        /// <summary>
        /// The translation fr.
        /// </summary>
        public string TranslationFR { get; set; }

        /// <summary>
        /// The translation es.
        /// </summary>
        public string TranslationES { get; set; }

        /// <summary>
        /// The translation it.
        /// </summary>
        public string TranslationIT { get; set; }

        /// <summary>
        /// The label additional text de.
        /// </summary>
        public string LabelAdditionalTextDE { get; set; }

        /// <summary>
        /// The label additional text en.
        /// </summary>
        public string LabelAdditionalTextEN { get; set; }

        /// <summary>
        /// The label additional text fr.
        /// </summary>
        public string LabelAdditionalTextFR { get; set; }

        /// <summary>
        /// The label additional text es.
        /// </summary>
        public string LabelAdditionalTextES { get; set; }

        /// <summary>
        /// The label additional text it.
        /// </summary>
        public string LabelAdditionalTextIT { get; set; }

        /// <summary>
        /// The XML ID if this is an IO-Link Device.
        /// </summary>
        public string IOLinkId { get; set; }

        /// <summary>
        /// Is this Parameter available in Expert area.
        /// </summary>
        public bool GalraVia { get; set; }

        /// <summary>
        /// icons (up to 3 icons at once): alert, lightning, flame
        /// </summary>
        public InfoIconsEnum InfoIcon { get; set; }

        /// <summary>
        /// The associated galraViaUser enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaUser { get; set; }

        /// <summary>
        /// The associated galraViaExpert enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaExpert { get; set; }

        /// <summary>
        /// The associated galraViaService enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaService { get; set; }

        /// <summary>
        /// The associated galraViaDeveloper enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaDeveloper { get; set; }


        /// <summary>
        /// The IO-Link-Data-Type
        /// </summary>
        public IOLinkDataTypeEnum IOLinkDataType { get; set; }

        /// <summary>
        /// The IO-Link-Display-Format
        /// </summary>
        public IOLinkDisplayFormatsEnum IOLinkDisplayFormat { get; set; }

        /// <summary>
        /// Is this Parameter readOnly.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Is this Parameter writeOnly.
        /// </summary>
        public bool IsWriteOnly { get; set; }

        /// <summary>
        /// Is this Parameter available in PXDView settings.
        /// </summary>
        public bool ShowInSettings { get; set; }

        /// <summary>
        /// Should this Parameter be saved in the production file (locked customer parameters).
        /// </summary>
        public bool GalraViaSaveFile { get; set; }

        /// <summary>
        /// Should this Parameter be saved in the production file (locked customer parameters).
        /// </summary>
        public bool GalraViaSaveProductionFile { get; set; }

        /// <summary>
        /// Should this Parameter update dynamically.
        /// </summary>
        public bool GalraViaDynamicUpdate { get; set; }

        /// <summary>
        /// Should this Parameter be saved in the production custom file
        /// </summary>
        public bool GalraViaSaveProdCustomFile { get; set; }

        /// <summary>
        /// Should this Parameter be saved in the ident file (On Ident from DataManager)
        /// </summary>
        public bool GalraViaSaveIdentFile { get; set; }

        /// <summary>
        /// Should this Parameter be exported in the report file (On Export from DataManager)
        /// </summary>
        public bool GalraViaExportReportFile { get; set; }

        /// <summary>
        /// Value multiplicator for real value and Firmware value conversion
        /// </summary>
        public int Multiplicator { get; set; }

        /// <summary>
        /// The navigation property together with Unit_Id.
        /// </summary>
        public virtual ElectronicType ElectronicType { get; set; }

        /// <summary>
        /// The navigation property together with ParameterGroup_Id.
        /// </summary>
        public virtual ParameterGroup ParameterGroup { get; set; }

        /// <summary>
        /// Grouping below ParameterGroup; ParameterSubGroup.Parameters is the other end of this
        /// link.
        /// </summary>
        public virtual ParameterSubGroup ParameterSubGroup { get; set; }

        /// <summary>
        /// The navigation property together with Parameter_Id.
        /// </summary>
        public virtual ICollection<ParameterStatement> ParameterStatements { get; set; }

        /// <summary>
        /// The navigation property together with Parameter_Id.
        /// </summary>
        public virtual ICollection<ParameterValidValue> ParameterValidValues { get; set; }

        /// <summary>
        /// The navigation property together with Parameter_Id.
        /// </summary>
        public virtual ICollection<ParameterValidStringValue> ParameterValidStringValues { get; set; }

        /// <summary>
        /// The navigation property together with Parameter_Id.
        /// </summary>
        public virtual ICollection<ParameterDefault> ParameterDefaults { get; set; }

        /// <summary>
        /// The navigation property together with Parameter_Id.
        /// </summary>
        public virtual ICollection<BitEncoding> BitEncodings { get; set; }

        /// <summary>
        /// Join rows to CustomerArea, and each row's Parameter must refer back to this parameter.
        /// </summary>
        public virtual ICollection<ParameterCustomerArea> ParameterCustomerAreas { get; set; }
    }
}
