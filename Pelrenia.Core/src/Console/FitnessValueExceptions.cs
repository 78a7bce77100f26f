using System;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// A value given for a fitness value lies outside what that value can hold.
    /// </summary>
    public class FitnessValueArgumentOutOfRangeException : ArgumentOutOfRangeException
    {
        public FitnessValue FitnessValue { get; }

        public FitnessValueArgumentOutOfRangeException(FitnessValue fitnessValue, object value)
            : base(fitnessValue.ToString(), value, $"Value {value} is out of range for {fitnessValue}")
        {
            FitnessValue = fitnessValue;
        }
    }

    /// <summary>
    /// A value given for a fitness value has a type that value cannot take.
    /// </summary>
    public class FitnessValueArgumentTypeException : ArgumentException
    {
        public FitnessValue FitnessValue { get; }

        public FitnessValueArgumentTypeException(FitnessValue fitnessValue, object value, Type expected)
            : base($"Value {value} of type {value?.GetType()} cannot be set to {fitnessValue} ({expected})")
        {
            FitnessValue = fitnessValue;
        }
    }
}
