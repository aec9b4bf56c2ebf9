/*
 * Event data naming a requested control type, held in a property called Action, plus an optional
 * description; only internal constructors set them.
 */
using GalraVia.Shared.Enums;

namespace GalraVia.Wpf.Internal
{
	public class ControlTypeChangeRequestedEventArgs
	{
		public ControlType Action { get; private set; }
		public string Description { get; private set; }
		internal ControlTypeChangeRequestedEventArgs(ControlType action)
		{
			this.Action = action;
		}

		internal ControlTypeChangeRequestedEventArgs(ControlType action, string description) : this(action)
		{
			this.Description = description;
		}
	}
}
