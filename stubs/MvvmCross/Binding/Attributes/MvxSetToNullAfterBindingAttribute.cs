// Stand-in for MvvmCross 5.x MvvmCross.Binding.Attributes.MvxSetToNullAfterBindingAttribute: marks a view
// property that the binding clears (sets to null) when its bindings are cleared.
using System;

namespace MvvmCross.Binding.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}
