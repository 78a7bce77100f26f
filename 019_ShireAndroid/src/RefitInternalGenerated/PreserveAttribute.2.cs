/*
 * Declares an internal marker attribute named Preserve. It can be placed on types, members,
 * constructors, events, interfaces and delegates, and it holds two boolean flags with no behavior
 * of its own.
 */
namespace RefitInternalGenerated
{
    using global::System;
    
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum |global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property |global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
