/*
 * A custom LinearLayout that works as a bluetooth-accessories navigation button with a title and a
 * badge, bound through MvvmCross. Initialize inflates the layout, applies XAML-style attributes
 * and creates a binding context whose bindings are deferred until a DataContext arrives.
 * CreateBindings then ties Text, BadgeText and BadgeVisible to
 * BluetoothAccessoriesButtonViewModel, so view-model changes flow into the inner TextViews through
 * those property setters.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Core;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Controls
{
    public class BluetoothAccessoriesButton : LinearLayout, IMvxBindingContextOwner
    {
		public string Text 
		{
			get
			{
				return titleTextView.Text;
			}
			set
			{
				titleTextView.Text = value;
			}
		}

		public string BadgeText
		{ 
			get
			{
				return badgeIndicatorView.Text;
			}
			set
			{
				badgeIndicatorView.SetTextIfChanged(value);
			} 
		}

		/// <summary>
		/// Hiding uses Gone rather than Invisible, so a hidden badge also gives up its layout
		/// space.
		/// </summary>
		public bool BadgeVisible
		{ 
			get
			{
				return badgeIndicatorView.Visibility == ViewStates.Visible;
			}
			set
			{
				badgeIndicatorView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
			} 
		}


		private bool isDisposed;

		private IMvxBindingContext _bindingContext;
		private TextView titleTextView;
		private TextView badgeIndicatorView;

		public object DataContext
        {
			get { return _bindingContext.DataContext; }
			set
            {
				// Assigning the same object again is skipped, so the binding context is not reset
				// when the owner re-sends an unchanged view model.
				if (_bindingContext.DataContext == value)
					return;

				_bindingContext.DataContext = value;
            }
        }

		public IMvxBindingContext BindingContext
		{
			get { return _bindingContext; }
			set { }
		}

		public BluetoothAccessoriesButton(Context context) : base(context)
		{
			Initialize(context);
		}

		public BluetoothAccessoriesButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context, attrs);
		}

		public BluetoothAccessoriesButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
		{
			Initialize(context, attrs);
		}

		private void Initialize(Context context, IAttributeSet attrs = null)
		{
			// if we are on android app mode disabled, the layout inflater
			// will never be picked... so do something simple instead
			var bindingContext = context as MvvmCross.Binding.Droid.Views.IMvxLayoutInflaterHolder;
			// Initialize calls itself on the BaseContext of each ContextThemeWrapper until it
			// finds an IMvxLayoutInflaterHolder. If none is found, it returns without inflating
			// anything, and the text views and _bindingContext stay unset.
			if (bindingContext == null)
			{
				var inner = context as ContextThemeWrapper;
				if (inner != null && inner.BaseContext != null)
				{
					Initialize(inner.BaseContext, attrs);
				}
				return;
			}

			Clickable = true;

			var view = LayoutInflater.From(context).Inflate(Resource.Layout.navigation_ble_button, this, true);

			titleTextView = FindViewById<TextView>(Resource.Id.blebuttonTitleText);
			var btnImage = FindViewById<ImageView>(Resource.Id.blebuttonImage);
			badgeIndicatorView = FindViewById<TextView>(Resource.Id.blebuttonBadgeIndicator);
			// With the Src mode, the badgeBackgroundColor tint list replaces the background
			// drawable's own colour instead of blending with it.
			badgeIndicatorView.BackgroundTintMode = PorterDuff.Mode.Src;
			BadgeText = string.Empty;

			if (attrs != null)
			{
				var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.BluetoothAccessoriesButton);

				try
				{
					var titleTextColor = a.GetColorStateList(Resource.Styleable.BluetoothAccessoriesButton_titleTextColor);

					titleTextView.SetTextColor(titleTextColor);

					var badgeTextColor = a.GetColor(Resource.Styleable.BluetoothAccessoriesButton_badgeTextColor, -1);

					badgeIndicatorView.SetTextColor(badgeTextColor);

					var badgeBackgroundColor = a.GetColorStateList(Resource.Styleable.BluetoothAccessoriesButton_badgeBackgroundColor);

					badgeIndicatorView.Background.SetTintList(badgeBackgroundColor);

					var drawableResIndex = a.GetResourceId(Resource.Styleable.BluetoothAccessoriesButton_buttonImageResource, -1);

					btnImage.SetImageResource(drawableResIndex);

				}
				finally
                {
					if (a != null)
						a.Recycle();
				}
			}

			_bindingContext = new MvxAndroidBindingContext(context, (MvvmCross.Binding.Droid.Views.IMvxLayoutInflaterHolder)context);

			// DelayBind defers CreateBindings until a DataContext is set. The view model type then
			// only has to exist by that time, not while the view is inflated.
			_bindingContext.DelayBind(CreateBindings);
		}

		private void CreateBindings()
		{
			var bindingSet = this.CreateBindingSet<BluetoothAccessoriesButton, BluetoothAccessoriesButtonViewModel>();

			bindingSet.Bind(this)
			.For(v => v.Text)
			.To(vm => vm.TitleText);

			bindingSet.Bind(this)
			.For(v => v.BadgeText)
			.To(vm => vm.BadgeText);

			bindingSet.Bind(this)
			.For(v => v.BadgeVisible)
			.To(vm => vm.ShowBadge);

			// None of the three Bind calls take effect until Apply is called.
			bindingSet.Apply();
		}

		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls no-ops, so the child views are released only
			// once.
			if (isDisposed)
				return;

			if (disposing)
			{
				titleTextView = titleTextView.DisposeSafe();
				badgeIndicatorView = badgeIndicatorView.DisposeSafe();
			}

			base.Dispose(disposing);
			isDisposed = true;
		}
	}
}
