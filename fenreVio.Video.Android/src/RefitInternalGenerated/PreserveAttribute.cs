/*
 * Declares an internal marker attribute that carries no behavior and can be used on most type and
 * member kinds.
 */
using System;

namespace RefitInternalGenerated
{
    [AttributeUsage(
        AttributeTargets.Class
            | AttributeTargets.Struct
            | AttributeTargets.Enum
            | AttributeTargets.Constructor
            | AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field
            | AttributeTargets.Event
            | AttributeTargets.Interface
            | AttributeTargets.Delegate
    )]
    sealed internal class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// These are public fields, so callers set them as named arguments, e.g.
        /// [Preserve(AllMembers = true)]; both default to false.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
