/*
 * Abstract base for full-screen web views whose view model is closeable; it changes only the
 * layout, to the closeable web view layout, and takes everything else from the full-screen base.
 */
using Wolf.Core.ViewModels;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Core.ShireMvx;
using Wolf.Core;

namespace Wolf.Android.Views
{
	public abstract class BaseCloseableWebViewView<TBaseCloseableWebViewModel>
		: BaseFullScreenWebViewView<TBaseCloseableWebViewModel>
		where TBaseCloseableWebViewModel : BaseCloseableWebViewModel
	{
		protected override int LayoutResId => Resource.Layout.base_closeablewebview;
	}
}
