/*
 * A WPF control that holds the state behind a parameter's icons: an import flag, an error code
 * with its message, and an info icon whose name is exposed as translated text. The values live in
 * dependency properties, so templates and bindings can read and set them. The static constructor
 * makes WPF apply the default style keyed to this type.
 */
using LanriRen.QUALARO.Shared.Translation;
using System.Windows.Controls;
using System.Windows;
using GalraVia.Shared.Enums;

namespace LanriRen.QUALARO.Components
{
    public class ParameterIconControl : Control
    {
        #region Properties

        /// <summary>
        /// All four are registered without metadata, so unset values read as their type defaults:
        /// false, 0, null, and the enum value 0.
        /// </summary>
        public static DependencyProperty ShowImportIconProperty = DependencyProperty.Register("ShowImportIcon", typeof(bool), typeof(ParameterIconControl));
        public static DependencyProperty ErrorProperty = DependencyProperty.Register("Error", typeof(int), typeof(ParameterIconControl));
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(ParameterIconControl));
        public static DependencyProperty InfoIconProperty = DependencyProperty.Register("InfoIcon", typeof(InfoIconsEnum), typeof(ParameterIconControl));

        /// <summary>
        /// Recomputed on each read by passing the enum member's name from ToString to the
        /// translation engine; as a plain getter, it raises no change notice when InfoIcon changes.
        /// </summary>
        public string InfoString
        {
            get 
            {
                return Translation.Engine.TranslateString(InfoIcon.ToString()); 
            }
        }

        public bool ShowImportIcon
        {
            get 
            {
                return (bool)GetValue(ShowImportIconProperty); 
            }
            set 
            {
                SetValue(ShowImportIconProperty, value);
            }
        }

        public int Error
        {
            get 
            {
                return (int)GetValue(ErrorProperty); 
            }
            set 
            {
                SetValue(ErrorProperty, value);
            }
        }

        public string ErrorMessage
        {
            get 
            {
                return (string)GetValue(ErrorMessageProperty); 
            }
            set 
            {
                SetValue(ErrorMessageProperty, value);
            }
        }

        public InfoIconsEnum InfoIcon
        {
            get 
            {
                return (InfoIconsEnum)GetValue(InfoIconProperty); 
            }
            set 
            {
                SetValue(InfoIconProperty, value);
            }
        }
        #endregion
    
        static ParameterIconControl()
        {
            // Points the theme style lookup at this type instead of the inherited key, so the
            // control's own default template is used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterIconControl), new FrameworkPropertyMetadata(typeof(ParameterIconControl)));
        }

        public ParameterIconControl()
        {
            
        }
    }
}
