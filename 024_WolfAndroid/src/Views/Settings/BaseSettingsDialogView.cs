using Android.Views;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views.Settings
{
    /// <summary>
    /// Base of the settings dialogs: a dialog as wide as the dimension the dialog names, as tall as its content.
    /// </summary>
    public abstract class BaseSettingsDialogView<TViewModel> : BaseDialogFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        /// <summary>The dimension resource of the dialog's width.</summary>
        protected abstract int MeasuredWidthDimenRes { get; }

        public override void OnStart()
        {
            base.OnStart();

            var window = Dialog?.Window;
            if (window == null)
                return;
            window.SetLayout((int)Resources.GetDimension(MeasuredWidthDimenRes), ViewGroup.LayoutParams.WrapContent);
        }
    }
}
