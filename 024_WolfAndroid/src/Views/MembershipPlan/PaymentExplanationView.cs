/*
 * Shows a dialog with the payment explanation text and a single okay button that dismisses it; the
 * cancel button of the shared layout is hidden. Layout sizing is posted to run after the view is
 * attached. The okay button is kept in a field so that its click handler can detach itself.
 */
using System;
using Android.OS;
using Android.Views;
using Activity = Android.Support.V7.App.AppCompatActivity;

namespace Wolf.Android.Views.MembershipPlan
{
	public class PaymentExplanationView : global::Android.App.DialogFragment
	{
		public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.payment_explanation_dialog, container, false);
			return view;
		}

		public override void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// Posting defers the resize to the view's message queue, so it runs after the dialog
			// window has been set up.
			view.Post(SetLayoutDimens);

			view.FindViewById<Controls.TypefaceButton>(Resource.Id.cancel).Visibility = global::Android.Views.ViewStates.Gone;
			okay = view.FindViewById<Controls.TypefaceButton>(Resource.Id.okay);
			view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.payment_explanation_text).Text = Wolf.Core.Resources.AppStrings.payment_info_explanation;
			okay.Text = Wolf.Core.Resources.AppStrings.okay_title;
			okay.Click += Okay_Click;
		}

		void Okay_Click(object sender, EventArgs e)
		{
			// Detaches the handler before dismissing, so the button holds no reference back to
			// this fragment.
			okay.Click -= Okay_Click;
			Dismiss();
		}

		protected void SetLayoutDimens() =>
			Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

		Controls.TypefaceButton okay;

	}
}
