using System;

namespace Pelrenia.Core.Util
{
    /// <summary>
    /// Names the fitness value a facade class serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FacadeFitnessTypeAttribute : Attribute
    {
        public FitnessValue FitnessValue { get; }

        public FacadeFitnessTypeAttribute(FitnessValue fitnessValue)
        {
            FitnessValue = fitnessValue;
        }
    }
}
