/*
 * DataGrid in which Return is swallowed in the preview phase and replaced by a synthetic Tab
 * KeyDown raised on the grid, so Enter moves focus the way Tab does.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalraVia.Wpf.Controls
{
    public class ParametersDataGrid : DataGrid {

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            if (e.Key == Key.Return) {
                RaiseEvent(
                    new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(this), 0, Key.Tab) { RoutedEvent = Keyboard.KeyDownEvent }
                );
                e.Handled = true;
            }
        }

        public ParametersDataGrid()
        {
        }
    }
}
