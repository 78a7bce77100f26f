using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// A provider whose keys are the host of the asked URI (<c>scheme://key</c>), each answered by its own lookup at
    /// the time it is asked; an unknown key is refused as the other providers refuse it.
    /// </summary>
    public abstract class KeyedWebViewDataProvider : BaseWebViewDataProvider
    {
        protected abstract IDictionary<string, Func<Task<string>>> Values { get; }

        public override string[] GetAllSupportedKeys() => Values.Keys.ToArray();

        public override Task<string> GetData(Uri uri)
        {
            if (!Values.TryGetValue(uri.Host, out var value))
                throw new KeyNotSupportedException($"{Scheme} provider didn't recognize key {uri.Host}");
            return value();
        }

        protected static Func<Task<string>> Now(Func<object> value) => () => Task.FromResult(value()?.ToString());
    }
}
