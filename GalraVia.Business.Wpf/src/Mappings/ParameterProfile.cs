/*
 * Builds the AutoMapper configuration that turns a Parameter entity into a ParameterModel. The
 * concrete subclass is chosen at construction time from the IO-Link data type, the ValidDataValues
 * string, the display format, the group's control type and the list of valid string values. Most
 * members are copied directly. The description is translated for the current culture. Each of the
 * four permission levels is derived through GetPermission, which caps read-only parameters.
 * ConvertStringToUnit maps a unit abbreviation onto the Unit enum.
 */
using System;
using System.Linq;
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Entities.Translation;
using GalraVia.Models.Wpf.Enums;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Shared.Translation;
using Unit = GalraVia.Models.Wpf.Enums.Unit;

namespace GalraVia.Business.Wpf.Mappings
{
    /// <summary>
    /// All mapping rules are registered in the constructor, so they take effect when the profile is
    /// instantiated and added to a mapper configuration.
    /// </summary>
    public class ParameterProfile : Profile
    {
        public ParameterProfile()
        {
            // Description is resolved through EntityTranslation using
            // Translation.Engine.CurrentCulture when Map runs, so the text depends on the culture
            // active at that moment. Each permission member calls GetPermission with exactly one
            // flag set. CustomerAreaIds is projected from ParameterCustomerAreas. Runtime state
            // members such as Value, Error, IsDisabled and IsSentToDevice are ignored, so they
            // keep whatever the constructed subclass initialises them to.
            CreateMap<Parameter, ParameterModel>()
                .ForMember(
                    target => target.ID,
                    source => source.MapFrom(x => x.Id)
                )
                .ForMember(
                    target => target.Name,
                    source => source.MapFrom(x => x.Name)
                )
                .ForMember(
                    target => target.Description,
                    source => source.MapFrom(x => new EntityTranslation().GetTranslationForCulture(x, Translation.Engine.CurrentCulture))
                )
                .ForMember(
                    target => target.Unit,
                    source => source.MapFrom(x => x.Unit)
                )
                .ForMember(
                    target => target.IOLinkId,
                    source => source.MapFrom(x => x.IOLinkId)
                )
                .ForMember(
                    target => target.Multiplicator,
                    source => source.MapFrom(x => x.Multiplicator)
                )
                .ForMember(
                    target => target.ElectronicType,
                    source => source.MapFrom(x => x.ElectronicType)
                )
                .ForMember(
                    target => target.ParameterGroup,
                    source => source.MapFrom(x => x.ParameterGroup)
                )
                .ForMember(
                    target => target.IOLinkDataType,
                    source => source.MapFrom(x => x.IOLinkDataType)
                )
                .ForMember(
                    target => target.IOLinkDisplayFormat,
                    source => source.MapFrom(x => x.IOLinkDisplayFormat)
                )
                .ForMember(
                    target => target.UserPermission,
                    source => source.MapFrom(x => GetPermission(x, true, false, false, false))
                )
                .ForMember(
                    target => target.ExpertPermission,
                    source => source.MapFrom(x => GetPermission(x, false, true, false, false))
                )
                .ForMember(
                    target => target.ServicePermission,
                    source => source.MapFrom(x => GetPermission(x, false, false, true, false))
                )
                .ForMember(
                    target => target.DeveloperPermission,
                    source => source.MapFrom(x => GetPermission(x, false, false, false, true))
                )
                .ForMember(
                    target => target.SaveToFile,
                    source => source.MapFrom(x => x.GalraViaSaveFile)
                )
                .ForMember(
                    target => target.SaveToProductionFile,
                    source => source.MapFrom(x => x.GalraViaSaveProductionFile)
                )
                .ForMember(
                    target => target.IsDynamic,
                    source => source.MapFrom(x => x.GalraViaDynamicUpdate)
                )
                .ForMember(
                    target => target.ParameterSubGroup,
                    source => source.MapFrom(x => x.ParameterSubGroup)
                )
                .ForMember(
                    target => target.CustomerAreaIds,
                    target => target.MapFrom(x => x.ParameterCustomerAreas.Select(y => y.CustomerAreaId))
                )
                .ForMember(
                    target => target.ShowInSettings,
                    source => source.MapFrom(x => x.ShowInSettings)
                )
                .ForMember(
                    target => target.InfoIcon,
                    source => source.MapFrom(x => x.InfoIcon)
                )
                .ForMember(
                    target => target.Error,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.LoadedValue,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.Value,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.DisplayedValue,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.DisplayedLoadedValue,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.IsDisabled,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.IsSetValue,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.IsSentToDevice,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.ModuleDefaultValue,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.HasDifferentValues,
                    source => source.Ignore()
                )
                .ForMember(
                    target => target.IsLoadedFromFile,
                    source => source.Ignore()
                )
                .ConstructUsing((parameter, context) =>
                {
                    // The checks run in order and the first match decides the subclass. A boolean
                    // whose ValidDataValues contains ";" is not treated as boolean and falls
                    // through, so "0;1" ends up as a RangeParameterModel.
                    if (parameter.IOLinkDataType == IOLinkDataTypeEnum.BooleanT)
                    {
                        if (parameter.ValidDataValues == null || !parameter.ValidDataValues.Contains(";"))
                        {
                            return new BooleanParameterModel();
                        }
                    }

                    // Besides choosing text for parameters without value constraints, this check
                    // guards every Contains call below against a null string.
                    if (parameter.ValidDataValues == null)
                    {
                        return new TextParameterModel();
                    }
                    // This is tested before the linear case, so a "_" value with both a
                    // non-default display format and a Linear control type becomes a
                    // NumberParameterModel.
                    if (parameter.ValidDataValues.Contains("_") && parameter.IOLinkDisplayFormat != IOLinkDisplayFormatsEnum.Default)
                    {
                        return new NumberParameterModel();
                    }
                    // ParameterGroup may be null here; the null-conditional makes the comparison
                    // false, so such parameters continue to the next check.
                    if (parameter.ValidDataValues.Contains("_") && parameter.ParameterGroup?.ControlType == ControlType.Linear)
                    {
                        return new LinearParameterModel();
                    }
                    // A "_" value that matched neither case above still reaches this check and
                    // becomes a range only if it also contains ";".
                    if (parameter.ValidDataValues.Contains(";"))
                    {
                        return new RangeParameterModel();
                    }
                    // This is reached only with a non-null ValidDataValues that contains no ";"
                    // and matched no "_" case. It then decides between a string choice list and
                    // free text.
                    if (parameter.ParameterValidStringValues.Any())
                    {
                        return new RangeStringParameterModel();
                    }

                    // This is the fallback when no rule matched, giving the same model type as the
                    // null ValidDataValues case.
                    return new TextParameterModel();
                });
        }

        /// <summary>
        /// Reads the right for one role. The flags are evaluated in sequence, so if several were
        /// true the last one (developer) would win; with all flags false the result stays
        /// Forbidden.
        /// </summary>
        private GalraViaRightsEnum GetPermission(Parameter parameter, bool isUser, bool isExpert, bool isService, bool isDeveloper)
        {
            var permission = GalraViaRightsEnum.Forbidden;
            if (isUser)
            {
                permission = parameter.GalraViaUser;
            }

            if (isExpert)
            {
                permission = parameter.GalraViaExpert;
            }

            if (isService)
            {
                permission = parameter.GalraViaService;
            }

            if (isDeveloper)
            {
                permission = parameter.GalraViaDeveloper;
            }

            // This relies on the numeric ordering of GalraViaRightsEnum: for a read-only
            // parameter, any right above NoAccess is lowered to NoAccess, and rights that compare
            // at or below it are returned unchanged.
            if (parameter.IsReadOnly && permission > GalraViaRightsEnum.NoAccess)
            {
                permission = GalraViaRightsEnum.NoAccess;
            }

            return permission;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. For example, "kHz" gives KiloHertz but "khz" or
        /// null gives Undefined.
        /// </summary>
        private Unit ConvertStringToUnit(string unit)
        {
            switch (unit)
            {
                case "Hz":
                    return Unit.Hertz;
                case "kHz":
                    return Unit.KiloHertz;
                case "mA":
                    return Unit.MilliAmpere;
                case "ms":
                    return Unit.MilliSeconds;
                case "%":
                    return Unit.Percentage;
                case "Volt":
                    return Unit.Volt;
                case "Baud":
                    return Unit.Baud;
            }

            // Reached for any string not listed above, including null and empty input.
            return Unit.Undefined;
        }
    }
}
