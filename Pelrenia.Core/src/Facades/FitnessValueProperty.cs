using System;

namespace Pelrenia.Core.Facades
{
    /// <summary>
    /// This is an attribute for properties on Facades which describes which fitness
    /// value the property will contain.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FitnessValueProperty : Attribute
    {
        /// <summary>
        /// The fitness value the marked property holds.
        /// </summary>
        public FitnessValue FitnessValue { get; }
        /// <summary>
        /// Applies to properties only, per the AttributeUsage above.
        /// </summary>
        public FitnessValueProperty(FitnessValue fitnessValue)
        {
            FitnessValue = fitnessValue;
        }
    }
}
