/*
 * RequestProcessValues returns nothing, so process values reach callers only through the
 * ProcessValuesReceived event.
 */
using GalraVia.Models.Wpf.DataModels;
using System;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IProcessValueFacade
    {
        event EventHandler<ProcessValues> ProcessValuesReceived;

        void RequestProcessValues();
    }
}
