/*
 * Maps Parameter entities to string range models, adding a label text chosen by the translation
 * engine's current culture. AdditionalText comes from GetTranslationForCulture, and Range is built
 * from the parameter's valid string values.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Models.Wpf.Parameters;
using System;
using System.Globalization;
using System.Linq;

namespace GalraVia.Business.Wpf.Mappings
{
    public class RangeStringParameterModelProfile : Profile
    {
        public RangeStringParameterModelProfile()
        {
            // Range passes the valid string values twice: their Value texts as a list and the same
            // items cast to the string base type.
            CreateMap<Parameter, RangeStringParameterModel>()
            .IncludeBase<Parameter, ParameterModel>()
            .ForMember(target => target.AdditionalText, source => source.MapFrom(x => GetTranslationForCulture(x, LanriRen.QUALARO.Shared.Translation.Translation.Engine.CurrentCulture)))
            .ForMember(target => target.Range, source => source.MapFrom(x => BaseRangeParameterModelProfile<string>.GetNamedValue(x, x.ParameterValidStringValues.Select(y => y.Value).ToList(), x.ParameterValidStringValues.Cast<BaseParameterValidValue<string>>())));
        }

        public string GetTranslationForCulture(Parameter entity, CultureInfo cultureInfo)
        {
            var result = string.Empty;
            // Only the language part counts, so de-DE and de-CH both select the DE text.
            switch (cultureInfo.TwoLetterISOLanguageName)
            {
                case "de":
                    result = entity.LabelAdditionalTextDE;
                    break;
                case "en":
                    result = entity.LabelAdditionalTextEN;
                    break;
                case "fr":
                    result = entity.LabelAdditionalTextFR;
                    break;
                case "es":
                    result = entity.LabelAdditionalTextES;
                    break;
                case "it":
                    result = entity.LabelAdditionalTextIT;
                    break;
                // Any other language, such as nl, yields an empty string rather than another
                // language's text.
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }
    }
}
