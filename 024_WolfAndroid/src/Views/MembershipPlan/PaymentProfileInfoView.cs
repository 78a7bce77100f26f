/*
 * Binds the payment profile screen to PaymentProfileInfoViewModel. It tints the gender and
 * birthday spinners, sets the height and weight label text, and links the male and female images
 * and the gender label to view model commands. Both images take their tint from the single
 * MaleGenderSelected value through GenderTintValueConverter, so selecting one shows the other as
 * unselected.
 */
using System;
using Android.Graphics;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.MembershipPlan;
using Shire.Android.Controls;
using Android.Widget;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using MvvmCross.Binding.Droid.Views;
using Shire.Core;
using Splat;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Views.MembershipPlan
{
	public class PaymentProfileInfoView : BaseFragment<PaymentProfileInfoViewModel>
	{
		protected override int LayoutId => Resource.Layout.payment_profile_info_fragment;

		public override void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// SrcAtop tints only the drawn pixels of each spinner's background, leaving its shape
			// intact.
			View.FindViewById<MvxSpinner>(Resource.Id.gender).Background.SetColorFilter(Wolf.Core.Controls.Colors.Named424242.ToNativeBrush(), PorterDuff.Mode.SrcAtop);
			View.FindViewById<MvxSpinner>(Resource.Id.birthday).Background.SetColorFilter(Wolf.Core.Controls.Colors.Named424242.ToNativeBrush(), PorterDuff.Mode.SrcAtop);
			var heightLabel = View.FindViewById<FenrevioTextView>(Resource.Id.height_label);
			var weightLabel = View.FindViewById<FenrevioTextView>(Resource.Id.weight_label);
			var genderLabel = View.FindViewById<FenrevioTextView>(Resource.Id.gender_label);

			heightLabel.Text = Wolf.Core.Resources.AppStrings.payment_profile_height;
			weightLabel.Text = Wolf.Core.Resources.AppStrings.payment_profile_weight;

			var male = View.FindViewById<BetterImageView>(Resource.Id.male);
			var female = View.FindViewById<BetterImageView>(Resource.Id.female);

            var bindingSet = this.CreateBindingSet<PaymentProfileInfoView, PaymentProfileInfoViewModel>();
            bindingSet.Bind(male).For(x => x.TintColor).To(vm => vm.MaleGenderSelected).WithConversion(new GenderTintValueConverter(), true);
			// A click runs SelectGender with true for male; the female image below passes false,
			// and the gender label runs Skip with false.
			bindingSet.Bind(male).For(MvxBindingHelpers.ClickEvent(male)).To(vm => vm.SelectGender).CommandParameter(true);
			bindingSet.Bind(female).For(x => x.TintColor).To(vm => vm.MaleGenderSelected).WithConversion(new GenderTintValueConverter(), false);
			bindingSet.Bind(female).For(MvxBindingHelpers.ClickEvent(female)).To(vm => vm.SelectGender).CommandParameter(false);
			bindingSet.Bind(genderLabel).For(MvxBindingHelpers.ClickEvent(genderLabel)).To(vm => vm.Skip).CommandParameter(false);
			bindingSet.Apply();

		}

		public class GenderTintValueConverter : MvxValueConverter<bool?, global::Android.Graphics.Color>
		{
			protected override global::Android.Graphics.Color Convert(bool? value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				// The parameter must be a bool or the cast throws. With parameter false (female)
				// and value false, blue is returned; a null value gives the not-selected colour
				// for both images.
				var parameterBool = (bool)parameter;
				if (value.HasValue && value == parameterBool)
				{
					return Wolf.Core.Controls.Colors.FenrevioBlue.ToNativeBrush();
				}
				else
				{
					return Wolf.Core.Controls.Colors.GenderNotSelectedColor.ToNativeBrush();
				}
			}
		}

		protected override void CleanUp()
		{
		}
	}
}
