using System;
using System.Runtime.InteropServices;
using System.Security;

namespace LanriRen.QUALARO.Shared.Extensions
{
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Returns the plain text of the secure string; the unmanaged copy is zeroed and freed.
        /// </summary>
        public static string GetString(this SecureString secureString)
        {
            IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
