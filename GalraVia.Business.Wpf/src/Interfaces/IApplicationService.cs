namespace GalraVia.Business.Wpf.Interfaces
{
    /// <summary>
    /// Application lifecycle hooks for start and shutdown.
    /// </summary>
    public interface IApplicationService
    {
        /// <summary>
        /// This method is called at application start to initialize the application.
        /// </summary>
        void InitApplication();

        /// <summary>
        /// This method is called to shutdown the application.
        /// </summary>
        void ShutdownApplication();
    }
}
