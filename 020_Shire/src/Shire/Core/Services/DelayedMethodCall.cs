/*
 * Pairs a method name with a dictionary of named arguments, both set once; the dictionary
 * reference is stored as given.
 */
using System.Collections.Generic;

namespace Shire.Core.Services
{
    public class DelayedMethodCall
    {
        public string MethodName { get; }

        public IDictionary<string, object> Arguments { get; }

        public DelayedMethodCall(string methodName, IDictionary<string, object> arguments)
        {
            MethodName = methodName;
            Arguments = arguments;
        }
    }
}
