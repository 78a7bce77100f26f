using System;
using System.Threading.Tasks;

namespace Pelrenia.Core.Facades
{
    /// <summary>
    /// A facade over one fitness value of the current console.
    /// </summary>
    public interface IReadOnlyValueFacade
    {
        FitnessValue Type { get; }
    }

    public interface IReadOnlyValueFacade<T> : IReadOnlyValueFacade
    {
        T Convert(object raw);
        IObservable<FitnessValueChange<T>> ObserveChanges();
        Task<T> GetValueAsync();
        T GetMostRecentValue();
    }

    /// <summary>
    /// A facade that joins several fitness values into one object.
    /// </summary>
    public interface IMultiReadFacade
    {
    }
}
