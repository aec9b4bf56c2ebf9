namespace LanriRen.QUALARO.Shared
{
    /// <summary>
    /// Starts and stops a layer of the application.
    /// </summary>
    public interface IBootstrapper
    {
        void Boot();

        void Shutdown();
    }
}
