/*
 * Shows the user's heart rate zones as an Android activity built on the shared view-model base.
 * SetupView looks up the avatar, description text, resting and max rate items, title and five zone
 * rows, styles the rows, then declares bindings to MyHeartRateZoneViewModel. No binding takes
 * effect until the set is applied at the end.
 */
using Android.App;
using Android.Content.PM;
using Wolf.Android.Controls;
using Wolf.Android.Views;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.Settings.InWorkout;
using Shire.Android.Controls;

namespace Wolf.Android
{
    /// <summary>
    /// Listing orientation, UI mode and screen size changes stops Android from recreating the
    /// activity on those changes, so the bindings set up once stay in place.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class MyHeartRateZoneView : BaseActivity<MyHeartRateZoneViewModel>
    {
        protected override int LayoutResId => Resource.Layout.view_my_heart_rate_zone;

        /// <summary>
        /// Calls the base setup first; Toolbar and its back button, used in the bindings below, are
        /// members of the base class.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            var avatarImage = FindViewById<AvatarImage>(Resource.Id.avatarImage);
            var fenrevioTextView = FindViewById<FenrevioTextView>(Resource.Id.fenrevioTextViewDescription);
            // Despite its name, valueTextViewMax holds the resting-rate item and is bound to the
            // resting values; valueSettingsItemMax holds the max-rate item.
            var valueTextViewMax = FindViewById<SettingsItem>(Resource.Id.valueTextViewDescriptionResting);
            var valueSettingsItemMax = FindViewById<SettingsItem>(Resource.Id.valueTextViewDescriptionMax);
            var HrZoneTitle = FindViewById<SettingsItem>(Resource.Id.HrZoneTitle);

            var z5 = FindViewById<HRZoneMyZonesRow>(Resource.Id.hrZone5);
            var z4 = FindViewById<HRZoneMyZonesRow>(Resource.Id.hrZone4);
            var z3 = FindViewById<HRZoneMyZonesRow>(Resource.Id.hrZone3);
            var z2 = FindViewById<HRZoneMyZonesRow>(Resource.Id.hrZone2);
            var z1 = FindViewById<HRZoneMyZonesRow>(Resource.Id.hrZone1);

            // Styling is applied once, before the rows receive their zone data through binding.
            z5.SetTextStyleForSettings();
            z4.SetTextStyleForSettings();
            z3.SetTextStyleForSettings();
            z2.SetTextStyleForSettings();
            z1.SetTextStyleForSettings();

            //Create bindings
            var set = this.CreateBindingSet<MyHeartRateZoneView, MyHeartRateZoneViewModel>();
            set.Bind(Toolbar).For(x => x.TitleText).To(vm => vm.ToolbarTitle);
            // A tap on the back button runs the view model's CloseViewModel command.
            set.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(x => x.CloseViewModel);
            set.Bind(avatarImage).For(x => x.User).To(vm => vm.LoggedInUser);
          
            set.Bind(fenrevioTextView).For(x => x.Text).To(vm => vm.HRZoneDescription);

            set.Bind(valueTextViewMax).For(x => x.Title).To(vm => vm.RestingHR);
            set.Bind(valueTextViewMax).For(x => x.Content).To(vm => vm.RestingHRvalue);
            // Taps on each rate item run the matching view-model command, here OnRestHRClicked and
            // below OnMaxHRClicked.
            set.Bind(valueTextViewMax).For(MvxBindingHelpers.ClickEvent(valueTextViewMax)).To(vm => vm.OnRestHRClicked);

            set.Bind(valueSettingsItemMax).For(x => x.Title).To(vm => vm.MaxHR);
            set.Bind(valueSettingsItemMax).For(x => x.Content).To(vm => vm.MaxHRvalue);
            set.Bind(valueSettingsItemMax).For(MvxBindingHelpers.ClickEvent(valueSettingsItemMax)).To(vm => vm.OnMaxHRClicked);

            set.Bind(HrZoneTitle).For(x => x.Title).To(vm => vm.HRZoneTitle);

            // Each row gets its whole zone object as DataContext, so the row binds its own fields;
            // zone 5 sits in the hrZone5 row.
            set.Bind(z5).For(x => x.DataContext).To(vm => vm.Zone5);

            set.Bind(z4).For(x => x.DataContext).To(vm => vm.Zone4);
            
            set.Bind(z3).For(x => x.DataContext).To(vm => vm.Zone3);
            
            set.Bind(z2).For(x => x.DataContext).To(vm => vm.Zone2);
            
            set.Bind(z1).For(x => x.DataContext).To(vm => vm.Zone1);
            // Apply activates every binding declared on the set.
            set.Apply();
        }
    }
}
