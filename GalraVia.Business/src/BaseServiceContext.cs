/*
 * Carries the logged-in staff member and the application settings into business services as their
 * IApplicationServiceContext.
 */
using GalraVia.DomainModels;
using GalraVia.Shared.Settings;
using System;
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.RepositoryModels;
using LanriRen.QUALARO.Shared.Exceptions;

namespace GalraVia.Business
{
    public class BaseServiceContext : IApplicationServiceContext
    {
        protected AbstractLoginData<Guid> _staff;
        protected ISettings _settings;

        /// <summary>
        /// The LoginData argument is stored under its AbstractLoginData&lt;Guid&gt; base type.
        /// </summary>
        public BaseServiceContext(LoginData staff, ISettings settings)
        {
            _staff = staff;
            _settings = settings;
        }

        public AbstractLoginData<Guid> Staff 
        {
            get
            {
                return _staff;
            }
        }

        public ISettings Settings
        {
            get
            {
                return _settings;
            }
        }

        /// <summary>
        /// Null when no staff was given, because of the null-conditional access.
        /// </summary>
        public string UserName
        {
            get
            {
                return _staff?.Username;
            }
        }
    }
}
