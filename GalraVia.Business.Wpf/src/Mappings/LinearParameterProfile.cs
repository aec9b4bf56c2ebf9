/*
 * Maps a Parameter entity onto a LinearParameterModel. Base members come from the shared
 * Parameter-to-ParameterModel map, and the X/Y values and their difference flags are left
 * untouched. Minimum and Maximum are computed from the entity's ValidDataValues text: ConvertRange
 * splits and parses that text, then Convert scales the number by the entity's Multiplicator.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;

namespace GalraVia.Business.Wpf.Mappings
{
    public class LinearParameterProfile : Profile
    {
        #region Constructors

        public LinearParameterProfile()
        {

            CreateMap<Parameter, LinearParameterModel>()
                .IncludeBase<Parameter, ParameterModel>()

                .ForMember(target => target.ValueX, source =>
                    {
                        // The six ignored members (values, loaded values and difference flags)
                        // keep their defaults after mapping, and AutoMapper's configuration
                        // validation does not report them as unmapped.
                        source.Ignore();
                    }
                )

                .ForMember(target => target.LoadedValueX, source =>
                    {
                        source.Ignore();
                    }
                )

                .ForMember(target => target.ValueY, source =>
                    {
                        source.Ignore();
                    }
                )

                .ForMember(target => target.LoadedValueY, source =>
                    {
                        source.Ignore();
                    }
                )


                .ForMember(target => target.XValueIsDifferent, source =>
                    {
                        source.Ignore();
                    }
                )

                .ForMember(target => target.YValueIsDifferent, source =>
                    {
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

            // ValidDataValues holds the minimum and maximum joined by '_', with a comma as decimal
            // separator: "0,5_100" gives 0.5 for isMin and 100 otherwise. Without '_', index 1
            // throws IndexOutOfRangeException, and unparsable text throws FormatException.
            double range = isMin ? double.Parse(entity.ValidDataValues.Split('_')[0]
                            , new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "," }) :

                            double.Parse(entity.ValidDataValues.Split('_')[1]
                           , (new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "," }));
            return Convert(range, entity.Multiplicator);
        }

        private double Convert(double value, double multiplicator)
        {

            // A zero bound returns 0 without dividing, so it stays 0 even when Multiplicator is 0;
            // otherwise 100 with Multiplicator 10 yields 10.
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
