/*
 * A row of the headphone list with a device name, a state label and a separator. The row view
 * model's State drives their colors, fonts, state text and separator visibility. The constructor
 * finds the three views in the inflated row. SetupBindings chooses converters and separator color
 * by theme and binds everything. Dispose clears the bindings and then releases the held views.
 */
using Android.Views;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Core.Converters;
using Wolf.Android.Converters;
using fenreVio.Extensions.Android;
using Wolf.Core.ViewModels.InWorkout.HeadphonePicker;

namespace Wolf.Android.Views.InWorkout.HeadphonePicker
{
    public class HeadphonePickerItemView : BaseMvxRecyclerViewHolder<HeadphonePickerItemView, HeadphonePickerItemViewModel>
    {
        private View itemView;
        private FenrevioTextView nameView;
        private FenrevioTextView stateView;
        private View selectedDeviceSeparator;
        /// <summary>
        /// Set by the adapter for every row; it chooses the bike or the web resources for the text
        /// colors, separator color and state-text converter.
        /// </summary>
        private readonly bool useHeadlessBikeTheme;

        public HeadphonePickerItemView(View itemView,
            IMvxAndroidBindingContext context,
            bool useHeadlessBikeTheme) : base(itemView, context)
        {
            this.itemView = itemView;
            this.useHeadlessBikeTheme = useHeadlessBikeTheme;
            nameView = itemView.FindViewById<FenrevioTextView>(Resource.Id.headphoneNameTextView);
            stateView = itemView.FindViewById<FenrevioTextView>(Resource.Id.headphoneStateTextView);
            selectedDeviceSeparator = itemView.FindViewById<View>(Resource.Id.selectedDeviceSeparator);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<HeadphonePickerItemView, HeadphonePickerItemViewModel> bindingSet)
        {
            // Each DeviceStateResourceConverter maps State to one of the two resources it is
            // given, a color for the name converter and a font for the state converter.
            DeviceStateResourceConverter nameConverter;
            DeviceStateResourceConverter stateConverter;

            if (useHeadlessBikeTheme)
            {
                nameConverter = new DeviceStateResourceConverter(
                    Resource.Color.headless_bike_headphone_text_color,
                    Resource.Color.headless_bike_headphone_text_disconnected_color);

                // The font pair is the same in both themes; only the colors, the separator and the
                // state-text converter differ.
                stateConverter = new DeviceStateResourceConverter(
                    Resource.Font.teko_regular, Resource.Font.teko_medium);

                // Only the bike theme recolors the separator; the web theme keeps the background
                // set in the layout.
                selectedDeviceSeparator.SetBackgroundResource(Resource.Color.headless_bike_headphone_separator_color);
            }
            else
            {
                nameConverter = new DeviceStateResourceConverter(
                    Resource.Color.headless_web_headphone_text_color,
                    Resource.Color.headless_web_headphone_text_disconnected_color);

                stateConverter = new DeviceStateResourceConverter(
                    Resource.Font.teko_regular, Resource.Font.teko_medium);
            }

            bindingSet.Bind(nameView).For(x => x.Text).To(vm => vm.Name);
            // The name and state labels bind to the same color and font converters, so both
            // restyle together when State changes.
            bindingSet.Bind(nameView).For("TextColor").To(vm => vm.State).WithConversion(nameConverter);
            bindingSet.Bind(nameView).For("FontFamily").To(vm => vm.State).WithConversion(stateConverter);

            if (useHeadlessBikeTheme)
            {
                // The bike and web themes use separate string converters to turn State into the
                // label text.
                bindingSet.Bind(stateView).For(x => x.Text).To(vm => vm.State).WithConversion(new DeviceStatePairStringConverterBike());
            }
            else
            {
                bindingSet.Bind(stateView).For(x => x.Text).To(vm => vm.State).WithConversion(new DeviceStatePairStringConverter());
            }

            bindingSet.Bind(stateView).For("TextColor").To(vm => vm.State).WithConversion(nameConverter);
            bindingSet.Bind(stateView).For("FontFamily").To(vm => vm.State).WithConversion(stateConverter);

            // The separator's visibility is derived from State, so it shows or hides as the device
            // state changes.
            bindingSet.Bind(selectedDeviceSeparator).For(x => x.Visibility).To(vm => vm.State).WithConversion(new DeviceStateVisibilityConverter());
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, and the cleanup below runs only on explicit
            // disposal, not from a finalizer.
            base.Dispose(disposing);

            if (disposing)
            {
                // Bindings are cleared before the views they target are released, so no later
                // binding update writes to a disposed view.
                BindingContext?.ClearAllBindings();
                nameView = nameView?.DisposeSafe();
                stateView = stateView?.DisposeSafe();
                itemView = itemView?.DisposeSafe();
                selectedDeviceSeparator = selectedDeviceSeparator?.DisposeSafe();
            }
        }
    }
}
