/*
 * Overlay that shows a list of items as selection rows and returns the picked item through a
 * caller's callback. Items are wrapped by reading named properties through reflection, unless they
 * already are selection items. Two text filters narrow the list, and each filter change also
 * announces a change to the filtered list so bindings read it again. Picking an enabled row calls
 * the completion action with the model and the source item, then requests closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraVia.Models.Wpf.Shared;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.BaseOverlays
{
	/// <summary>
	/// Base without an item type that only exposes the select command resource; the two-parameter
	/// class below holds the list logic.
	/// </summary>
	public class SelectionListOverlay<TModel> : OverlayViewModel<TModel> where TModel : class
	{
		public static System.Windows.Input.ICommand SelectCommand => GetResource<System.Windows.Input.ICommand>("SelectCommand");

		public SelectionListOverlay(TModel model) : base(model)
		{

		}
	}

	public class SelectionListOverlay<T, TModel> : SelectionListOverlay<TModel> where TModel : class
	{
		private IEnumerable<SelectionItem> _selectionItems;

		private string _filterDisplayText;

		public IEnumerable<SelectionItem> FilteredSelectionItems
		{
			get
			{
                // There are four cases: with no filter the full list is returned, with one filter
                // only that column is matched, and with both filters both must match. Matching is
                // an ordinal, case-sensitive substring test, so "ab" keeps "Cab" but not "AB".
                if (String.IsNullOrEmpty(this.FilterDisplayText) && String.IsNullOrEmpty(this.FilterAdditionalColumn1))
				{
					return _selectionItems;
				}

                if (!String.IsNullOrEmpty(this.FilterDisplayText) && String.IsNullOrEmpty(this.FilterAdditionalColumn1))
				{
					return _selectionItems.Where(x => x.DisplayText.ToString().Contains(this.FilterDisplayText));
				}

				if (String.IsNullOrEmpty(this.FilterDisplayText) && !String.IsNullOrEmpty(this.FilterAdditionalColumn1))
				{
                    return _selectionItems.Where(x => x.AdditionalColumn1.ToString().Contains(this.FilterAdditionalColumn1));
				}

				return _selectionItems.Where(x => x.DisplayText.ToString().Contains(this.FilterDisplayText) && x.AdditionalColumn1.Contains(this.FilterAdditionalColumn1));
			}
		}
		
		public string FilterDisplayText
		{
			get
			{
				return _filterDisplayText;
			}

			set
			{
				_filterDisplayText = value;
				this.OnPropertyChanged(() => this.FilterDisplayText);
				// FilteredSelectionItems is computed on each read, so this notice is what makes
				// bound lists refresh.
				this.OnPropertyChanged(() => this.FilteredSelectionItems);
			}
		}

		private string _filterAdditionalColumn1;
		public string FilterAdditionalColumn1
		{
			get
			{
				return _filterAdditionalColumn1;
			}

			set
			{
				_filterAdditionalColumn1 = value;
				this.OnPropertyChanged(() => this.FilterAdditionalColumn1);
				this.OnPropertyChanged(() => this.FilteredSelectionItems);
			}
		}

		public Action<TModel, T> CompleteAction { get; private set; }

		public SelectionListOverlay(Action<TModel, T> completed, TModel model, IList<T> items) : this(completed, model, items, null, null, null)
		{

		}

		public SelectionListOverlay(Action<TModel, T> completed, TModel model, IList<T> items, string valueProperty, string displayProperty, string isEnabledProbperty) : this(completed, model, items, valueProperty, displayProperty, isEnabledProbperty, null, null)
		{
		}

		public SelectionListOverlay(Action<TModel, T> completed, TModel model, IList<T> items, string valueProperty, string displayProperty, string isEnabledProbperty, string additionalInformation1Property, string additionalInformation2Property) : base(model)
		{
			// A row whose IsEnabled is false cannot be selected, because the command's can-execute
			// check reads that flag.
			this.CommandHandler.Register(SelectCommand, (Action<SelectionItem>)Select, x => x.IsEnabled);

			this.CompleteAction = completed;

			SetSelectionItems(items, valueProperty, displayProperty, isEnabledProbperty, additionalInformation1Property, additionalInformation2Property);
		}

		#region Private

		private void SetSelectionItems(IList<T> items, string valueProperty, string displayProperty, string isEnabledProperty, string additionalInformation1Property, string additionalInformation2Property)
		{
			// A list that already holds selection items is used as it is, without reflection.
			if (items is IList<SelectionItem>)
			{
				this._selectionItems = items as IList<SelectionItem>;
				return;
			}

			// Empty names keep the later GetProperty calls from throwing on null. They find no
			// property, so those columns become empty text.
			if (additionalInformation1Property == null) additionalInformation1Property = string.Empty;
			if (additionalInformation2Property == null) additionalInformation2Property = string.Empty;
			List<SelectionItem> selectionItems = new List<SelectionItem>();

			// Without both a value and a display property name, no rows are built and the list
			// ends up empty.
			if (valueProperty != null && displayProperty != null)
			{
				// Property lookups use the first item's runtime type, so the other items are read
				// through that type's properties. An empty list gives no rows.
				T sampleObject = items.FirstOrDefault();

				if (sampleObject != null)
				{
					PropertyInfo valuePropertyInfo = sampleObject.GetType().GetProperty(valueProperty);
					PropertyInfo displayPropertyInfo = sampleObject.GetType().GetProperty(displayProperty);
					PropertyInfo isEnabledPropertyInfo = isEnabledProperty != null ? sampleObject.GetType().GetProperty(isEnabledProperty) : null;

					PropertyInfo additionalInformationColumn1PropertyInfo = sampleObject.GetType().GetProperty(additionalInformation1Property);
					PropertyInfo additionalInformationColumn2PropertyInfo = sampleObject.GetType().GetProperty(additionalInformation2Property);

					// If either named property is missing, the list stays empty instead of
					// throwing.
					if (valuePropertyInfo != null && displayPropertyInfo != null)
					{
						foreach (T item in items)
						{
							// The extra column properties must hold strings, because their values
							// are cast to string.
							SelectionItem newItem = new SelectionItem()
							{
								DisplayText = displayPropertyInfo.GetValue(item),
								Value = valuePropertyInfo.GetValue(item),
								SourceObject = item,
								AdditionalColumn1 = additionalInformationColumn1PropertyInfo != null ? (string)additionalInformationColumn1PropertyInfo.GetValue(item) : "",
								AdditionalColumn2 = additionalInformationColumn2PropertyInfo != null ? (string)additionalInformationColumn2PropertyInfo.GetValue(item) : ""
							};

							// Without an enabled-state property, IsEnabled keeps the value
							// SelectionItem gives it.
							if (isEnabledPropertyInfo != null)
							{
								newItem.IsEnabled = (bool)isEnabledPropertyInfo.GetValue(item);
							}

							selectionItems.Add(newItem);
						}
					}
				}
			}

			this._selectionItems = selectionItems;
		}

		private void Select(SelectionItem item)
		{
			// A row without a source object is cast to T itself, which fits lists that were passed
			// in as selection items.
			if (item.SourceObject == null)
			{
				CompleteAction(this.Model, (T)(object)item);
			}
			else
			{
				CompleteAction(this.Model, (T)item.SourceObject);
			}

			// The callback runs before the close request, while the overlay is still open.
			this.OnCloseRequested();
		}
		#endregion
	}
}
