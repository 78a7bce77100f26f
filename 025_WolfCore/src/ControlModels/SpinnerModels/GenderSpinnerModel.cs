/*
 * A spinner item that carries a gender string, which stays fixed after construction, beside its
 * index and caption.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    public class GenderSpinnerModel : FenrevioSpinnerModel
    {
        private readonly string _gender;

        public string Gender => _gender;

        public GenderSpinnerModel(int index, string caption, string gender) : base(index, caption)
        {
            _gender = gender;
        }
    }
}
