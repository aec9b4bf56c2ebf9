/*
 * Builds a lookup from each code translation key to its texts in five cultures: de-DE, en-GB,
 * es-ES, fr-FR and it-IT. The rows come from the repository's GalraVia translations, read through
 * the caller's unit of work.
 */
using System.Collections.Generic;
using System.Globalization;
using LanriRen.QUALARO.Data;
using GalraVia.Business;
using GalraVia.Entities;
using GalraVia.Data.Repositories;


namespace GalraVia.Business.Services
{
    public class TranslationService : AbstractBusinessService
    {
        public TranslationService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        /// <summary>
        /// returns dictionary of PXD key to a dictionary of culture info -> code translation
        /// </summary>
        /// <param name="uow"></param>
        /// <returns></returns>
        public IDictionary<string, IDictionary<CultureInfo, string>> GetTranslations(IUnitOfWork uow)
        {
            ICodeTranslationRepository CTR = _repositoryFactory.Create<ICodeTranslationRepository>(uow);

            IDictionary<string, IDictionary<CultureInfo, string>> retTrans = new Dictionary<string, IDictionary<CultureInfo, string>>();
            // Rows that share a Key merge into one inner dictionary, and each culture's text from
            // a later row overwrites the earlier one. Because every row sets all five cultures,
            // two rows with Key X leave X holding only the second row's texts.
            foreach (CodeTranslation trans in CTR.GetGalraViaTranslations())
            {

                IDictionary<CultureInfo, string> dict;
                if (retTrans.ContainsKey(trans.Key))
                {
                    dict = retTrans[trans.Key];
                }
                else
                {
                    dict = new Dictionary<CultureInfo, string>();
                    retTrans.Add(trans.Key, dict);
                }

                // CultureInfo equality compares cultures by name, so a fresh instance per row
                // still finds the entry added for the same key by an earlier row.
                CultureInfo ci = new CultureInfo("de-DE");
                if (dict.ContainsKey(ci))
                {
                    // A null translation is stored as null rather than skipped, so every key
                    // always carries all five cultures.
                    dict[ci] = trans.TranslationDE; 
                }
                else
                {
                    dict.Add(ci, trans.TranslationDE);
                }

                ci = new CultureInfo("en-GB");
                if (dict.ContainsKey(ci))
                {
                    dict[ci] = trans.TranslationEN;
                }
                else
                {
                    dict.Add(ci, trans.TranslationEN);
                }

                ci = new CultureInfo("es-ES");
                if (dict.ContainsKey(ci))
                {
                    dict[ci] = trans.TranslationES;
                }
                else
                {
                    dict.Add(ci, trans.TranslationES);
                }

                ci = new CultureInfo("fr-FR");
                if (dict.ContainsKey(ci))
                {
                    dict[ci] = trans.TranslationFR;
                }
                else
                {
                    dict.Add(ci, trans.TranslationFR);
                }

                ci = new CultureInfo("it-IT");
                if (dict.ContainsKey(ci))
                {
                    dict[ci] = trans.TranslationIT;
                }
                else
                {
                    dict.Add(ci, trans.TranslationIT);
                }

            }

            // An empty repository result gives an empty outer dictionary, never null.
            return retTrans;
        }
    }
}
