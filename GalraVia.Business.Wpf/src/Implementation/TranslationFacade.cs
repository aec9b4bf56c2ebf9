/*
 * Fetches the translation table from TranslationService as a map from each key to its text per
 * culture. The read runs inside its own unit of work, which is disposed once the service returns.
 */
namespace GalraVia.Business.Wpf.Implementation
{
    using System.Collections.Generic;
    using System.Globalization;

    using AutoMapper;

    using LanriRen.QUALARO.Data;

    using global::GalraVia.Business.Services;
    using global::GalraVia.Business.Wpf.Interfaces;

    public class TranslationFacade : AbstractBusinessFacade, ITranslationFacade
    {
        private readonly TranslationService _translationService;

        public TranslationFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, TranslationService translationService)
            : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            this._translationService = translationService;
        }

        public IDictionary<string, IDictionary<CultureInfo, string>> GetTranslations()
        {
            // Uses the factory's default isolation level, unlike the ReadCommitted units in
            // MainWindowFacade. The returned dictionary outlives the unit of work.
            using (var unitOfWork = this._unitOfWorkFactory.Create())
            {
                return this._translationService.GetTranslations(unitOfWork);
            }
        }
    }
}
