/*
 * Keeps groups of ScrollViewers scrolled to the same offsets. Setting the attached Token property
 * moves a viewer from its old token's group into the new one. Each token listens to ScrollChanged
 * on its members, and when one scrolls, it copies that viewer's offsets to every other member.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LanriRen.QUALARO.Components
{
    public class SynchronisedScroll
    {
        /// <summary>
        /// Every change of this value goes through TokenChanged, so setting it to null only removes
        /// the viewer from its previous token.
        /// </summary>
        public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached("Token", typeof(SynchronisedScrollToken), typeof(SynchronisedScroll), new PropertyMetadata(TokenChanged));

        public static SynchronisedScrollToken GetToken(ScrollViewer obj) => (SynchronisedScrollToken)obj.GetValue(TokenProperty);
        public static void SetToken(ScrollViewer obj, SynchronisedScrollToken value) => obj.SetValue(TokenProperty, value);

        private static void TokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ScrollViewer scroll)
            {
                SynchronisedScrollToken oldSynchronisedScroll = e.OldValue as SynchronisedScrollToken;
                SynchronisedScrollToken newSynchronisedScroll = e.NewValue as SynchronisedScrollToken;

                // Unregistering first means a viewer whose token is swapped stays subscribed to
                // only the new token.
                oldSynchronisedScroll?.Unregister(scroll);
                newSynchronisedScroll?.Register(scroll);
            }
        }
    }

    public class SynchronisedScrollToken
    {
        private List<ScrollViewer> registeredScrolls = new List<ScrollViewer>();

        internal void Unregister(ScrollViewer scroll)
        {
            scroll.ScrollChanged -= ScrollChanged;
            registeredScrolls.Remove(scroll);
        }

        internal void Register(ScrollViewer scroll)
        {
            scroll.ScrollChanged += ScrollChanged;
            registeredScrolls.Add(scroll);
        }

        /// <summary>
        /// Scrolling the other viewers raises their own ScrollChanged events and re-enters this
        /// handler. The offset comparisons below then find the values already equal, so the echo
        /// stops.
        /// </summary>
        private void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer trigger = sender as ScrollViewer;
            foreach (ScrollViewer scroll in registeredScrolls)
            {
                if (scroll == trigger)
                    continue;

                // An axis is copied only if the triggering viewer's scrollbar for it is not
                // Hidden. For example, a viewer with a hidden vertical bar drives only the
                // horizontal offset of the others.
                if (scroll.VerticalOffset != trigger.VerticalOffset && trigger.VerticalScrollBarVisibility != ScrollBarVisibility.Hidden)
                    scroll.ScrollToVerticalOffset(trigger.VerticalOffset);

                if (scroll.HorizontalOffset != trigger.HorizontalOffset && trigger.HorizontalScrollBarVisibility != ScrollBarVisibility.Hidden)
                    scroll.ScrollToHorizontalOffset(trigger.HorizontalOffset);
            }
        }
    }
}
