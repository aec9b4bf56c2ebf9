/*
 * Startup runs in a fixed order. Boot builds the container and boots the layers. Resolver is then
 * pointed at Boot.Create, so that Create can build MainViewModel. InitComplete runs before the
 * view model becomes the window's DataContext. On exit the view model is disposed first, then
 * Boot, which shuts down the layers.
 */
using System.Windows;
using LanriRen.QUALARO.Wpf.Commands;
using LanriRen.QUALARO.Wpf.Windows;

namespace GalraVia.Wpf
{
    /// <summary>
    /// The program: resources from App.xaml, then the start (Boot), the main view model and the main
    /// window; on exit the layers shut down.
    /// </summary>
    public partial class Application : LanriRen.QUALARO.Wpf.Application
    {
        private Boot _boot;
        private MainViewModel _mainViewModel;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            _boot = new Boot();
            _boot.Start();
            // Must come before the first Create call, which resolves through Boot.Create.
            Resolver = _boot.Create;

            var viewModel = (MainViewModel)Create(typeof(MainViewModel));
            viewModel.InitComplete();
            _mainViewModel = viewModel;

            var window = new MainWindow { DataContext = viewModel };
            WindowManager.Instance.MainWindow = window;
            BusyIndicator.Initialize(window);
            // Updates are posted to the window's dispatcher so the view model is changed only on
            // the UI thread; with null args only visibility changes.
            BusyIndicator.ChangeBusyIndicator += (sender, args) => Dispatcher.BeginInvoke(new System.Action(() =>
            {
                viewModel.IsBusyVisible = BusyIndicator.IsBusy;
                if (args != null)
                {
                    viewModel.BusyStep = args.CurrentStep;
                    viewModel.BusyPercentage = args.CurrentPercentage;
                }
            }));

            MainWindow = window;
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Null checks cover an exit before OnStartup has assigned these fields.
            _mainViewModel?.Dispose();
            _boot?.Dispose();
            base.OnExit(e);
        }
    }
}
