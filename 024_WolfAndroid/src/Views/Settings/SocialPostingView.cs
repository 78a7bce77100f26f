/*
 * Activity for the social posting settings screen under My Profile. It supplies its own layout,
 * sets the toolbar title from the shared app strings, and creates and applies a binding set.
 */
#pragma warning disable 1591, 612


using MvvmCross.Binding.BindingContext;

namespace Wolf.Android.Views.Settings
{
	/// <summary>
	/// Because these configuration changes are declared, Android does not recreate the activity
	/// when the keyboard, orientation, UI mode or screen size changes.
	/// </summary>
	[global::Android.App.ActivityAttribute(Theme="@style/SettingsTheme.Light", ConfigurationChanges=((global::Android.Content.PM.ConfigChanges)((((global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden) 
            | global::Android.Content.PM.ConfigChanges.Orientation) 
            | global::Android.Content.PM.ConfigChanges.UiMode) 
            | global::Android.Content.PM.ConfigChanges.ScreenSize)))]
	public class SocialPostingView : Wolf.Android.Views.BaseActivity<Wolf.Core.ViewModels.Settings.MyProfile.SocialPostingViewModel>
	{
		#region Public View Methods

		protected override int LayoutResId
		{
			get
			{
				return Resource.Layout.view_settings_myprofile_socialposting;
			}
		}

		#endregion

		#region Setup

		protected override void SetupView()
		{
			base.SetupView();

			Toolbar.TitleText = Wolf.Core.Resources.AppStrings.settings_myprofile_socialposting;

			// No Bind calls are made on this set before it is applied.
			var bindingSet = this.CreateBindingSet<Wolf.Android.Views.Settings.SocialPostingView, Wolf.Core.ViewModels.Settings.MyProfile.SocialPostingViewModel>();

			bindingSet.Apply();
		}

		#endregion

		#region Cleanup

		protected override void CleanUp()
		{
			base.CleanUp();
		}

		#endregion

		#region Lifecycle

		public SocialPostingView()
		{
		}

		#endregion
	}
}
