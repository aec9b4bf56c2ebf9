/*
 * Pins down two behaviours of WpfModel through a small subclass. Setting a property runs the
 * overridden typed OnPropertyChanged hook before PropertyChanged is raised with the property's
 * name. IsEventHandlerRegistered recognises a subscribed handler by its MethodInfo. TitledModel
 * writes hook calls, and in the first test event calls too, into one list, so their order can be
 * compared.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Wpf;
using Xunit;

namespace GalraVia.Tests.Wpf
{
    public class ViewModelNotificationTests
    {
        private class TitledModel : WpfModel
        {
            private string _title;

            public List<string> Calls { get; } = new List<string>();

            public string Title
            {
                get { return _title; }
                set
                {
                    _title = value;
                    OnPropertyChanged(() => Title);
                }
            }

            /// <summary>
            /// This override never calls the base method, yet the test still expects the event, so
            /// the event is raised outside this hook.
            /// </summary>
            protected override void OnPropertyChanged(PropertyName property)
            {
                // The typed name is compared with a fresh expression for Title, which labels the
                // call by the property that changed.
                Calls.Add(property.Equals(() => Title) ? "hook:Title" : "hook:other");
            }
        }

        [Fact]
        public void WpfModelRunsTheTypedHookBeforeRaisingTheNamedChange()
        {
            var model = new TitledModel();
            model.PropertyChanged += (sender, e) => model.Calls.Add("event:" + e.PropertyName);

            model.Title = "Device";

            Assert.Equal(new[] { "hook:Title", "event:Title" }, model.Calls);
        }

        [Fact]
        public void WpfModelFindsARegisteredHandlerByItsMethod()
        {
            var model = new TitledModel();
            System.ComponentModel.PropertyChangedEventHandler handler = OnChanged;

            // The handler is checked both before and after subscribing, so a true result can only
            // come from this subscription.
            Assert.False(model.IsEventHandlerRegistered(handler.Method));
            model.PropertyChanged += handler;
            Assert.True(model.IsEventHandlerRegistered(handler.Method));
        }

        private void OnChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }
    }
}
