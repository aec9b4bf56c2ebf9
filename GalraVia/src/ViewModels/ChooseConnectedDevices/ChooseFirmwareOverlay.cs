/*
 * Overlay for choosing firmware for a device update, either from the versions the state machine
 * holds or from a file on disk. Both paths request closing first and then pass a file path, with
 * true, to the caller's check-data-needs-saving callback. A chosen version is downloaded through
 * the updates facade and written to a fixed temporary file under the save path. The overlay can
 * also save the current parameter file through a save dialog, returning whether saving happened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.ChooseConnectedDevices
{
	public class ChooseFirmwareOverlay : OverlayViewModel<ChooseFirmwareModel>
	{
		private Action _firmwareUpdateOverlay;
		private Action<string, bool> _checkDataNeedsSavingOverlay;
		private IOLinkFirmwareVersion _selectedFirmware;
		#region Injected
		[Ninject.Inject]
		private StateMachine StateMachine { get; set; }

		[Ninject.Inject]
		private IUpdatesFacade UpdatesFacade { get; set; }
		[Ninject.Inject]
		private IDevicePageFacade DevicePageFacade { get; set; }
		#endregion

		public static System.Windows.Input.ICommand ChooseFirmwareFromFileCommand => GetResource<System.Windows.Input.ICommand>("ChooseFirmwareFromFileCommand");
		public static System.Windows.Input.ICommand ChooseFirmwareCommand => GetResource<System.Windows.Input.ICommand>("ChooseFirmwareCommand");

		#region Ctor

		public ChooseFirmwareOverlay(Action FirmwareUpdateOverlay, Action<string, bool> CheckDataNeedsSavingOverlay) : base(null)
		{
			this._firmwareUpdateOverlay = FirmwareUpdateOverlay;
			this._checkDataNeedsSavingOverlay = CheckDataNeedsSavingOverlay;
			// Choose stays disabled until a version is selected, so OnConfirm does not check for
			// null.
			this.CommandHandler.Register(ChooseFirmwareCommand, OnConfirm, () => SelectedFirmware != null);
			this.CommandHandler.Register(ChooseFirmwareFromFileCommand, OnOpenFirmwareFile);
		}

		#region Override

		public override void Initialize()
		{
			this.Model = StateMachine.GetScreenModel<ChooseFirmwareModel>();
			List<IOLinkFirmwareVersion> firmwareVersions = StateMachine.AvailableVersions;
			// The collection is created on first use and afterwards refilled in place, so bindings
			// to that same collection see the new entries.
			if (this.Model.FirmwareVersions == null)
				this.Model.FirmwareVersions = new ObservableCollection<IOLinkFirmwareVersion>();
			this.Model.FirmwareVersions.Clear();
			foreach (IOLinkFirmwareVersion version in firmwareVersions)
				this.Model.FirmwareVersions.Add(version);
		}
		
		#endregion

		#endregion

		public IOLinkFirmwareVersion SelectedFirmware
		{
			get
			{
				return this._selectedFirmware;
			}

			set
			{
				this._selectedFirmware = value;
				this.OnPropertyChanged(() => this.SelectedFirmware);
			}
		}

		#region Private

		public void OnConfirm()
		{
			// The close request comes first. The download and the file write then run
			// synchronously on the calling thread, and any failure surfaces from this call.
			OnCloseRequested();

			byte[] firmwareSource = UpdatesFacade.DownloadFirmwareFile(SelectedFirmware);
			// Every confirm writes to the same file name under the save path, and
			// File.WriteAllBytes replaces an existing file.
			string fileName = Path.Combine(DevicePageFacade.GetSavePath().FullName, "tempfile.iolfw");
			File.WriteAllBytes(fileName, firmwareSource);
			_checkDataNeedsSavingOverlay(fileName, true);
		}

		public bool SaveAsParameterFile()
		{
			ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

			// With no file name yet, a default name under the save path is proposed. If the save
			// path is null, the ?. yields null and the name starts with a bare backslash.
			if (this.StateMachine.ParameterFile.Filename == null)
				this.StateMachine.ParameterFile.Filename = new FileInfo(this.DevicePageFacade.GetSavePath()?.ToString() + "\\" + "Neue Datei.pxdx");

			var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			saveFileDialog.Filter = "GalraVia|*.pxdx";
			saveFileDialog.Title = translationEngine.TranslateString("SaveFileDialogTitle");
			saveFileDialog.InitialDirectory = this.StateMachine.ParameterFile.Filename.Directory.ToString();
			saveFileDialog.FileName = this.StateMachine.ParameterFile.Filename.Name;
			// Returns true only when the dialog is accepted with a name and the file is saved.
			// Cancelling still leaves the proposed default name stored on the parameter file.
			if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != string.Empty)
			{
				this.StateMachine.ParameterFile.Filename = new FileInfo(saveFileDialog.FileName);
				// A missing customer area id is passed as its type's default value.
				DevicePageFacade.SaveParameterFile(this.StateMachine.ParameterFile, this.StateMachine.IsDeviceConnected, this.StateMachine.ProgramMode, this.StateMachine.CustomerAreaId.GetValueOrDefault());
				return true;
			}

			return false;
		}

		public void OnOpenFirmwareFile()
		{
			var dialog = new System.Windows.Forms.OpenFileDialog();
			dialog.Multiselect = false;
			dialog.DefaultExt = ".xml";
			// Accepts .iolfw and .xml files. DefaultExt only adds an extension when the user types
			// a name without one.
			dialog.Filter = "IOLink Firmware|*.iolfw|IOLink Xml|*.xml";
			dialog.Title = "Select firmware file";
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// An empty name returns without requesting closing, so the overlay stays open.
				if (string.IsNullOrEmpty(dialog.FileName))
					return;
				OnCloseRequested();
				_checkDataNeedsSavingOverlay(dialog.FileName, true);
			}
		}

		#endregion
	}
}
