// Use this preprocessor directive to skip this file (e.g. if you are using .NET Core or .NET 5+).
#if !NETCOREAPP && !NET5_0_OR_GREATER

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Event |
        AttributeTargets.Field |
        AttributeTargets.GenericParameter |
        AttributeTargets.Parameter |
        AttributeTargets.Property |
        AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        // This attribute is void of any logic because it is used by the C# compiler when emitting type information
        public NullableAttribute(byte b)
        {
            NullableFlags = new byte[] { b };
        }

        public NullableAttribute(byte[] b)
        {
            NullableFlags = b;
        }
    }

    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Delegate |
        AttributeTargets.Interface |
        AttributeTargets.Method |
        AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        // This attribute is void of any logic because it is used by the C# compiler when emitting type information
        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
    }
}

#endif
