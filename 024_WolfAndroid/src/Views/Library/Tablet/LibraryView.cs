/*
 * Landscape tablet activity for LibraryViewModel, with a collapsing header above a list of
 * category previews. SetupView hooks the app bar's offset events and binds the header title, the
 * list items to Categories, the list and loading bar visibility to Loading, and FetchWorkoutsError
 * to the activity's Message target. As the app bar moves, AppBarOffsetChanged switches the title's
 * colour, size and drawing order, the banner background and, on API 23 or later, the status bar
 * icon style between a collapsed and an expanded look. CleanUp removes the offset subscription and
 * releases the list and its adapter.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Google.Android.Material.AppBar;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Core;
using Android.Runtime;
using Wolf.Android.Controls;
using Shire.Core.ShireMvx;
using Android.Graphics;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels;
using Wolf.Core.Resources;
using Wolf.Core.Models;
using Wolf.Core;
using Wolf.Android.Controls.MvxBindings;
using AndroidX.Core.Content.Resources;

namespace Wolf.Android.Views.Library.Tablet
{
    /// <summary>
    /// SingleTop reuses an instance already at the top of the stack instead of starting another
    /// one. ClearTaskOnLaunch removes the activities above this one when it is the task root and
    /// the task is relaunched from the home screen.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, ClearTaskOnLaunch = true, Theme ="@style/MainToolbarTheme.Light.NoAnimation", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.SensorLandscape)]
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(LibraryViewModel))]
    public class LibraryView : MainToolbarView<LibraryViewModel>
    {
		/// <summary>
		/// Multiplier applied to the platform's default scroll friction for the category list;
		/// higher friction makes flings stop sooner.
		/// </summary>
		private const int LibraryScrollScaleFactor = 10;

		MvxListView categoryList;
		AppBarLayout appBarLayout;
		FenrevioTextView title;
		RelativeLayout bannerLayout;

		/// <summary>
		/// Holds the last offset handled. It starts at 0, so an initial event at offset 0 is
		/// skipped and nothing is restyled until the bar first moves.
		/// </summary>
		private int previousAppBarOffset;

	    protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.view_library_tablet;
            }
        }

		protected override int? MainLayoutId => Resource.Id.main_layout;

		/// <summary>
		/// The fade animations apply only when the view model enables them; a null view model or a
		/// false flag gives null.
		/// </summary>
		protected override int? ShowAnimationId => ViewModel?.ShowHideAnimationEnabled ?? false ? Resource.Animation.FadeInAnimation : default(int?);

		protected override int? HideAnimationId => ViewModel?.ShowHideAnimationEnabled ?? false ? Resource.Animation.FadeOutAnimation : default(int?);

		protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

		public override bool ShowFooterShadow => true;

		protected override void SetupView()
        {
	        base.SetupView();

	        appBarLayout = FindViewById<AppBarLayout>(Resource.Id.AppBarLayout);
			appBarLayout.OffsetChanged += AppBarOffsetChanged;

			bannerLayout = FindViewById<RelativeLayout>(Resource.Id.library_banner_layout);

	        var set = this.CreateBindingSet<LibraryView, LibraryViewModel>();

	        title = FindViewById<FenrevioTextView>(Resource.Id.titleTextView);
	        set.Bind(title)
	           .For(x => x.Text)
           .To(vm => vm.Title);

	        categoryList = FindViewById<MvxListView>(Resource.Id.category_list);
	        categoryList.SetFriction(ViewConfiguration.ScrollFriction * LibraryScrollScaleFactor);
	        // Lets the list take part in nested scrolling with its parent, so its scrolling can
	        // move the app bar.
	        categoryList.NestedScrollingEnabled = true;

	        // The adapter is set before Apply, so the bound categories go through it.
	        categoryList.Adapter = new LibraryCategoryAdapter(this, BindingContext as global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext);
	        set.Bind(categoryList)
	           .For(x => x.ItemsSource)
	           .To(vm => vm.Categories);
	        set.Bind(categoryList)
			   .For(x => x.Visibility)
			   .To(vm => vm.Loading)
			   .OneWay()
			   .WithConversion("MvxInvertedVisibility");

            var loadingView = FindViewById<View>(Resource.Id.library_loading_bar);
	        set.Bind(loadingView)
		       .For(x => x.Visibility)
		       .To(vm => vm.Loading)
		       .OneWay()
		       .WithConversion("Visibility");

            // Binds one way, by name, to a Message target on the activity, so fetch errors reach
            // it.
            set.Bind(this)
                .For("Message")
                .To(vm => vm.FetchWorkoutsError)
                .OneWay();

		    this.AddToolbarBindings(set);
            set.Apply();
        }

		private void AppBarOffsetChanged(object sender, AppBarLayout.OffsetChangedEventArgs e)
		{
			// Offset events can repeat the same value; repeats are ignored so the styling is not
			// reapplied.
			if (e.VerticalOffset == previousAppBarOffset)
			{
				return;
			}

			previousAppBarOffset = e.VerticalOffset;

			// Offsets run from 0 when expanded down to minus TotalScrollRange when fully
			// collapsed. With a range of 300, an offset of -300 takes the collapsed branch, while
			// -120 or any other partial offset takes the expanded one.
			if (System.Math.Abs(e.VerticalOffset) >= appBarLayout.TotalScrollRange)
			{
				// Collapsed
				title.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.library_title_collapsed, null)));
				// The size is passed as a pixel count and applied as pixels.
				title.SetTextSize(global::Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.font_subheader));
				// Draws the title in front of its siblings while collapsed.
				title.BringToFront();
				bannerLayout.SetBackgroundColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.WHITE, null)));
				// LightStatusBar exists from API 23 onward and gives dark status icons over the
				// white banner; older versions leave the status bar unchanged.
				if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.M)
				{
					Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable | SystemUiFlags.LayoutFullscreen | SystemUiFlags.LightStatusBar);
				}
			}
			else
			{
				// Expanded
				title.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.WHITE, null)));
				title.SetTextSize(global::Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.font_top_page_title));
				bannerLayout.SetBackgroundColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.library_background, null)));
				if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.M)
				{
					// Uses the same flags without LightStatusBar, so the icons return to light
					// over the library background colour.
					Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable | SystemUiFlags.LayoutFullscreen);
				}
			}
		}

		/// <summary>
		/// The empty body means this view does nothing when web view setup is requested.
		/// </summary>
		public override void WhenNeedsWebViewSetup(bool hasInternet)
		{ }

        protected override void CleanUp()
        {
	        base.CleanUp();

	        // Detaches after base.CleanUp. appBarLayout is used without a null check, so SetupView
	        // must have run first.
	        appBarLayout.OffsetChanged -= AppBarOffsetChanged;


	        if (categoryList != null)
	        {
		        // The items are cleared before the adapter is disposed, and the adapter is
		        // disposed before the list that holds it.
		        categoryList.Adapter.ItemsSource = null;
		        categoryList.Adapter.Dispose();
		        categoryList.Adapter = null;

		        categoryList.Dispose();
		        categoryList = null;
	        }
        }

	    /// <summary>
	    /// Creates one CategoryPreviewView per category, with the model as its data context.
	    /// </summary>
	    private class LibraryCategoryAdapter : Controls.MvxBindings.MvxListViewAdapter<CategoryPreviewModel>
	    {
		    public LibraryCategoryAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		    { }

		    public LibraryCategoryAdapter(Context context, global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		    { }

		    protected override IMvxListItemView CreateViewBasedOnInfo(CategoryPreviewModel dataContext, int templateId) => new Controls.CategoryPreviewView(Context)
				{
					DataContext = dataContext
				};

            /// <summary>
            /// Every position uses a single template, the category_preview layout.
            /// </summary>
            protected override int GetTemplateIdForPosition(int position) => Resource.Layout.category_preview;
	    }
    }
}
