using System;

namespace Shire.Core.Util
{
    /// <summary>
    /// A stream of signals that carry no value (workout started, app went to the background ...).
    /// </summary>
    public interface NonGenericObservable : IObservable<object>
    {
    }
}
