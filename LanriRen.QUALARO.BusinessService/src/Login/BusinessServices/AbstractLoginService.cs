/*
 * Login lookups for users whose key type is chosen by the subclass. Each method creates a new
 * login repository from the factory, bound to the unit of work the caller passes, and returns that
 * repository's result unchanged. All three methods are virtual, so subclasses can replace any
 * lookup.
 */
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.Repositories;
using LanriRen.QUALARO.RepositoryModels;

namespace LanriRen.QUALARO.BusinessService.Login.BusinessServices
{
    public abstract class AbstractLoginService<TKey> : AbstractBusinessService<IServiceContext>
    {
        public AbstractLoginService(IRepositoryFactory repositoryFactory, IServiceContext serviceContext) : base(repositoryFactory, serviceContext)
        {
        }

        public virtual AbstractLoginData<TKey> GetLoginData(IUnitOfWork uow, TKey userId)
        {
            var loginRepository = _repositoryFactory.Create<ILoginRepository<TKey>>(uow);
            return loginRepository.GetLoginData(userId);
        }

        /// <summary>
        /// Matching on user name and password is left entirely to the repository.
        /// </summary>
        public virtual AbstractLoginData<TKey> GetLoginData(IUnitOfWork uow, string userName, string password)
        {
            var loginRepository = _repositoryFactory.Create<ILoginRepository<TKey>>(uow);
            return loginRepository.GetLoginData(userName, password);
        }

        /// <summary>
        /// Looks up by user name alone, with no password check.
        /// </summary>
        public virtual AbstractLoginData<TKey> GetUserByLogin(IUnitOfWork uow, string userName)
        {
            var loginRepository = _repositoryFactory.Create<ILoginRepository<TKey>>(uow);
            return loginRepository.GetUserByLogin(userName);
        }
    }
}
