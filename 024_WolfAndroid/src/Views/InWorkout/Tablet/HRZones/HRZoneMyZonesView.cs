/*
 * Shows the heart-rate "my zones" panel on the in-workout tablet screen. OnViewCreated looks up
 * each child view from the layout, applies the header, divider, row and close-button colors and
 * the bolder typeface to the title and description, then binds everything to the view model in one
 * binding set. Each of the five zone rows receives its own zone view model as its DataContext, and
 * the close button's click runs the view model's Exit command.
 */
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Splat;
using Wolf.Android.Controls;
using Wolf.Android.Controls.InWorkout.HRZones;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneMyZonesView : BaseFragment<HRZoneMyZonesViewModel>
    {
        protected override int LayoutId => Resource.Layout.in_workout_hr_zones_my_zones_view;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var backgroundView = view.FindViewById<CardView>(Resource.Id.background_view);
            // Clipping to padding keeps the colored child rows inside the card's padded area.
            backgroundView.SetClipToPadding(true);
            var zonesTitle = view.FindViewById<View>(Resource.Id.title_row);
            zonesTitle.SetBackgroundColor(Colors.HRZoneDefaultHeaderBackground.ToNative());
            var zoneDivider = view.FindViewById<View>(Resource.Id.divider);
            zoneDivider.SetBackgroundColor(Colors.HRZoneDividerBackground.ToNative());
            var backgroundRow = view.FindViewById<View>(Resource.Id.zone_row_background);
            backgroundRow.SetBackgroundColor(Colors.HRZoneDefaultWidgetBackground.ToNative());

            var avatarImage = view.FindViewById<AvatarImage>(Resource.Id.my_zones_avatar);

            var zoneTitle = view.FindViewById<FenrevioTextView>(Resource.Id.title);
            zoneTitle.Typeface = FenrevioTypeface.Type.Bolder.GetTypeface();

            var zoneDescription = view.FindViewById<FenrevioTextView>(Resource.Id.description);
            zoneDescription.Typeface = FenrevioTypeface.Type.Bolder.GetTypeface();

            // The rows are found by fixed ids zone1 through zone5, and each is bound to the
            // matching Zone1 to Zone5 property below.
            var zone5 = view.FindViewById<HRZoneMyZonesRow>(Resource.Id.zone5);
            var zone4 = view.FindViewById<HRZoneMyZonesRow>(Resource.Id.zone4);
            var zone3 = view.FindViewById<HRZoneMyZonesRow>(Resource.Id.zone3);
            var zone2 = view.FindViewById<HRZoneMyZonesRow>(Resource.Id.zone2);
            var zone1 = view.FindViewById<HRZoneMyZonesRow>(Resource.Id.zone1);
            var closeButton = view.FindViewById<ImageView>(Resource.Id.close);
            closeButton.SetColorFilter(Wolf.Core.Controls.Colors.HRZoneExitButtonColor.ToNative());

            var set = this.CreateBindingSet<HRZoneMyZonesView, HRZoneMyZonesViewModel>();
            set.Bind(avatarImage).For(x => x.User).To(vm => vm.LoggedInUser);
            set.Bind(zoneTitle).For(x => x.Text).To(vm => vm.TitleString);
            set.Bind(zoneDescription).For(x => x.Text).To(vm => vm.DescriptionString);
            // Binding DataContext rather than individual fields lets each HRZoneMyZonesRow run its
            // own bindings against the zone object it is given.
            set.Bind(zone5).For(x => x.DataContext).To(vm => vm.Zone5);
            set.Bind(zone4).For(x => x.DataContext).To(vm => vm.Zone4);
            set.Bind(zone3).For(x => x.DataContext).To(vm => vm.Zone3);
            set.Bind(zone2).For(x => x.DataContext).To(vm => vm.Zone2);
            set.Bind(zone1).For(x => x.DataContext).To(vm => vm.Zone1);
            // MvxBindingHelpers.ClickEvent supplies the click event name for the image view, so a
            // tap executes vm.Exit.
            set.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(closeButton)).To(vm => vm.Exit);
            set.Apply();
        }

        /// <summary>
        /// Left empty because this view attaches no handlers by hand; all of its links to the view
        /// model go through the binding set.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
