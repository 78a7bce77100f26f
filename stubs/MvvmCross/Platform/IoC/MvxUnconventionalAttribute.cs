// Stand-in for MvvmCross 5.x MvvmCross.Platform.IoC.MvxUnconventionalAttribute: marks a class that convention
// scans (value converters registered by name, view lookups) leave out.
using System;

namespace MvvmCross.Platform.IoC
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxUnconventionalAttribute : Attribute
    {
    }
}
