/*
 * Models a control loop device with one boolean, IsRuled, that defaults to true. A change to
 * IsRuled marks the control for re-render and re-arranges the LinkLayout found in its template
 * under the name "Canvas".
 */
using System;
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Represents the control loop component in the system level scheme
    /// </summary>
    public class ControlLoopModel : DeviceModel
    {
        /// <summary>
        /// Instantiates a new instance of <see cref="ControlLoopModel"/>
        /// </summary>
        static ControlLoopModel()
        {
            // The change callback passes the owning instance to Refresh. AffectsRender alone would
            // not re-arrange the inner layout.
            IsRuledProperty = DependencyProperty.Register("IsRuled", typeof(Boolean), typeof(ControlLoopModel), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => Refresh(d)));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlLoopModel), new FrameworkPropertyMetadata(typeof(ControlLoopModel)));
        }

        #region Properties
        public static readonly DependencyProperty IsRuledProperty;
        public Boolean IsRuled
        {
            get => (Boolean)GetValue(IsRuledProperty);
            set => SetValue(IsRuledProperty, value);
        }
        #endregion

        #region Private Methods
        private static void Refresh(object d)
        {
            // GetTemplateChild returns null before the template is applied, or when the part is
            // not a LinkLayout. The pattern match then skips the call, so changing IsRuled early
            // does not throw.
            if (((ControlLoopModel)d).GetTemplateChild("Canvas") is LinkLayout layout)
            {
                layout.InvalidateArrange();
            }
        }
        #endregion
    }
}
