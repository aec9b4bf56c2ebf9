namespace LanriRen.QUALARO.Wpf
{
    /// <summary>
    /// Marks the view models that can be requested and created through
    /// <see cref="Application.Create"/>.
    /// </summary>
    public interface IViewModel
    {
    }
}
