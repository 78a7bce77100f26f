using System;
using System.Linq;
using System.Reflection;
using Pelrenia.Core.Facades;

namespace Pelrenia.Core.Util
{
    public static class FitnessValuePropertyExtensions
    {
        /// <summary>
        /// The fitness values named by FitnessValueProperty attributes on the type's properties.
        /// </summary>
        public static FitnessValue[] GetFitnessValuesForPropertyAttributes(this Type type) =>
            type.GetProperties()
                .Select(p => p.GetCustomAttribute<FitnessValueProperty>())
                .Where(a => a != null)
                .Select(a => a.FitnessValue)
                .Distinct()
                .ToArray();
    }
}
