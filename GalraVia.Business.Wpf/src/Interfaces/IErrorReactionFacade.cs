/*
 * Supplies the error reaction entities through GetAll.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    using System.Collections.Generic;

    using global::GalraVia.Entities;

    public interface IErrorReactionFacade
    {
        List<ErrorReaction> GetAll();
    }
}
