/*
 * Service context that adds Guid-keyed staff login data and the application settings.
 */
using GalraVia.Shared.Settings;
using System;
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.RepositoryModels;

namespace GalraVia.Business
{
    public interface IApplicationServiceContext : IServiceContext
    {
        AbstractLoginData<Guid> Staff { get; }

        ISettings Settings { get; }
    }
}
