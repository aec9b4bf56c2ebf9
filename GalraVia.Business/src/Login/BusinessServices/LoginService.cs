/*
 * Login service built on AbstractLoginService with Guid keys; the repository factory and
 * application context go to the base, and the crypto service is kept in _cryptoService.
 */
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.BusinessService.Login.BusinessServices;
using GalraVia.Data.Repositories;
using LanriRen.QUALARO.Shared.Cryptography;
using System;
using LanriRen.QUALARO.Core.Services;

namespace GalraVia.Business.Login.BusinessServices
{
    public class LoginService : AbstractLoginService<Guid>
    {
        private readonly ICryptoService _cryptoService;

        public LoginService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext, ICryptoService cryptoService)
            : base(repositoryFactory, serviceContext)
        {
            _cryptoService = cryptoService;
        }
    }
}
