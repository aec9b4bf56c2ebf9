/*
 * Backs the updates overlay. Initialize fills the model through the updates facade and starts a
 * background worker whose work only queues a model refresh onto the window's dispatcher, so the
 * refresh itself runs on the UI thread. Confirming runs the facade's update, then starts the
 * loader with the StartUpdate argument and exits. If the loader is missing, a confirmation overlay
 * reports it, and its OK closes this overlay.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ninject;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.Updates;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.Updates
{
	public class UpdatesOverlay : OverlayViewModel<UpdatesModel>
	{
		private BackgroundWorker _backgroundWorker;
		private readonly Dispatcher _dispatcher;

		[Inject]
		private IUpdatesFacade UpdatesFacade { get; set; }

		public static ICommand ConfirmCommand => GetResource<ICommand>();

		public UpdatesOverlay(Window window)
			: base(null)
		{
			// Captured so the worker's DoWork, which runs on a thread-pool thread, can queue the
			// model refresh back onto the window's thread.
			_dispatcher = window.Dispatcher;
			Model = new UpdatesModel();

			CommandHandler.Register(ConfirmCommand, OnConfirm);
		}

		public override void Initialize()
		{
			UpdatesFacade.FillModel(Model);

			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.DoWork += CheckForUpdates;
			_backgroundWorker.WorkerReportsProgress = true;
			_backgroundWorker.WorkerSupportsCancellation = true;
			_backgroundWorker.RunWorkerAsync();
		}

		private void CheckForUpdates(object sender, DoWorkEventArgs e)
		{
			_dispatcher.BeginInvoke(new Action(() =>
			{
				UpdatesFacade.RefreshModel(Model);
			}));
		}

		public void OnConfirm()
		{
			UpdatesFacade.Update(Model);

			// The loader is looked for in a Loader folder beside the executing assembly.
			FileInfo fileInfo = new FileInfo(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Loader", "GalraVia.Loader.exe"));
			if (fileInfo.Exists)
			{
				System.Diagnostics.Process.Start(fileInfo.FullName, "StartUpdate");
				Environment.Exit(0);
			}
			else
			{
				Request<ConfirmationYesNoOverlay>(new Action(() => { OnCloseRequested(); }), null, null, Translation.Engine.TranslateString("Ok"), string.Empty, string.Empty, Translation.Engine.TranslateString("UpdaterNotFoundTitle"), Translation.Engine.TranslateString("UpdaterNotFound"), false, false, new Models.Wpf.StandardOverlays.ConfirmationYesNoOverlayModel());
			}
		}
	}
}
