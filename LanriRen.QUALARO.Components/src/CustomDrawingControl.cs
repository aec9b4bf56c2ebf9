/*
 * Lets subclasses paint in code: each arrange pass reopens a retained DrawingGroup and passes its
 * DrawingContext to OnRedraw along with the arranged size, while OnRender only draws that group,
 * so drawing follows layout rather than render calls.
 */
using System.Windows;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
	public class CustomDrawingControl : CustomControl
	{
		static CustomDrawingControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomDrawingControl),
				new FrameworkPropertyMetadata(typeof(CustomDrawingControl)));
		}

		protected delegate void DrawCallback(DrawingContext dc);

		/// <summary>
		/// Open replaces the group's previous content, so each Draw call starts from an empty
		/// drawing instead of adding to the last one.
		/// </summary>
		private DrawingGroup _backingStore = new DrawingGroup();

		protected void Draw(DrawCallback callback)
		{
			using (var dc = _backingStore.Open())
			{
				callback(dc);
				dc.Close();
			}
		}

		protected FormattedText CreateText(string text) => CreateText(text, false, false);
		/// <summary>
		/// Text uses the control's current FontFamily, FontSize and Foreground and the DPI scale of
		/// its display, so it matches the control's font settings.
		/// </summary>
		protected FormattedText CreateText(string text, bool bold, bool italics) =>
			new FormattedText(text,
				System.Globalization.CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				new Typeface(FontFamily, (italics) ? FontStyles.Italic : FontStyles.Normal, (bold) ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal),
				FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);

		protected virtual void OnRedraw(Size finalSize, DrawingContext drawingContext) { }

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			var retValue = base.ArrangeOverride(arrangeSize);
			Draw((dc) => OnRedraw(retValue, dc));
			return retValue;
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);
			dc.DrawDrawing(_backingStore);
		}
	}
}
