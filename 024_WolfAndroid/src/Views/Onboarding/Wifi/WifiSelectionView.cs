/*
 * Onboarding fragment that lists Wi-Fi networks found by WifiSelectionViewModel and connects to
 * the one tapped. OnViewCreated picks the title from IsStrengthMirror, binds the list's items,
 * item clicks and visibility, shows the loading indicator by its own flag, and routes connection
 * errors to the "Message" target. It then installs WifiListViewAdapter, which builds each row as a
 * WifiFoundListItem in code.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding.Update;
using Wolf.Core.ViewModels.Onboarding.Wifi;

namespace Wolf.Android.Views.Onboarding.Wifi
{
	public class WifiSelectionView : BaseFragment<WifiSelectionViewModel>
	{
		protected override int LayoutId => Resource.Layout.WifiSelection_view;

		private FenrevioTextView _title;
		private MvxListView _listView;
		private BlockedLoadingView _loadingView;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			_title = View.FindViewById<FenrevioTextView>(Resource.Id.wifiSelection_titleText);
			_title.Text = AppStrings.select_wifi_title;
			// The default title is replaced when the view model reports a strength mirror.
			if (ViewModel.IsStrengthMirror)
			{
				_title.Text = AppStrings.select_wifi_title_strength_mirror;
			}
			_listView = View.FindViewById<MvxListView>(Resource.Id.wifiSelection_listView);

			_listView = View.FindViewById<MvxListView>(Resource.Id.wifiSelection_listView);

			_loadingView = view.FindViewById<BlockedLoadingView>(Resource.Id.wifiSelection_loadingIndicator);

			var visibilityConverter = new VisibilityGoneValueConverter(false);

			var set = this.CreateBindingSet<WifiSelectionView, WifiSelectionViewModel>();
			set.Bind(_listView).For(v => v.ItemsSource).To(x => x.Networks);
			set.Bind(_listView).For(Shire.Android.Controls.MvxBindingHelpers.ItemClickEvent(_listView)).To(x => x.Connect);
			// The list and the loading indicator are bound to separate view-model flags through
			// the same converter.
			set.Bind(_listView).For("Visibility").To(vm => vm.IsNotLoadingIndicatorVisible)
				.WithConversion(visibilityConverter);
			set.Bind(_loadingView).For("Visibility").To(vm => vm.IsLoadingIndicatorVisible)
				.WithConversion(visibilityConverter);

			// One-way: errors flow from the view model to the view only.
			set.Bind(this).For("Message").To(vm => vm.WifiConnectError).OneWay();
			set.Apply();

			// The adapter is replaced after set.Apply, so the bindings above have already been
			// applied when it is installed.
			_listView.Adapter = new WifiListViewAdapter(Activity, BindingContext as IMvxAndroidBindingContext);
		}

		protected override void CleanUp()
		{
			_title.DisposeSafe();
			_listView.DisposeSafe();
			_loadingView.DisposeSafe();
		}
	}

	/// <summary>
	/// Adapter that always produces WifiFoundListItem rows, whatever the template id.
	/// </summary>
	internal class WifiListViewAdapter : MvxListViewAdapter<object>
	{
		public WifiListViewAdapter(Context context, IMvxAndroidBindingContext bindingContext)
			: base(context, bindingContext, int.MinValue)
		{
		}

		/// <summary>
		/// templateId is ignored: each row is a new WifiFoundListItem, and setting its DataContext
		/// to the item points its bindings at that network.
		/// </summary>
		protected override IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
		{
			var item = new WifiFoundListItem(Context);
			item.DataContext = dataContext;
			return item;
		}

		protected override int GetTemplateIdForPosition(int position)
		{
			// The same layout id for every position, so the list has a single row type.
			return Resource.Layout.WifiFound_listItem;
		}
	}
}
