/*
 * Asks the user to confirm a parameter change that carries a warning message, and rolls the change
 * back if they decline. Setting the attached ShowSecuityWarning flag to true on an element hooks
 * OnValueUpdated onto the PropertyChanged event of the element's ParameterModel data context. From
 * then on, each Value change on a range model with a ChangeMessage shows an OK/Cancel warning, and
 * a false result restores LoadedValue.
 */
using System;
using System.ComponentModel;
using System.Windows;
using GalraVia.Models.Wpf.Parameters;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Commands;
using MessageBox = LanriRen.QUALARO.Wpf.MessageBox;

namespace GalraVia.Wpf.Behaviors
{
    public static class ControlBehavior
    {
        public static readonly DependencyProperty ShowSecuityWarningProperty =
            DependencyProperty.RegisterAttached("ShowSecuityWarning", typeof(bool), typeof(ControlBehavior),
                new FrameworkPropertyMetadata(false, OnShowSecuityWarningChanged));

        private static void OnShowSecuityWarningChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                "User Defined".Translate();
                // The data context must already be a ParameterModel when the flag turns true;
                // otherwise nothing is hooked, and no later data context change is watched.
                var model = (sender as FrameworkElement)?.DataContext as ParameterModel;
                if (model == null)
                    return;
                // The registration check stops repeated true assignments, or several elements
                // sharing one model, from attaching the handler twice and showing the warning
                // twice per change.
                if (!model.IsEventHandlerRegistered(LinqAnalyzer.ResolveMethod(() => OnValueUpdated(null, null))))
                    model.PropertyChanged += OnValueUpdated;
            }
        }

        public static void OnValueUpdated(object sender, PropertyChangedEventArgs e)
        {
            if (sender is RangeParameterModel && e.PropertyName == nameof(RangeParameterModel.Value))
            {
                var parameterModel = sender as RangeParameterModel;
                if (parameterModel != null && parameterModel.HasDifferentValues &&
                    parameterModel.Value != null && !string.IsNullOrEmpty(parameterModel.Value.ChangeMessage))
                {
                    // The dialog runs through BusyIndicator.InvokeWait, and the wait blocks here
                    // until its result is available, so the rollback decision is made inside this
                    // PropertyChanged call.
                    var dispatcher =
                        BusyIndicator.InvokeWait(new Func<bool>(() => ShowMessage(parameterModel.Value.ChangeMessage)));
                    dispatcher.Wait();
                    if (!(bool) dispatcher.Result)
                        parameterModel.Value = parameterModel.LoadedValue;
                }
            }
            else if (sender is RangeStringParameterModel && e.PropertyName == nameof(RangeStringParameterModel.Value))
            {
                var parameterModel = sender as RangeStringParameterModel;
                // Unlike the numeric case, a model whose IsSetValue is true skips the warning.
                if (parameterModel != null && !parameterModel.IsSetValue && parameterModel.HasDifferentValues &&
                    parameterModel.Value != null && !string.IsNullOrEmpty(parameterModel.Value.ChangeMessage))
                {
                    var dispatcher =
                        BusyIndicator.InvokeWait(new Func<bool>(() => ShowMessage(parameterModel.Value.ChangeMessage)));
                    dispatcher.Wait();
                    if (!(bool) dispatcher.Result)
                        parameterModel.Value = parameterModel.LoadedValue;
                }
            }
        }

        public static bool ShowMessage(string message)
        {
            return MessageBox.Show(message,
                       Translation.Engine.TranslateEnum(MessageBox.Images.Warning),
                       MessageBox.Images.Warning, MessageBox.Buttons.OkCancel, null);
        }

        public static void SetShowSecuityWarning(FrameworkElement element, bool value)
        {
            element.SetValue(ShowSecuityWarningProperty, value);
        }

        public static bool GetShowSecuityWarning(FrameworkElement element)
        {
            return (bool) element.GetValue(ShowSecuityWarningProperty);
        }
    }
}
