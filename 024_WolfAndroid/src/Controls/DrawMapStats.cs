/*
 * Shows route statistics for the draw-map screen: vertical gain, estimated calorie burn, estimated
 * time, distance and two label texts, all taken from the draw-map view model. SetupViews inflates
 * the layout, caches the text views in fields and sets the fixed caption texts. AddBindings then
 * binds each cached view's Text to a view-model property. AddBindings reads the fields that
 * SetupViews fills, so SetupViews has to run first.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Core.Maps;
using Wolf.Android.Controls.DrawMap;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls {
	public class DrawMapStats : BaseDrawMapWidget {
		#region fields
		FenrevioTextView verticalGain;

		FenrevioTextView calorieBurn;

		FenrevioTextView estimatedTime;

		FenrevioTextView distance;

		FenrevioTextView elevationGainLabel;

		FenrevioTextView routeDistanceLabel;
		#endregion

		#region properties
		protected override int LayoutId => Resource.Layout.drawmap_stats;
		#endregion

		#region constructors
		public DrawMapStats (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public DrawMapStats (Context context) : base (context) { }

		public DrawMapStats (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public DrawMapStats (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }

		public DrawMapStats (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		#endregion

		/// <summary>
		/// Inflates with attachToRoot true, so the layout's views become children of this widget
		/// and FindViewById can reach them straight after.
		/// </summary>
		protected override void SetupViews () {
			LayoutInflater.From (Context)
				 .Inflate (LayoutId, this, true);

			verticalGain = FindViewById<FenrevioTextView> (Resource.Id.verticalGain);
			calorieBurn = FindViewById<FenrevioTextView> (Resource.Id.calorieBurn);
			estimatedTime = FindViewById<FenrevioTextView> (Resource.Id.estimatedTime);
			distance = FindViewById<FenrevioTextView> (Resource.Id.distance);
			elevationGainLabel = FindViewById<FenrevioTextView> (Resource.Id.elevationGainLabel);
			routeDistanceLabel = FindViewById<FenrevioTextView> (Resource.Id.routeDistance);

			// These two captions are read once from the app strings and are not bound, so they
			// only change when SetupViews runs again.
			FindViewById<FenrevioTextView> (Resource.Id.caloriesLabel).Text = Core.Resources.AppStrings.est_calorie_burn;
			FindViewById<FenrevioTextView> (Resource.Id.timeLabel).Text = Core.Resources.AppStrings.est_time;
		}

		/// <summary>
		/// Each binding is one-way from the view model to the view's Text. Only calories and time
		/// go through converters; the other four properties are shown as the view model formats
		/// them.
		/// </summary>
		public override void AddBindings (DrawMapBindingSetWrapper bindingSet) {
			bindingSet.Bind (verticalGain)
				 .For (v => v.Text)
				 .To ((DrawMapViewModel vm) => vm.DisplayedVerticalGain);

			bindingSet.Bind (calorieBurn)
				 .For (v => v.Text)
				 .To ((DrawMapViewModel vm) => vm.CaloriesBurned)
				 .WithConversion (new DoubleToStringValueConverter (0, true, false, null), null);

			bindingSet.Bind (estimatedTime)
				 .For (v => v.Text)
				 .To ((DrawMapViewModel vm) => vm.SecondsToComplete)
				 .WithConversion (new TimeSecondsFormatterValueConverter (), null);

			bindingSet.Bind (distance)
				 .For (v => v.Text)
				 .To ((DrawMapViewModel vm) => vm.DisplayedDistanceMeters);

			bindingSet.Bind (elevationGainLabel)
				 .For (v => v.Text)
				 .To ((DrawMapViewModel vm) => vm.ElevationGainLabelText);

			bindingSet.Bind (routeDistanceLabel)
				 .For (v => v.Text)
				 .To ((DrawMapViewModel vm) => vm.RouteDistanceLabelText);
		}
	}
}
