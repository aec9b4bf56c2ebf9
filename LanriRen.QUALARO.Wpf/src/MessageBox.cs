/*
 * Shows a modal message dialog and reports whether the user confirmed it. Show builds a MessageBox
 * view model from the image, button set, message, details and title. It runs the view model once
 * through the dialog base, which disposes it afterwards, and returns true only when Result is OK.
 * The static constructor merges the MessageBox resource dictionary into the application's
 * resources before the first box is built. The translated overload passes the current text of each
 * translated string, and null for any string that is omitted.
 */
using System;
using System.Windows;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Wpf.Translation;

namespace LanriRen.QUALARO.Wpf
{
    public class MessageBox : DialogModel
    {
        public enum Images
        {
            Error,
            Information,
            Question,
            Warning
        }

        public enum Buttons
        {
            /// <summary>
            /// Each button set is a distinct single-bit value, from 4 for YesNo up to 64 for Close.
            /// </summary>
            YesNo = 0b00000100,
            OkCancel = 0b00001000,
            OkClose = 0b00010000,
            Ok = 0b00100000,
            Close = 0b01000000
        }

        private Images _usedImage;
        private string _message;
        private string _details;
        private Buttons _usedButtons;

        public Images UsedImage
        {
            get { return _usedImage; }
            private set
            {
                _usedImage = value;
                OnPropertyChanged(() => UsedImage);
            }
        }

        public string Message
        {
            get { return _message; }
            private set
            {
                _message = value;
                OnPropertyChanged(() => Message);
            }
        }

        public string Details
        {
            get { return _details; }
            private set
            {
                _details = value;
                OnPropertyChanged(() => Details);
            }
        }

        public Buttons UsedButtons
        {
            get { return _usedButtons; }
            private set
            {
                _usedButtons = value;
                OnPropertyChanged(() => UsedButtons);
            }
        }

        /// <summary>
        /// Private, so instances come only from Show.
        /// </summary>
        private MessageBox() { }

        static MessageBox()
        {
            var dictionary = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/LanriRen.QUALARO.Wpf;component/Resources/MessageBox.xaml")
            };
            // WPF searches merged dictionaries from last to first, so inserting this one at index
            // 0 lets any dictionary the application adds later override its entries.
            Application.Current.Resources.MergedDictionaries.Insert(0, dictionary);
        }

        public static bool Show(TranslatedString message, TranslatedString title = null, Images image = Images.Information, Buttons buttons = Buttons.Ok, TranslatedString details = null)
        {
            // The null-conditional access turns an omitted translated string into a null text
            // rather than a failure.
            return Show(message?.Text, title?.Text, image, buttons, details?.Text);
        }

        public static bool Show(string message, string title = null, Images image = Images.Information, Buttons buttons = Buttons.Ok, string details = null)
        {
            var viewModel = new MessageBox
            {
                UsedImage = image,
                UsedButtons = buttons,
                Message = message,
                Details = details,
                Title = title
            };

            // RunOnce blocks until the box closes and then disposes it. Result stays readable
            // afterwards, so the return value reflects the button the user chose.
            viewModel.RunOnce();

            return viewModel.Result == DialogResult.OK;
        }
    }
}
