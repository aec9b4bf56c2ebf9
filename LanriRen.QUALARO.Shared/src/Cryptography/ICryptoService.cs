/*
 * An interface that declares no members, so it requires nothing.
 */
namespace LanriRen.QUALARO.Shared.Cryptography
{
    public interface ICryptoService
    {
    }
}
