/*
 * Internal attribute allowed on most kinds of member. Its AllMembers and Conditional fields are
 * set as named arguments, as in [Preserve(AllMembers = true)].
 */
using System;

namespace RefitInternalGenerated
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
