/*
 * Has no members beyond an empty constructor; ParameterSetEventArgs carries lists of it.
 */
using GalraVia.Hardware.Interfaces;

namespace GalraVia.Hardware.Models
{
    public class ParameterSetModel 
    {
		public ParameterSetModel()
		{

		}
	}
}
