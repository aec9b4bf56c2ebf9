using System;
using System.Collections.Generic;
using System.Dynamic;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.ViewModels {
    /// <summary>
    /// This ViewModel is used typically to display channels
    /// within a view
    /// </summary>
    public class ChannelViewModel : Model, IEquatable<ChannelViewModel> {
        /// <summary>
        /// Constructs a ChannelViewModel with the given parameters.
        /// </summary>
        /// <param name="active"></param>
        /// <param name="channel"></param>
        /// <param name="description"></param>
        /// <param name="translatedChannel"></param>
        public ChannelViewModel(bool active, Channel channel, string description, string translatedChannel) {
            Active = active;
            Channel = channel;
            Description = description;
            TranslatedChannel = translatedChannel;
        }

        private Channel _channel;

        /// <summary>
        /// The channel identifier.
        /// </summary>
        public Channel Channel {
            get { return _channel; }
            set { SetField(ref _channel, value); }
        }

        private string _translatedChannel;

        /// <summary>
        /// The translated version of the channel 
        /// identifier.
        /// </summary>
        public string TranslatedChannel {
            get { return _translatedChannel; }
            set { SetField(ref _translatedChannel, value); }
        }

        private bool _active;

        /// <summary>
        /// Whether this channel has been selected.
        /// </summary>
        public bool Active {
            get { return _active; }
            set { SetField(ref _active, value); }
        }

        private string _description;

        /// <summary>
        /// A description of this channel, typically what
        /// the measurement point is describing.
        /// </summary>
        public string Description {
            get { return _description; }
            set { SetField(ref _description, value); }
        }

        /// <summary>
        /// Returns whether another ChannelViewModel 
        /// is equal to this object.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ChannelViewModel other) {
            // Active, Channel and Description are compared, but TranslatedChannel is not, so items
            // that differ only in translation are equal. Active changes when a channel is
            // selected, so the result and the hash code change with it.
            return other.Active == Active &&
                other.Channel == Channel &&
                other.Description == Description;
        }

        /// <summary>
        /// Returns whether the other object is
        /// equal to this ChannelViewModel.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj) {
            // An object that is not a ChannelViewModel falls back to the base comparison.
            var channelViewModel = obj as ChannelViewModel;
            return channelViewModel != null ?
                Equals(channelViewModel) :
                base.Equals(obj);
        }

        /// <summary>
        /// Returns the hashcode for this ChannelViewModel.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode() {
            // The hash uses the same three fields as Equals, so equal instances hash alike. A null
            // Description hashes through the default comparer without throwing.
            var hashCode = -884370498;
            hashCode = hashCode * -1521134295 + Active.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Channel>.Default.GetHashCode(Channel);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            return hashCode;
        }
    }
}
