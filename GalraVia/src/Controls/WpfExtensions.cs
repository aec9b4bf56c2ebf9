using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalraVia.Wpf.Controls
{
    internal static class WpfExtensions
    {
        internal static DataGridCell GetCell(this DataGridCellInfo cellInfo)
        {
            // The cell's row must be realised. For a virtualised row, GetCellContent returns null.
            return cellInfo.Column.GetCellContent(cellInfo.Item).Parent as DataGridCell;
        }

        /// <summary>
        /// Returns target itself if it is already a T, and null when no ancestor is a T.
        /// </summary>
        internal static T GetParent<T>(this DependencyObject target)
            where T : DependencyObject
        {
            // Try getting the parent in the logical tree.  If we're unable to, then grab the visual parent.
            while (target != null && !(target is T))
            {
                target = LogicalTreeHelper.GetParent(target) ?? VisualTreeHelper.GetParent(target);
            }

            return (T)target;
        }
    }
}
