/*
 * Looks up the read-only facade that serves a given fitness value.
 */
using System;
using Pelrenia.Core.Facades;

namespace Pelrenia.Core.Services
{
    public interface IFacadeRepository
    {
        IReadOnlyValueFacade GetFacade(FitnessValue value);
    }
}
