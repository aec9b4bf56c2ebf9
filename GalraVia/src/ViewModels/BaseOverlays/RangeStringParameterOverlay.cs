/*
 * Selection list of named string values for a range-string parameter model. It passes an empty
 * string as the enabled-state property name and null for the second extra column.
 */
using System;
using System.Collections.Generic;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Wpf.Internal;

namespace GalraVia.Wpf.ViewModels.BaseOverlays
{
	public class RangeStringParameterOverlay : SelectionListOverlay<NamedValue<string>, RangeStringParameterModel>
	{
		public RangeStringParameterOverlay(Action<RangeStringParameterModel, NamedValue<string>> completed, RangeStringParameterModel model, IList<NamedValue<string>> items, string valueProperty, string displayProperty, string additionalInformation1Property) :
			base(completed, model, items, valueProperty, displayProperty, "", additionalInformation1Property, null)
		{
		}
	}
}
