/*
 * ComboBox whose minimum width grows to fit its drop-down content: applying the template stores
 * and clears the selection, and on Loaded the popup child is measured with unlimited space,
 * MinWidth is set to its desired width plus a fixed 50, and the selection is put back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalraVia.Wpf.Controls
{
    public class StretchedComboBox : ComboBox
    {
        private int _selected;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _selected = this.SelectedIndex;
            // The stored index is restored in StretchedComboBox_Loaded only when Items is
            // non-empty; with no items the selection stays cleared.
            this.SelectedIndex = -1;
            this.Loaded += StretchedComboBox_Loaded;
            this.SelectionChanged += Test;
        }
        private void Test(object sender, SelectionChangedEventArgs e)
        { 
        }


        private void StretchedComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Items.Count > 0)
            {
                Popup popup = this.GetTemplateChild("Popup") as Popup;
                FrameworkElement toggleButton = this.GetTemplateChild("ToggleButton") as FrameworkElement;
                FrameworkElement editableTextBox = this.GetTemplateChild("PART_EditableTextBox") as FrameworkElement;

                var offset = 50;
                FrameworkElement itemCount = popup?.Child as FrameworkElement;
                itemCount?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                this.MinWidth = (itemCount != null ? itemCount.DesiredSize.Width + offset : 0);
                if (this.SelectedItem != null)
                    this.SelectedIndex = this.Items.IndexOf(this.SelectedItem);
                else
                    this.SelectedIndex = _selected;
            }
        }



    }

}
