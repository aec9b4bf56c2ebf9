/*
 * Service context that is created without a logged-in user; callers later set or clear the current
 * staff.
 */
using GalraVia.Shared.Settings;
using System;
using LanriRen.QUALARO.RepositoryModels;

namespace GalraVia.Business.Wpf
{
    public class ServiceContextWPF:BaseServiceContext
    {
        /// <summary>
        /// The null is cast to LoginData so the compiler picks that base constructor overload.
        /// </summary>
        public ServiceContextWPF(ISettings settings) : base((GalraVia.DomainModels.LoginData)null, settings)
        {
            _settings = settings;
        }

        public void SetStaff(AbstractLoginData<Guid> staff)
        {
            _staff = staff;
        }
        public void ResetStaff()
        {
          _staff =null;
        }
    }
}
