using System;
using System.Diagnostics;
using System.Reflection;

namespace LanriRen.QUALARO.Shared
{
    public static class MailTools
    {
        /// <summary>
        /// Opens a new message in the user's mail program for reporting an error.
        /// </summary>
        public static void SendErrorMail()
        {
            string product = Assembly.GetEntryAssembly()?.GetName().Name;
            string subject = Uri.EscapeDataString(product + " error report");
            Process.Start(new ProcessStartInfo("mailto:?subject=" + subject) { UseShellExecute = true });
        }
    }
}
