/*
 * Holds a username, password, user key of any chosen type and permission list, all filled by one
 * constructor and replaceable later through public setters.
 */
namespace LanriRen.QUALARO.RepositoryModels
{
    using System.Collections.Generic;

    public class AbstractLoginData<TKey>
    {
        public AbstractLoginData(string username, string password, TKey userId, IList<string> permissions)
        {
            Password = password;
            Username = username;
            UserId = userId;
            // The caller's list reference is stored as it is, so later changes to that list show
            // up here.
            Permissions = permissions;
        }

        public TKey UserId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public IList<string> Permissions { get; set; }
    }
}
