/*
 * Maps a Parameter entity onto a NumberParameterModel on top of the shared
 * Parameter-to-ParameterModel map. It copies IOLinkDataType and IOLinkDisplayFormat, leaves
 * UseIOLinkFormat unset, and derives Minimum and Maximum from ValidDataValues through the same
 * split, parse and scale steps as the linear parameter profile.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;

namespace GalraVia.Business.Wpf.Mappings
{
    public class NumberParameterProfile : Profile
    {
        #region Constructors

        public NumberParameterProfile()
        {

            CreateMap<Parameter, NumberParameterModel>()
                .IncludeBase<Parameter, ParameterModel>()

                .ForMember(target => target.IOLinkDataType, source => source.MapFrom(x => x.IOLinkDataType))

                .ForMember(target => target.IOLinkDisplayFormat, source => source.MapFrom(x => x.IOLinkDisplayFormat))

                .ForMember(target => target.UseIOLinkFormat, source =>
                    {
                        // UseIOLinkFormat is not filled from the entity and keeps its default
                        // after mapping.
                        source.Ignore();
                    }
                )

                .ForMember(target => target.Minimum, source => source.MapFrom(x => ConvertRange(x, true)))
                .ForMember(target => target.Maximum, source => source.MapFrom(x => ConvertRange(x, false)));
        }

        #endregion

        #region Private Methods

        private double ConvertRange(Parameter entity, bool isMin)
        {

            // Index 0 of the '_'-split ValidDataValues is the minimum and index 1 the maximum,
            // parsed with a comma decimal. For example, "-10_250,5" with Multiplicator 10 yields
            // -1 and 25.05.
            double range = isMin ? double.Parse(entity.ValidDataValues.Split('_')[0]
                            , new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "," }) :

                            double.Parse(entity.ValidDataValues.Split('_')[1]
                           , (new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "," }));
            return Convert(range, entity.Multiplicator);
        }

        private double Convert(double value, double multiplicator)
        {

            // A value of zero skips the division and returns 0 directly.
            if (value != 0)
            {
                return value / multiplicator;
            }
            else
            {
                return 0;
            }
        }
        #endregion
    }
}
