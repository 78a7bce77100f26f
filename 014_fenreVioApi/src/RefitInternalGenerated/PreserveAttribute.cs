/*
 * Internal attribute that can be applied to any target; it carries two boolean flags and has no
 * behaviour of its own.
 */
namespace RefitInternalGenerated
{
    using System;

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class PreserveAttribute : Attribute {
        public bool AllMembers;
        public bool Conditional;
    }
}
