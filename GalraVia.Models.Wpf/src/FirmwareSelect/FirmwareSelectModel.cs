/*
 * Exposes one bindable list of compatible firmwares. It starts null until assigned, and each
 * assignment raises a change notification through the WpfModel base.
 */
using GalraVia.Models.Wpf.DataModels;
using System.Collections.ObjectModel;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.FirmwareSelect
{
	public class FirmwareSelectModel : WpfModel
	{
		public FirmwareSelectModel()
		{
			
		}
		
		private ObservableCollection<Firmware> _compatibleFirmwares;
		public ObservableCollection<Firmware> CompatibleFirmwares
		{
			get => _compatibleFirmwares;
			set
			{
				_compatibleFirmwares = value;
				OnPropertyChanged(() => CompatibleFirmwares);
			}
		}
	}
}
