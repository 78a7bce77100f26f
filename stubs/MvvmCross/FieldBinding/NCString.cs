// Stands in for MvvmCross.FieldBinding's string field: a bindable string (INC<string>) made with or
// without a first value.
namespace MvvmCross.FieldBinding
{
    public interface INCString : INC<string>
    {
    }

    public class NCString : NC<string>, INCString
    {
        public NCString()
        {
        }

        public NCString(string value) : base(value)
        {
        }
    }
}
