/*
 * Defines a DraggableShape whose template reads a CircleDiameter property that defaults to 12. Its
 * template-applied hook then asks the base class to refresh its actual value once the template's
 * parts exist.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanriRen.QUALARO.Components
{
    public class DraggableCircle : DraggableShape
    {
        public static DependencyProperty CircleDiameterProperty;
        public double CircleDiameter
        {
            get { return (double)GetValue(CircleDiameterProperty); }
            set { SetValue(CircleDiameterProperty, value); }
        }

        static DraggableCircle()
        {
            CircleDiameterProperty = DependencyProperty.Register("CircleDiameter", typeof(double), typeof(DraggableCircle), new PropertyMetadata(12.0));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DraggableCircle), new FrameworkPropertyMetadata(typeof(DraggableCircle)));
        }
        /// <summary>
        /// RefreshActualValue runs after base.OnApplyTemplate, so the template is already applied
        /// when it runs.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            RefreshActualValue();
        }
    }
}
