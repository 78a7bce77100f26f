/*
 * Base class for settings activities whose view model derives from PrimarySettingsViewModel.
 * SetupView sets the toolbar title from the subclass's TitleText and looks up the environment
 * label and the equipment settings collection. A subclass then calls SetupBindings with its own
 * binding set to wire those subviews to the view model. OnResume re-checks the collection's
 * height, and CleanUp releases both subviews.
 */
#pragma warning disable 1591, 612

using System;
using System.Linq.Expressions;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;

namespace Wolf.Android.Views.Settings
{
	public abstract class PrimarySettingsView<TViewModel> : Wolf.Android.Views.BaseActivity<TViewModel> where TViewModel : Wolf.Core.ViewModels.Settings.PrimarySettingsViewModel
	{
		#region Subviews

		protected abstract string TitleText { get; }
		protected Wolf.Android.Controls.SettingsCollection equipmentSettings;
		protected Shire.Android.Controls.FenrevioTextView environmentLabel;

		#endregion

		#region Public View Methods

		protected override void OnResume()
		{
			base.OnResume();

			// The null-conditional skips this when the SetupView lookup found nothing or CleanUp
			// has already cleared the field.
			equipmentSettings?.VerifyHeight();
		}

		#endregion

		#region Setup

		protected override void SetupView()
		{
			base.SetupView();

			// TitleText is abstract, so each concrete settings screen supplies its own toolbar
			// title here.
			Toolbar.TitleText = TitleText;
			environmentLabel = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.environmentLabel);
			equipmentSettings = FindViewById<Wolf.Android.Controls.SettingsCollection>(Resource.Id.sbEquipment);
		}

		/// <summary>
		/// Must run after SetupView, because equipmentSettings is used here without a null check;
		/// nothing in this method calls Apply, so the caller's binding set has to be applied
		/// afterwards.
		/// </summary>
		protected virtual void SetupBindings<TView, TViewModeParam>(MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext, MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<TView, TViewModeParam> bindingSet) where TView : Wolf.Android.Views.Settings.PrimarySettingsView<TViewModeParam> where TViewModeParam : Wolf.Core.ViewModels.Settings.PrimarySettingsViewModel
		{
			// Setup Other Subviews
			equipmentSettings.Init<TView, TViewModeParam>(Wolf.Android.Controls.SettingsCollection.SettingsCollectionType.Equipment,
				bindingContext,
				bindingSet,
				null);

			// Close button
			bindingSet.Bind(Toolbar.BackButtonView).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);

			// Environment string
			bindingSet.Bind(environmentLabel).For(v => v.Visibility).To(vm => vm.ShouldShowEnvironmentLabel).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false), null);
			bindingSet.Bind(environmentLabel).For(v => v.Text).To(vm => vm.EnvironmentString);

			// Equipment settings visibility
			bindingSet.Bind(equipmentSettings).For("Visibility").To(vm => vm.EquipmentList).WithConversion(new Wolf.Core.Converters.INCListNullVisibilityGoneValueConverter<Wolf.Core.ViewModels.Settings.SettingsCollectionCellModel>(), null);
		}

		#endregion

		#region Cleanup

		protected override void CleanUp()
		{
			base.CleanUp();

			// The collection's own CleanUp runs before Dispose, and the field is then nulled so a
			// later OnResume or CleanUp does nothing with it.
			equipmentSettings?.CleanUp();
			equipmentSettings?.Dispose();
			equipmentSettings = null;

			environmentLabel?.Dispose();
			environmentLabel = null;
		}

		#endregion

		#region Lifecycle

		protected PrimarySettingsView()
		{
		}

		#endregion
	}
}
