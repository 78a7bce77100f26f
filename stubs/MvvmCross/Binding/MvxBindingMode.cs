// Stand-in for MvvmCross 5.x MvvmCross.Binding core names: MvxBindingMode, MvxBindingConstant.
namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    public static class MvxBindingConstant
    {
        /// <summary>A converter's answer when it cannot convert the value: the target is left as it is.</summary>
        public static readonly object UnsetValue = new object();
    }
}
