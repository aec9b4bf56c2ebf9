using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.ViewModels {
    /// <summary>
    /// This ViewModel is used by the DeviceButton control
    /// defined by this Assembly.
    /// </summary>
    public class DeviceButtonViewModel : Model {

        #region Private Properties

        private string _text;
        private string _path;
        private Thickness _padding;
        private ICommand _command;
        private object _commandParameter;
        private Cursor _cursor;
        private DeviceButtonMode _mode;
        /// <summary>
        /// A new button starts enabled and visible, shows its parameters, and has no changes.
        /// </summary>
        private bool _enabled = true;
        private bool _visible = true;
        private bool _hasChanges = false;
        private bool _hasVisibleParameters = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an empty view-model for DeviceButtons.
        /// The Cursor is the hand cursor by default.
        /// </summary>
        public DeviceButtonViewModel() {
            // Every other constructor chains to this one, so every instance starts with the hand
            // cursor.
            Cursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Constructs a DeviceButtonViewModel with the given text.
        /// A deactivated mode is applied by default to the view-model.
        /// </summary>
        /// <param name="text"></param>
        public DeviceButtonViewModel(string text)
            : this() {
            // text must not be null. An empty string leaves Text null.
            if (text.Length > 0) {
                // The first word is kept as it is. Each later word is joined with a line break if
                // it starts with a digit, and with a space otherwise. For example, "Channel 1
                // Output" becomes "Channel", then a new line, then "1 Output". An empty token from
                // a double space keeps a plain space.
                var processedText = text.Split(' ')[0];
                foreach (var subString in text.Split(' ').Skip(1)) {
                    if (subString.Length > 0 && char.IsDigit(subString[0])) {
                        processedText += Environment.NewLine;
                    } else {
                        processedText += " ";
                    }
                    processedText += subString;
                }
                Text = processedText;
            }
        }

        /// <summary>
        /// Constructs a DeviceButtonViewModel with the given text and the given
        /// DeviceButtonMode.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="mode"></param>
        public DeviceButtonViewModel(string text, DeviceButtonMode mode) : this(text) {
            // Mode is applied after the text processing in the chained constructor.
            Mode = mode;
        }

        /// <summary>
        /// Constructs a DeviceButtonViewModel with the given text, DeviceButtonMode and path.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="mode"></param>
        /// <param name="path"></param>
        public DeviceButtonViewModel(string text, DeviceButtonMode mode, string path)
            : this(text, mode) {
            Path = path;
        }

        /// <summary>
        /// Constructs a DeviceButtonViewModel with the given text, DeviceButtonMode, path and padding.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="mode"></param>
        /// <param name="path"></param>
        /// <param name="padding"></param>
        public DeviceButtonViewModel(string text, DeviceButtonMode mode, string path, Thickness padding)
            : this(text, mode, path) {
            Padding = padding;
        }

        /// <summary>
        /// Constructs a DeviceButtonViewModel with the given text, DeviceButtonMode, path, padding and command.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="mode"></param>
        /// <param name="path"></param>
        /// <param name="padding"></param>
        /// <param name="command"></param>
        public DeviceButtonViewModel(string text, DeviceButtonMode mode, string path, Thickness padding, ICommand command)
            : this(text, mode, path, padding) {
            // Each overload chains to the one with one parameter fewer, so text processing, the
            // cursor and Mode apply to all of them.
            Command = command;
        }

        /// <summary>
        /// Constructs a DeviceButtonViewModel with the given text, DeviceButtonMode, path, padding, command and command parameter.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="mode"></param>
        /// <param name="path"></param>
        /// <param name="padding"></param>
        /// <param name="command"></param>
        /// <param name="commandParameter"></param>
        public DeviceButtonViewModel(string text, DeviceButtonMode mode, string path, Thickness padding, ICommand command, object commandParameter)
            : this(text, mode, path, padding, command) {
            CommandParameter = commandParameter;
        }

        #endregion

        #region Public Properties - INotifyProperty<T>

        /// <summary>
        /// The text to be displayed in the button whenever the view is
        /// rendered.
        /// </summary>
        public string Text {
            get { return _text; }
            set { SetField(ref _text, value); }
        }

        /// <summary>
        /// Path of the icon in string format, e.g. M136,16 32,32 136,64 128,25 153,25 153,167 166,175 0,175 13,167 13,25 36,25 28,64 32,112 128,128 128,137 0,149 0,138z
        /// </summary>
        public string Path {
            get { return _path; }
            set { SetField(ref _path, value); }
        }

        /// <summary>
        /// The padding for this device button.
        /// </summary>
        public Thickness Padding {
            get { return _padding; }
            set { SetField(ref _padding, value); }
        }

        /// <summary>
        /// The command to be ran whenever the button is clicked/pressed
        /// </summary>
        public ICommand Command {
            get { return _command; }
            set { SetField(ref _command, value); }
        }

        /// <summary>
        /// The command-parameter
        /// </summary>
        public object CommandParameter {
            get { return _commandParameter; }
            set { SetField(ref _commandParameter, value); }
        }

        /// <summary>
        /// Determines which background color the button takes upon rendering the 
        /// button.
        /// </summary>
        public virtual DeviceButtonMode Mode {
            get { return _mode; }
            set {
                SetField(ref _mode, value);
                // Background has no field and is computed from Mode, so its change is raised here
                // by hand, even when Mode keeps the same value. A subclass that overrides Mode
                // must still raise "Background".
                NotifyPropertyChanged("Background");
            }
        }

        /// <summary>
        /// Cursor when hovering over the button, isn't always enforced so
        /// it may only work if Background has a transparent background.
        /// </summary>
        public Cursor Cursor {
            get { return _cursor; }
            set { SetField(ref _cursor, value); }
        }

        /// <summary>
        /// The background color of the view-model generated by the
        /// Mode property.
        /// </summary>
        public Brush Background {
            get {
                //Yes, another function is available in the Components lib. for this
                //The application it self isn't aware of the libraries structure so we're better off
                //returning our own brushes here
                switch (Mode) {
                    case DeviceButtonMode.White:
                        //Use the static brushes the DeviceButton is present
                        //because it is the same library
                        return DeviceButton.BackgroundWhite;

                    case DeviceButtonMode.LightGrey:
                        return DeviceButton.BackgroundLightGrey;

                    // Any Mode other than White and LightGrey, including values not defined in the
                    // enum, falls back to blue.
                    default:
                    case DeviceButtonMode.Blue:
                        return DeviceButton.BackgroundBlue;
                }
            }
        }

        /// <summary>
        /// Whether the DeviceButton should be clickable at all
        /// </summary>
        public bool IsEnabled {
            get { return _enabled; }
            set { SetField(ref _enabled, value); }
        }

        /// <summary>
        /// Whether the DeviceButton should have any parameters
        /// at all.
        /// </summary>
        public bool HasVisibleParameters {
            get { return _hasVisibleParameters; }
            set { SetField(ref _hasVisibleParameters, value); }
        }

        /// <summary>
        /// An opacity-dial has changed, used with ConfigurationTested and indicates
        /// whether the device button should be yellow or blue (flicker bleck boogie).
        /// </summary>
        public bool HasChanges {
            get { return _hasChanges; }
            set { SetField(ref _hasChanges, value); }
        }

        /// <summary>
        /// Whether the device button should be shown or not.
        /// Similar to IsEnabled except IsEnabled still shows
        /// the device button, just observing the mouse clicky
        /// devilry.
        /// </summary>
        public bool IsVisible {
            get { return _visible; }
            set { SetField(ref _visible, value); }
        }
        #endregion
    }
}
