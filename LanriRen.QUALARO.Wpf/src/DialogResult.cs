/*
 * Outcome of a dialog, where Cancel is the default value, zero.
 */
namespace LanriRen.QUALARO.Wpf
{
    public enum DialogResult
    {
        Cancel,
        OK
    }
}
