using System;
using System.Linq;
using System.Security.Claims;

namespace LanriRen.QUALARO.Core.Services
{
    public class ServiceContext : IServiceContext
    {
        private string _userName;

        /// <summary>
        /// The name given to the constructor; without one it is read from the current principal
        /// on every access, so the value follows the thread rather than the instance; an empty
        /// string means no user is present.
        /// </summary>
        public string UserName { get => _userName ?? (ClaimsPrincipal.Current != null ? ClaimsPrincipal.Current.Identity.Name : ""); private set { _userName = value; } }
        #region Instance-related

        // Note: The order of declaration is important here.
        // Static fields by default are initialized after
        // the first access to the class (import from the C#/VB specification).
        // Since _syncRoot is used when current instance is being (re)created
        // (and we access it later in the constructor)
        // it is critically important that static field initialization order
        // is from top to bottom, otherwise exception will be thrown.
        static object _syncRoot = new object();
        static long _instance = 0;

        // Instance
        long _currentInstance;

        #endregion

        public ServiceContext()
        {
            // The lock keeps concurrently created contexts from getting the same sequence number.
            lock (_syncRoot)
            {
                // Wraps before the increment can overflow, so Int64.MaxValue is never handed out
                // and numbering restarts at 0.
                if (_instance >= Int64.MaxValue)
                {
                    _instance = 0;
                }

                this._currentInstance = _instance++;
            }
        }
        public ServiceContext(string userName)
        {
            this.UserName = userName;
        }
        /// <summary>
        /// Example output: "#5, UserName: alice".
        /// </summary>
        public override string ToString()
        {
            return String.Format("#{0}, UserName: {1}", _currentInstance, UserName);
        }
    }
}
