/*
 * An empty class implementing ICryptoService; it adds no members or behavior.
 */
namespace LanriRen.QUALARO.Shared.Cryptography
{
    public class MD5CryptoService : ICryptoService
    {
    }
}
