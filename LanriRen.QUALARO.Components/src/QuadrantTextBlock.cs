/*
 * Shows up to four strings around the sides of a box and exposes read-only flags for which grid
 * cells and the center column are visible. A change to any of the four text properties calls
 * OnTextChanged, which rebuilds every flag from the current texts. The flags start true and only
 * that method writes them. The static constructor sets this type's border, background and maximum
 * size defaults and registers the texts with CustomControl.FallbackToDataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
	public class QuadrantTextBlock : CustomControl
	{
		#region TextTop

		/// <summary>
		/// All four text properties share one change callback, so changing any of them recomputes
		/// every flag. The callback runs only when a value changes, not for the initial null
		/// default.
		/// </summary>
		public static readonly DependencyProperty TextRightProperty =
			DependencyProperty.Register("TextRight", typeof(string), typeof(QuadrantTextBlock), new PropertyMetadata((d, e) => { (d as QuadrantTextBlock).OnTextChanged(); }));

		public static readonly DependencyProperty TextLeftProperty =
			DependencyProperty.Register("TextLeft", typeof(string), typeof(QuadrantTextBlock), new PropertyMetadata((d, e) => { (d as QuadrantTextBlock).OnTextChanged(); }));

		public static readonly DependencyProperty TextBottomProperty =
			DependencyProperty.Register("TextBottom", typeof(string), typeof(QuadrantTextBlock), new PropertyMetadata((d, e) => { (d as QuadrantTextBlock).OnTextChanged(); }));

		public static readonly DependencyProperty TextTopProperty =
				DependencyProperty.Register("TextTop", typeof(string), typeof(QuadrantTextBlock), new PropertyMetadata((d, e) => { (d as QuadrantTextBlock).OnTextChanged(); }));

		/// <summary>
		/// Each flag is registered read-only with a private key, so only this class can set it
		/// through its private setter. Each starts true, so all cells count as visible until a text
		/// first changes.
		/// </summary>
		private static readonly DependencyPropertyKey IsCenterColumnVisiblePropertyKey =
			DependencyProperty.RegisterReadOnly("IsCenterColumnVisible", typeof(bool), typeof(QuadrantTextBlock), new PropertyMetadata(true));

		public static readonly DependencyProperty IsCenterColumnVisibleProperty = IsCenterColumnVisiblePropertyKey.DependencyProperty;


		private static readonly DependencyPropertyKey IsRightGridCellVisiblePropertyKey =
			DependencyProperty.RegisterReadOnly("IsRightGridCellVisible", typeof(bool), typeof(QuadrantTextBlock), new PropertyMetadata(true));

		public static readonly DependencyProperty IsRightGridCellVisibleProperty = IsRightGridCellVisiblePropertyKey.DependencyProperty;


		private static readonly DependencyPropertyKey IsLeftGridCellVisiblePropertyKey =
			DependencyProperty.RegisterReadOnly("IsLeftGridCellVisible", typeof(bool), typeof(QuadrantTextBlock), new PropertyMetadata(true));

		public static readonly DependencyProperty IsLeftGridCellVisibleProperty = IsLeftGridCellVisiblePropertyKey.DependencyProperty;


		private static readonly DependencyPropertyKey IsTopGridCellVisiblePropertyKey =
			DependencyProperty.RegisterReadOnly("IsTopGridCellVisible", typeof(bool), typeof(QuadrantTextBlock), new PropertyMetadata(true));

		public static readonly DependencyProperty IsTopGridCellVisibleProperty = IsTopGridCellVisiblePropertyKey.DependencyProperty;


		private static readonly DependencyPropertyKey IsBottomGridCellVisiblePropertyKey =
			DependencyProperty.RegisterReadOnly("IsBottomGridCellVisible", typeof(bool), typeof(QuadrantTextBlock), new PropertyMetadata(true));

		public static readonly DependencyProperty IsBottomGridCellVisibleProperty = IsBottomGridCellVisiblePropertyKey.DependencyProperty;

		static QuadrantTextBlock()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(QuadrantTextBlock),
				new FrameworkPropertyMetadata(typeof(QuadrantTextBlock)));

			// These change only this type's default values; a local value or style setter still
			// takes precedence.
			OverrideDefault(BorderBrushProperty, typeof(QuadrantTextBlock), Brushes.Black);
			OverrideDefault(BorderThicknessProperty, typeof(QuadrantTextBlock), new Thickness(1));
			OverrideDefault(BackgroundProperty, typeof(QuadrantTextBlock), new SolidColorBrush(Color.FromRgb(255,255,255)));
			OverrideDefault(MaxHeightProperty, typeof(QuadrantTextBlock), 90.0);
			OverrideDefault(MaxWidthProperty, typeof(QuadrantTextBlock), 250.0);

			CustomControl.FallbackToDataContext(typeof(QuadrantTextBlock), new List<DependencyProperty>()
			{
				TextTopProperty, TextBottomProperty,
				TextLeftProperty, TextRightProperty
			});
		}

		public string TextTop
		{
			get { return (string)GetValue(TextTopProperty); }
			set { SetValue(TextTopProperty, value); }
		}

		public string TextBottom
		{
			get { return (string)GetValue(TextBottomProperty); }
			set { SetValue(TextBottomProperty, value); }
		}

		public string TextLeft
		{
			get { return (string)GetValue(TextLeftProperty); }
			set { SetValue(TextLeftProperty, value); }
		}

		public string TextRight
		{
			get { return (string)GetValue(TextRightProperty); }
			set { SetValue(TextRightProperty, value); }
		}

		/// <summary>
		/// Only null counts as absent; an empty string still makes its cell visible.
		/// </summary>
		private void OnTextChanged()
		{
			IsRightGridCellVisible = TextRight != null;
			IsLeftGridCellVisible = TextLeft != null;
			// Top reads the old bottom flag, and bottom then reads the new top flag, so after each
			// call at least one of the two is true: if top comes out false, bottom is set to true.
			// Example from the initial all-true state, setting only TextBottom to "B": top = false
			// || !true = false, bottom = true || !false = true, center = true, left and right
			// false. Reordering these two lines would change which cell is kept.
			IsTopGridCellVisible = (TextTop != null || !IsBottomGridCellVisible);
			IsBottomGridCellVisible = (TextBottom != null || !IsTopGridCellVisible);
			// The center column depends only on the texts, so it can be hidden while the top flag
			// stays true. Example: with both texts null and bottom previously false, top = true,
			// bottom = false, and center = false.
			IsCenterColumnVisible = (TextTop != null || TextBottom != null);
		}

		/// <summary>
		/// The private setter matches the read-only key: bindings can read the flag but cannot
		/// write it.
		/// </summary>
		public bool IsBottomGridCellVisible
		{
			get { return (bool)GetValue(IsBottomGridCellVisibleProperty);  }
			private set { SetValue(IsBottomGridCellVisiblePropertyKey, value); }
		}

		public bool IsTopGridCellVisible
		{
			get { return (bool)GetValue(IsTopGridCellVisibleProperty); }
			private set { SetValue(IsTopGridCellVisiblePropertyKey, value); }
		}

		public bool IsLeftGridCellVisible
		{
			get { return (bool)GetValue(IsLeftGridCellVisibleProperty); }
			private set { SetValue(IsLeftGridCellVisiblePropertyKey, value); }
		}

		public bool IsRightGridCellVisible
		{
			get { return (bool)GetValue(IsRightGridCellVisibleProperty); }
			private set { SetValue(IsRightGridCellVisiblePropertyKey, value); }
		}

		public bool IsCenterColumnVisible
		{
			get { return (bool)GetValue(IsCenterColumnVisibleProperty); }
			private set { SetValue(IsCenterColumnVisiblePropertyKey, value); }
		}

		#endregion
	}
}
