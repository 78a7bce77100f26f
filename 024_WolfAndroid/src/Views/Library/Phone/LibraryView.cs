/*
 * Phone activity for LibraryViewModel. It uses the view_library_phone layout, fades in and out on
 * base_layout and hides the footer shadow. In SetupView it binds the toolbar title to
 * HeaderToolbarText, sets up the web view and adds the shared toolbar bindings.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Library;
using AndroidX.CoordinatorLayout.Widget;
using static Android.Resource;
using static Android.Resource.Attribute;
using static Android.Views.View;

namespace Wolf.Android.Views.Library.Phone
{
    /// <summary>
    /// The listed configuration changes are handled without recreating the activity, and the screen
    /// is locked to portrait.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode, Theme = "@style/LightNoActionBarTheme.NoAnimation", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(LibraryViewModel))]

    public class LibraryView : MainToolbarView<LibraryViewModel>
    {
	    protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.view_library_phone;
            }
        }

		protected override int? MainLayoutId => Resource.Id.base_layout;

		protected override int? ShowAnimationId => Resource.Animation.FadeInAnimation;

		protected override int? HideAnimationId => Resource.Animation.FadeOutAnimation;

		public override bool ShowFooterShadow => false;

		protected override void SetupView()
        {
	        base.SetupView();

			// All bindings go into one set and take effect together at Apply, after the web view
			// has been set up.
			var set = this.CreateBindingSet<LibraryView, LibraryViewModel>();

			set.Bind(Toolbar)
			   .For(x => x.TitleText)
			   .To(vm => vm.HeaderToolbarText);

            SetupWebView();
            this.AddToolbarBindings(set);
            set.Apply();
        }
    }
}
