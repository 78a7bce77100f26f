/*
 * A bindable boolean field that can be flipped or forced to true or false through methods, each of
 * which assigns Value.
 */
using MvvmCross.FieldBinding;

namespace Wolf.Core.Util
{
    public class BooleanCycle : NC<bool>
    {
        public BooleanCycle(bool value = false)
            : base(value)
        {
        }

        public void SwitchValue()
        {
            Value = !Value;
        }

        public void SetTrue()
        {
            Value = true;
        }

        public void SetFalse()
        {
            Value = false;
        }
    }
}
