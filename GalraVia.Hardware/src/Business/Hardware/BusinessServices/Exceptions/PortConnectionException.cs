/*
 * Exception with no message or fields, recognised only by its type.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices.Exceptions
{
	public class PortConnectionException : ApplicationException
	{
		public PortConnectionException()
		{
		}
	}
}
