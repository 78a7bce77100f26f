/*
 * Declares, in the System and Microsoft namespaces where C# looks for them, the attributes that
 * record nullable reference annotations, plus the data-less Embedded marker, so they are available
 * inside this assembly.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One byte per annotated type position; the single-byte constructor wraps its flag in a
        /// one-element array, so readers always get an array.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            NullableFlags = new[]
            {
                flag
            };
        }

        public NullableAttribute(byte[] flags)
        {
            // The caller's array is stored as given, not copied.
            NullableFlags = flags;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte flag)
        {
            this.Flag = flag;
        }
    }
}

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute: System.Attribute
    { }
}
