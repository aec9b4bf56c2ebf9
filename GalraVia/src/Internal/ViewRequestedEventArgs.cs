/*
 * Event data naming the target view type and the parameters to hand it, both fixed at
 * construction.
 */
using System;

namespace GalraVia.Wpf.Internal
{
	public class ViewRequestedEventArgs
	{
		public object[] Parameters { get; private set; }
		public Type Type { get; private set; }
		internal ViewRequestedEventArgs(Type type, params object[] parameters)
		{
			this.Parameters = parameters;
			this.Type = type;
		}
	}
}
