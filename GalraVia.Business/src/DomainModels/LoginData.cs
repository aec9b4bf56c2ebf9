using System;
using System.Collections.Generic;
using LanriRen.QUALARO.RepositoryModels;

namespace GalraVia.DomainModels
{
    /// <summary>
    /// The logged-in staff member of this program; its key is a Guid.
    /// </summary>
    public class LoginData : AbstractLoginData<Guid>
    {
        public LoginData(string username, string password, Guid userId, IList<string> permissions)
            : base(username, password, userId, permissions)
        {
        }
    }
}
