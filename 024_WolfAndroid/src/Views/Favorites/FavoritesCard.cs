/*
 * Shows one favorite workout as a card. Init inflates the category_workout layout into the card,
 * finds its image and text views, and sets up MvvmCross bindings that run once a data context is
 * supplied. Setting DataContext moves the InitializedChanged subscription from the old model to
 * the new one, and each such event reruns UpdateStats to rebuild the value-and-unit texts.
 * PrepareForOnscreen and PrepareForOffsreen swap the image between the bound URL and a placeholder
 * drawable. Dispose drops the subscription and releases the child views.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Core;
using Shire.Android;
using Android.Util;
using Android.Graphics.Drawables;
using MvvmCross.Platform.Droid.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core;
using Wolf.Android.Controls;
using static Android.Views.GestureDetector;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Library;
using fenreVio.Extensions;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Resources;
using Shire.Core.Converters;
using BindingHelpers = Shire.Android.Controls.MvxBindingHelpers;
using Wolf.Core.Models;
using Wolf.Core.ViewModels.Favorites;
using Android.Views.Animations;
using Wolf.Android.Views.Library.Tablet;
using Wolf.Core.Converters;
using Shire.Core.WebView;
using Object = Java.Lang.Object;
using AndroidX.CardView.Widget;

namespace Wolf.Android.Views.Favorites
{
	public class FavoritesCard : CardView, IMvxListItem, IMvxBindingContextOwner
	{
		private global::Android.Views.View baseView;

		FenrevioTextView targetLabel;
		FenrevioTextView targetValue;
		FenrevioTextView burnLabel;
		FenrevioTextView burnValue;
		FenrevioTextView elevationLabel;
		FenrevioTextView elevationValue;

		BetterImageView workoutImage;
		
		private bool isDisposed = false;

		/// <summary>
		/// Holds the last URL written by the ImageURL binding; PrepareForOnscreen reads it to tell
		/// whether an image was ever bound.
		/// </summary>
		private string _backgroundurl;
		public string BackgroundUrl
		{
			get { return _backgroundurl; }
			set
			{
				_backgroundurl = value;
				workoutImage.ImageUrl = _backgroundurl;
			}
		}

		public IMvxBindingContext BindingContext
		{
			get;
			set;
		}

		public int TemplateId => Resource.Layout.category_workout;

		public FavoriteWorkoutCellModel Model => DataContext as FavoriteWorkoutCellModel;

		public object DataContext
		{
			get => BindingContext.DataContext;
			set
			{
				// Reassigning the same object returns here, so the handler is never attached twice
				// to one model.
				if (BindingContext.DataContext == value)
				{
					return;
				}

				// Unhooks the outgoing model first; otherwise it would keep rewriting this card's
				// stats after the card shows another workout.
				if (BindingContext.DataContext != null)
				{
					Model.InitializedChanged -= UpdateStats;
				}
				BindingContext.DataContext = value;
				if (Model != null)
				{
					Model.InitializedChanged += UpdateStats;
				}
			}
		}

		public FavoritesCard(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ }

		public FavoritesCard(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init(context);
		}

		public FavoritesCard(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Init(context);
		}

		public FavoritesCard(Context context) : base(context)
		{
			Init(context);
		}

		private void Init(Context context)
		{
			// The layout is attached to this card (attachToRoot true), so the FindViewById calls
			// below search its inflated children.
			baseView = LayoutInflater.From(context).Inflate(Resource.Layout.category_workout, this, true);

			workoutImage = FindViewById<BetterImageView>(Resource.Id.workoutImage);
			      
			var title = FindViewById<FenrevioTextView>(Resource.Id.workoutNameLabel);     
			title.SetSingleLine();

			burnLabel = FindViewById<FenrevioTextView>(Resource.Id.burnLabel);
			// The burn and elevation captions are fixed strings with a trailing colon, set once
			// here; the target caption comes from a binding instead.
			burnLabel.Text = TrailingColonValueConverter.AddTrailingColon(AppStrings.burn);
			elevationLabel = FindViewById<FenrevioTextView>(Resource.Id.elevationLabel);
			elevationLabel.Text = TrailingColonValueConverter.AddTrailingColon(AppStrings.elevation_gain);
			     
			targetLabel = FindViewById<FenrevioTextView>(Resource.Id.targetLabel);                    
			targetValue = FindViewById<FenrevioTextView>(Resource.Id.targetValue);

			burnValue = FindViewById<FenrevioTextView>(Resource.Id.burnValue);
			elevationValue = FindViewById<FenrevioTextView>(Resource.Id.elevationValue);   

			this.CreateBindingContext();
			// The bindings and the first UpdateStats call wait until a data context exists,
			// because they read the model.
			BindingContext.DelayBind(() =>
			{
				var set = this.CreateBindingSet<FavoritesCard, FavoriteWorkoutCellModel>();
				set.Bind(this).For(x => x.BackgroundUrl).To(x => x.ImageURL);
				set.Bind(title).For(x => x.Text).To(x => x.Title);
				set.Bind(targetLabel).For(x => x.Text).To(x => x.TargetTypeString).WithConversion("TrailingColon");
				set.Bind(targetValue).For(x => x.Text).To(x => x.TargetValue);
				set.Bind(burnValue).For(x => x.Text).To(x => x.BurnValue);
				set.Bind(elevationValue).For(x => x.Text).To(x => x.ElevationValue);
				set.Apply();
				
				// Runs after Apply, so the composed value-and-unit texts replace what the value
				// bindings wrote at that point.
				UpdateStats(null, null);
			});
		}

		/// <summary>
		/// Rebuilds the stat texts from the model. For example, TargetValueString "30" and
		/// TargetUnitsString "min" give "30 min", and the calories word is trimmed and lowercased
		/// before it is appended. The method serves both as the InitializedChanged handler and as
		/// the initial call, so its arguments are ignored.
		/// </summary>
		private void UpdateStats(object sender, EventArgs e)
		{
			targetValue.Text = $"{Model.TargetValueString} {Model.TargetUnitsString}";
			burnValue.Text = $"{Model.CalsValueString} {AppStrings.queue_item_calories.Trim().ToLower()}";

			// A null model counts as not a strength workout, so the elevation row stays visible.
			if (Model?.IsStrengthWorkout ?? false)
			{
				elevationLabel.Visibility = ViewStates.Gone;
				elevationValue.Visibility = ViewStates.Gone;
			}
			else
			{
				elevationValue.Visibility = ViewStates.Visible;
				elevationLabel.Visibility = ViewStates.Visible;
				elevationValue.Text = $"{Model.ElevationGainValueString} {Model.ElevationGainUnitsString.Trim().ToLower()}";
			}
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
		}

		public void PrepareForOnscreen()
		{
			// Acts only when an image URL was bound before. The current model's ImageURL wins,
			// with the last bound URL as the fallback.
			if (_backgroundurl != null)
			{
				workoutImage.ImageUrl = (BindingContext?.DataContext as FavoriteWorkoutCellModel)?.ImageURL ?? _backgroundurl;
			}
		}

		public void PrepareForOffsreen()
		{
			// Clears the URL and shows the placeholder, so an offscreen card stops showing its
			// workout image until PrepareForOnscreen restores it.
			workoutImage.ImageUrl = null;
			workoutImage.ResourceId = Resource.Drawable.small_cat_placeholder;
		}

		protected override void Dispose(bool disposing)
		{
			// Repeated Dispose calls return here; isDisposed is set only on the disposing path.
			if (isDisposed) return;

			if (disposing)
			{
				// Unsubscribes before releasing the views, so a later InitializedChanged cannot
				// reach UpdateStats on this card.
				if(Model != null)
				{
					Model.InitializedChanged -= UpdateStats;
				}

				isDisposed = true;

				workoutImage?.Dispose();
				workoutImage = null;

				targetLabel?.Dispose();
				targetLabel = null;

				targetValue?.Dispose();
				targetValue = null;
			
				burnValue?.Dispose();
				burnValue = null;

				elevationValue?.Dispose();
				elevationValue = null;

				baseView?.Dispose();
				baseView = null;
			}

			base.Dispose(disposing);
		}
	}
}
