/*
 * Onboarding fragment that shows the embedded-update check screen as static text, with a title and
 * a prompt from AppStrings. It creates no bindings and keeps no view references.
 */
using System.Linq.Expressions;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding.Update;
using MvvmCross.Binding.BindingContext;
using Android.OS;
using Android.Views;
using Wolf.Android.Controls;
using Shire.Android.Controls;
using Android.Graphics;
using Wolf.Android.Views.Dialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Logger.Android;
using Android.Runtime;
using System.Reactive;

namespace Wolf.Android.Views.Onboarding.Update
{
	public class EmbeddedUpdateCheckView : BaseFragment<EmbeddedUpdateCheckViewModel>
	{
		protected override int LayoutId => Resource.Layout.EmbeddedUpdateCheck_view;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			var title = View.FindViewById<FenrevioTextView>(Resource.Id.embeddedUpdateCheck_titleText);
			title.Text = AppStrings.update_check_text;
			
			var prompt = View.FindViewById<FenrevioTextView>(Resource.Id.embeddedUpdateCheck_promptText);
			prompt.Text = AppStrings.embedded_update_copy;
		}

		/// <summary>
		/// Empty because OnViewCreated keeps no fields and creates no bindings to release.
		/// </summary>
		protected override void CleanUp() { }
	}
}
