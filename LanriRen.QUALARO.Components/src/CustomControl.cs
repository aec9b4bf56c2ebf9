using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LanriRen.QUALARO.Components
{
	/// <summary>
	/// Base of the lookless controls of this library: helpers to change the default values of
	/// inherited properties and to take properties that are not set from the data context.
	/// </summary>
	public class CustomControl : Control
	{
		/// <summary>
		/// Properties per control type that take their value from the data context's property of
		/// the same name when nothing else sets them.
		/// </summary>
		private static readonly Dictionary<Type, List<DependencyProperty>> _dataContextFallbacks = new Dictionary<Type, List<DependencyProperty>>();

		public CustomControl()
		{
			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>
		/// Gives the property a new default value for the owner type and its subclasses.
		/// </summary>
		protected static void OverrideDefault(DependencyProperty dp, Type ownerType, object defaultValue)
		{
			dp.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(defaultValue));
		}

		/// <summary>
		/// The given properties of the owner type (and its subclasses) are bound to the data
		/// context's properties of the same name, unless a local value, binding or style sets them.
		/// </summary>
		protected static void FallbackToDataContext(Type ownerType, List<DependencyProperty> properties)
		{
			_dataContextFallbacks[ownerType] = properties;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
			{
				return;
			}

			var dataContextType = e.NewValue.GetType();

			for (var type = GetType(); type != typeof(CustomControl); type = type.BaseType)
			{
				if (!_dataContextFallbacks.TryGetValue(type, out var properties))
				{
					continue;
				}

				foreach (var property in properties)
				{
					// A binding set here earlier counts as local and stays; it follows the new
					// data context by itself.
					if (DependencyPropertyHelper.GetValueSource(this, property).BaseValueSource >= BaseValueSource.Style)
					{
						continue;
					}

					if (dataContextType.GetProperty(property.Name) != null)
					{
						SetBinding(property, new Binding(property.Name));
					}
				}
			}
		}
	}
}
