namespace GalraVia.Wpf
{
    /// <summary>
    /// The program's main window: it shows MainViewModel's content, overlay and busy state.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
