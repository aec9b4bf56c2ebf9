using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.ViewModels {
    /// <summary>
    /// This ViewModel is be used by the MeasurementPoint control
    /// and all of its associated view-models.
    /// </summary>
    public class MeasurementPointViewModel : Model {
        #region Private Properties

        /// <summary>
        /// Id is a double, but the constructor compares it exactly with 0 and 1. A computed value
        /// such as 0.9999 matches neither.
        /// </summary>
        private double _id;
        private string _text;
        private bool _isRotated;
        private string _description;
        /// <summary>
        /// Every point starts yellow, the colour meaning no channel is active.
        /// </summary>
        private Brush _background = MeasurementPoint.MeasurementPointYellow;
        private ICommand _command;
        /// <summary>
        /// Created here so that the parameterless constructor also has an empty collection to add
        /// to.
        /// </summary>
        private ObservableCollection<ChannelViewModel> _channels = new ObservableCollection<ChannelViewModel>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an empty MeasurementPointViewModel
        /// </summary>
        public MeasurementPointViewModel() { }

        /// <summary>
        /// Constructs a view-model for a measurement point having the given text.
        /// It also initializes the Channels ObservableCollection to an empty
        /// collection.
        /// </summary>
        /// <param name="text"></param>
        public MeasurementPointViewModel(string text) {
            Text = text;
            // Replaces the collection with a fresh empty one through the setter before any
            // channels are added.
            Channels = new ObservableCollection<ChannelViewModel>();
        }

        /// <summary>
        /// Constructs a view-model for a measurement point having the given text.
        /// Description defines the description of the measurement point, which is 
        /// displayed in the channel buttons.
        /// 
        /// It also initializes the Channels ObservableCollection to the DeviceState channels.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="description"></param>
        public MeasurementPointViewModel(string text, string description, string translatedChannel)
            : this(0, text, description, translatedChannel) { }

        /// <summary>
        /// Constructs a view-model for a measurement point having the given text.
        /// Description defines the description of the measurement point, which is 
        /// displayed in the channel buttons. Id defines the Id of the measurement
        /// point which determines how many channels it creates.
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        /// <param name="description"></param>
        public MeasurementPointViewModel(double id, string text, string description, string translatedChannel) : this(text) {
            // The channels depend on Id. 0 gives Channel1, 3 and 4; 1 gives Channel2, 3 and 4; any
            // other Id gives only Channel3 and 4. All start inactive and share the same
            // description and translation.
            Id = id;
            if (Id == 0) {
                Channels.Add(new ChannelViewModel(false, Channel.Channel1, description, translatedChannel));
            }
            if (Id == 1) {
                Channels.Add(new ChannelViewModel(false, Channel.Channel2, description, translatedChannel));
            }
            Channels.Add(new ChannelViewModel(false, Channel.Channel3, description, translatedChannel));
            Channels.Add(new ChannelViewModel(false, Channel.Channel4, description, translatedChannel));
            Description = description;
        }

        /// <summary>
        /// Constructs a view-model for a measurement point having the given text.
        /// Description defines the description of the measurement point, which is 
        /// displayed in the channel buttons. activeChannel defines the channel where
        /// the recalculation control is enabled.
        /// 
        /// It also initializes the Channels ObservableCollection to the DeviceState channels.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="description"></param>
        /// <param name="activeChannel"></param>
        public MeasurementPointViewModel(string text, string description, Channel activeChannel, string translatedChannel)
            : this(0, text, description, activeChannel, translatedChannel) { }

        /// <summary>
        /// Constructs a view-model for a measurement point having the given text.
        /// Description defines the description of the measurement point, which is 
        /// displayed in the channel buttons. Id defines the Id of the measurement
        /// point which determines how many channels it creates.activeChannel defines the channel where
        /// the recalculation control is enabled.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        /// <param name="description"></param>
        /// <param name="activeChannel"></param>
        public MeasurementPointViewModel(double id, string text, string description, Channel activeChannel, string translatedChannel)
            : this(id, text, description, translatedChannel) {
            // This runs after the chained constructor has filled Channels, so the lookup can find
            // the channel. A channel this Id did not create activates nothing.
            SetActiveChannels(activeChannel);
        }

        #endregion

        #region Public Properties - INotifyProperty<T>

        /// <summary>
        /// The id of the measurement point
        /// </summary>
        public double Id {
            get { return _id; }
            set { SetField(ref _id, value); }
        }

        /// <summary>
        /// Text displayed in the control
        /// </summary>
        public string Text {
            get { return _text; }
            set { SetField(ref _text, value); }
        }

        /// <summary>
        /// Whether the control should be rotated
        /// </summary>
        public bool IsRotated {
            get { return _isRotated; }
            set { SetField(ref _isRotated, value); }
        }

        /// <summary>
        /// The description of the measurement point, 
        /// which is shown in the channel buttons.
        /// </summary>
        public string Description {
            get { return _description; }
            set { SetField(ref _description, value); }
        }

        /// <summary>
        /// The channels used for displaying the buttons
        /// </summary>
        public ObservableCollection<ChannelViewModel> Channels {
            get { return _channels; }
            set { SetField(ref _channels, value); }
        }
        /// <summary>
        /// The background of the control
        /// </summary>
        public Brush Background {
            get { return _background; }
            set { SetField(ref _background, value); }
        }

        /// <summary>
        /// The command to call when the control is clicked
        /// </summary>
        public ICommand Command {
            get { return _command; }
            set { SetField(ref _command, value); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Activates the given channel and deactivates the rest
        /// of them.
        /// </summary>
        /// <param name="activeChannel"></param>
        public void SetActiveChannels(Channel activeChannel) {
            // Only the first matching channel is set active. The others keep their state, and
            // Background is left as it is.
            if ((from x in Channels where x.Channel == activeChannel select x).Any()) {
                (from x in Channels where x.Channel == activeChannel select x).FirstOrDefault().Active = true;
            }
        }

        /// <summary>
        /// Deactivates all channels
        /// </summary>
        public void DeactivateChannels() {
            // When Channels is empty the loop body never runs, so Background keeps its current
            // colour.
            foreach (var channel in Channels) {
                channel.Active = false;
                Background = MeasurementPoint.MeasurementPointYellow;
            }
        }

        /// <summary>
        /// Selects the channels within the parameterized list and deactivates
        /// the rest.
        /// </summary>
        /// <param name="activeChannels"></param>
        public void SetSelectedChannels(IList<Channel> activeChannels) {
            foreach (var channel in Channels) {
                // activeChannels must not be null. An empty list deactivates every channel, and
                // the point turns yellow.
                if (activeChannels.Contains(channel.Channel)) {
                    channel.Active = true;
                } else {
                    channel.Active = false;
                }
            }

            // Green when at least one channel is active, yellow otherwise. For example, passing
            // {Channel3} to a point with Id 0 activates only Channel3 and turns it green.
            Background = Channels.Any(x => x.Active == true) ?
                MeasurementPoint.MeasurementPointGreen :
                MeasurementPoint.MeasurementPointYellow;
        }
        #endregion
    }
}
