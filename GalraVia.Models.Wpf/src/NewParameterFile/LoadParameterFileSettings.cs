/*
 * Describes one selectable kind of parameter-file data, pairing a ParameterFileDataEnum value with
 * display text and an optional customer id.
 */
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.NewParameterFile
{
    public class LoadParameterFileSettings : WpfModel
    {
        /// <summary>
        /// Starts true. These auto-properties raise no change notification, so later assignments
        /// made in code do not reach the view.
        /// </summary>
        public bool IsSelected { get; set; } = true;

        public LoadParameterFileSettings(ParameterFileDataEnum parameterFileData, string text)
        {
            ParameterFileData = parameterFileData;
            Text = text;
        }

        public LoadParameterFileSettings(ParameterFileDataEnum parameterFileData, string text, long customerId)
        {
            ParameterFileData = parameterFileData;
            Text = text;
            CustomerId = customerId;
        }

        /// <summary>
        /// Stays 0 when the two-argument constructor is used.
        /// </summary>
        public long CustomerId { get; set; }

        public ParameterFileDataEnum ParameterFileData { get; set; }

        public string Text { get; set; }
    }
}
