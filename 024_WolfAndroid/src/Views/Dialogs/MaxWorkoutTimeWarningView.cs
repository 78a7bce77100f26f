/*
 * Base for the full-screen maximum workout time warning dialogs, generic over the concrete view
 * and its view model so subclasses can share one typed binding set. OnViewCreated finds the
 * background, title, subtitle and button, and widens the button's touch area. SetupBindings binds
 * the title and, unless isModal is set, binds a tap on the background to Continue. Subclasses bind
 * the protected subtitle and button themselves. CleanUp releases all four views.
 */
using Android.Views;
using Shire.Android.Controls;
using Shire.Core.Extensions;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.InWorkout;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Wolf.Core.Services.Theming;
using Wolf.Android.Services.Theme;
using Plugin.InAppBilling;
using AndroidX.ConstraintLayout.Widget;
using Shire.Android.Converters;
using MvvmCross.Platform.Converters;
using static Android.Views.View;
using System.Linq.Expressions;
using Shire.Android;
using Wolf.Core.ViewModels.Dialogs;
using MvvmCross.Platform;
using Android.Graphics.Drawables;
using fenreVio.Logger;
using Wolf.Android.Views.Dialogs.Tablet;
using fenreVio.Extensions.Android;
using MvvmCross.Core.ViewModels;

namespace Wolf.Android.Views.Dialogs
{
	/// <summary>
	/// The self-referencing TView constraint lets a subclass create a binding set typed to itself
	/// and still pass it to these base members.
	/// </summary>
	public abstract class MaxWorkoutTimeWarningView<TView, TViewModel> : ClubTabletFullScreenDialogView<TView, TViewModel>
	where TView : MaxWorkoutTimeWarningView<TView, TViewModel>, IMvxBindingContextOwner
	where TViewModel : MaxWorkoutTimeWarningViewModel, IMvxViewModel
	{
		protected FenrevioTextView subtitle;
		private ConstraintLayout background;
		private FenrevioTextView title;
		protected Button button;
		/// <summary>
		/// This is read only when SetupBindings runs, so a subclass must set it before then for
		/// background taps to stay unbound.
		/// </summary>
		protected bool isModal = false;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			 background = view.FindViewById<ConstraintLayout>(Resource.Id.full_screen_dialog_body_layout);
			title = view.FindViewById<FenrevioTextView>(Resource.Id.dialog_title);
			subtitle = view.FindViewById<FenrevioTextView>(Resource.Id.dialog_subtitle);
			button = view.FindViewById<Button>(Resource.Id.dialog_button);

			InitializeTouchDelegate(button);
		}

		protected void InitializeTouchDelegate(Button button)
		{
			// The work is posted so the hit rectangle is read after layout; before layout the
			// button has no measured bounds.
			View.Post(() =>
			{
				// Grows the hit rectangle by small_margin on every side. For example, an offset of
				// 8 px turns a 100 by 40 area into 116 by 56.
				var offset = (int)Resources.GetDimension(Resource.Dimension.small_margin);
				Rect r = new Rect();
				button.GetHitRect(r);
				r.Top -= offset;
				r.Left -= offset;
				r.Bottom += offset;
				r.Right += offset;
				// The delegate goes on the direct parent because GetHitRect reports coordinates in
				// the parent's frame.
				if (button.Parent is View parent)
				{
					parent.TouchDelegate = new TouchDelegate(r, button);
				}
			});
		}

		protected override void SetupBindings(MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet)
		{
			// When isModal is true, taps on the background are not bound to any command.
			if(!isModal)
				bindingSet.Bind(background).For(MvxBindingHelpers.ClickEvent(background)).To(vm => vm.Continue);

			bindingSet.Bind(title).For(x => x.Text).To(vm => vm.Title).OneTime();
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			background = background?.DisposeSafe();
			title = title?.DisposeSafe();
			subtitle = subtitle?.DisposeSafe();
			button = button?.DisposeSafe();
		}
	}
}
