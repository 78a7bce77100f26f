/*
 * Shows a street-view image for the last point of the route drawn on the map, with an error
 * message and icon when no image is available and a progress indicator while one loads. SetupViews
 * inflates the layout, caches the views and sets the fixed texts. The two-argument AddBindings
 * keeps the map, hooks its click event and then calls the one-argument overload. That overload
 * binds opacity and image data to the view model. The views are shown or hidden by their Alpha,
 * not by visibility.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Core.Maps;
using Wolf.Android.Controls.DrawMap;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls {
	public class DrawMapStreetView : BaseDrawMapWidget {
		#region fields
		FenrevioTextView errorMsg;
		ImageView errorImage;
		BetterImageView svImageView;
		View svProgress;
		IMap map;

		#endregion

		#region properties
		protected override int LayoutId => Resource.Layout.drawmap_streetview;

		#endregion

		#region constructors
		public DrawMapStreetView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public DrawMapStreetView (Context context) : base (context) { }

		public DrawMapStreetView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public DrawMapStreetView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }

		public DrawMapStreetView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		#endregion

		protected override void SetupViews () {
			LayoutInflater.From (Context)
				 .Inflate (LayoutId, this, true);

			svImageView = FindViewById<BetterImageView> (Resource.Id.svImage);
			svProgress = FindViewById<View> (Resource.Id.streetviewProgress);
			errorMsg = FindViewById<FenrevioTextView> (Resource.Id.errorMsg);
			errorImage = FindViewById<ImageView> (Resource.Id.errorImage);

			errorMsg.Text = Core.Resources.AppStrings.currently_not_available;
			FindViewById<FenrevioTextView> (Resource.Id.streetviewLabel).Text = Core.Resources.AppStrings.street_view;
		}

		/// <summary>
		/// Each call adds another click handler to the map, so calling this more than once makes
		/// the progress indicator be shown by each handler.
		/// </summary>
		public void AddBindings (DrawMapBindingSetWrapper bindingSet, IMap map) {
			this.map = map;

			// Sets the progress indicator fully opaque as soon as the map is clicked, before the
			// view model reports loading. The StreetViewImageLoading binding then sets its opacity
			// from the view model.
			map.OnMapClicked += (sender, e) => {
				var activity = Context as Activity;
				// View properties must be changed on the Android UI thread, so the change is
				// posted through the hosting activity.
				activity.RunOnUiThread (() => {
					svProgress.Alpha = 1f;
				});
			};

			AddBindings (bindingSet);
		}

		public override void AddBindings (DrawMapBindingSetWrapper bindingSet) {
			// The image uses converter arguments (0, 1) and the error views use (1, 0) on the same
			// flag. So when StreetViewUnavailableTextVisible changes, the image and the error
			// views always take opposite opacities, one 0 and one 1.
			bindingSet.Bind (svImageView)
				 .For (v => v.Alpha)
				 .To ((DrawMapViewModel vm) => vm.StreetViewUnavailableTextVisible)
				 .WithConversion (new BoolToFloatValueConverter (0, 1), null);

			bindingSet.Bind (errorMsg)
				 .For (v => v.Alpha)
				 .To ((DrawMapViewModel vm) => vm.StreetViewUnavailableTextVisible)
				 .WithConversion (new BoolToFloatValueConverter (1, 0), null);

			bindingSet.Bind (errorImage)
				 .For (v => v.Alpha)
				 .To ((DrawMapViewModel vm) => vm.StreetViewUnavailableTextVisible)
				 .WithConversion (new BoolToFloatValueConverter (1, 0), null);

			// Binds by the string target name "ImageViewFromBytes" rather than a property
			// expression. If the target is renamed, the mismatch only shows up at runtime.
			bindingSet.Bind (svImageView)
				 .For ("ImageViewFromBytes")
				 .To ((DrawMapViewModel vm) => vm.StreetViewImageAtLastPoint);

			// Uses the same (1, 0) argument order as the error views, so the indicator's opacity
			// follows the loading flag the same way the error views follow the unavailable flag.
			bindingSet.Bind (svProgress)
				 .For (v => v.Alpha)
				 .To ((DrawMapViewModel vm) => vm.StreetViewImageLoading)
				 .WithConversion (new BoolToFloatValueConverter (1, 0), null);
		}
	}
}
