/*
 * Looks up login data for a user by id, by login and password hash, or by user name.
 */
using LanriRen.QUALARO.RepositoryModels;

namespace LanriRen.QUALARO.Data.Repositories
{
    public interface ILoginRepository<TKey>
    {
        AbstractLoginData<TKey> GetLoginData(TKey userId);
        AbstractLoginData<TKey> GetLoginData(string login, string passwordHash);
        AbstractLoginData<TKey> GetUserByLogin(string userName);
    }
}
