/*
 * Fragment for saving a drawn map as a workout. It fills the labels, hints and button text from
 * the app strings, then binds the title and description fields, the save button, the toolbar and a
 * loader to the view model. The save button's enabled state and visibility both follow
 * SaveButtonEnabled, the loader follows ShowActivityIndicator, and SaveError drives a message.
 * Dismissing the keyboard on back is wired separately in OnStart and OnStop.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.DrawMap;
using AppStrings = Wolf.Core.Resources.AppStrings;

namespace Wolf.Android.Views.DrawMap
{
    public class SaveDrawMapView : BaseFragment<SaveDrawMapViewModel>
    {
        private FenrevioToolbar toolbar;

        protected override int LayoutId => Resource.Layout.view_draw_map_dialog;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            toolbar = view.FindViewById<FenrevioToolbar>(Resource.Id.toolbar);
            // Both paddings divide the pixel dimension by the screen density before SetPadding;
            // for example, 24 px at density 2.0 gives 12.
            int backBtnToolbarIconPaddingTop =
                (int)(Resources.GetDimension(Resource.Dimension.toolbar_back_button_top_padding) / Resources.DisplayMetrics.Density);
            int backBtnToolbarIconPadding =
                (int)(Resources.GetDimension(Resource.Dimension.toolbar_back_button_padding) / Resources.DisplayMetrics.Density);
            toolbar.BackButtonView.SetPadding(backBtnToolbarIconPadding, backBtnToolbarIconPaddingTop, backBtnToolbarIconPadding,
                backBtnToolbarIconPadding);

            view.FindViewById<FenrevioTextView>(Resource.Id.workout_title_tv).Text = AppStrings.save_draw_map_workout_title;
            view.FindViewById<FenrevioTextView>(Resource.Id.workout_description_tv).Text = AppStrings.save_draw_map_workout_description;

            var titleEditText = view.FindViewById<FenrevioEditTextView>(Resource.Id.workout_title_et);
            titleEditText.Hint = AppStrings.save_draw_map_workout_title_placeholder;
            var descriptionEditText = view.FindViewById<FenrevioEditTextView>(Resource.Id.workout_description_et);
            descriptionEditText.Hint = AppStrings.save_draw_map_workout_description_placeholder;
            var saveBtn = view.FindViewById<Button>(Resource.Id.save_btn);
            saveBtn.Text = AppStrings.save_new_workout;

            var loaderContainer = View.FindViewById<View>(Resource.Id.saving_activity_indicator_container);

            var set = this.CreateBindingSet<SaveDrawMapView, SaveDrawMapViewModel>();
            set.Bind(titleEditText).For(x => x.Text).To(vm => vm.WorkoutTitle);
            set.Bind(descriptionEditText).For(x => x.Text).To(vm => vm.WorkoutDescription).TwoWay();
            set.Bind(saveBtn).For(MvxBindingHelpers.ClickEvent(saveBtn)).To(vm => vm.SaveWorkout);
            set.Bind(saveBtn).For(x => x.Enabled).To(vm => vm.SaveButtonEnabled);
            // With the Visibility converter, the button is shown only while saving is allowed, so
            // enabling and showing it move together.
            set.Bind(saveBtn).For(x => x.Visibility).To(vm => vm.SaveButtonEnabled).WithConversion("Visibility");
            set.Bind(toolbar).For(x => x.ToolbarItems).To(vm => vm.ToolbarItems);
            // Back clicks run the BackPressed command, and the Click handler added in OnStart also
            // runs on the same click to dismiss the keyboard.
            set.Bind(toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(toolbar.BackButtonView)).To(vm => vm.BackPressed);
            set.Bind(loaderContainer).For(x => x.Visibility).To(x => x.ShowActivityIndicator).WithConversion("Visibility");
            // SaveError passes through the converter with the unable-to-create string as its
            // parameter, and the result is set on the fragment's Message property.
            set.Bind(this).For("Message").To(vm => vm.SaveError)
                .WithConversion(new ErrorBoolToMessageValueConverter(), AppStrings.unable_to_create_map_workout);
            set.Apply();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Subscribing here and unsubscribing in OnStop keeps exactly one handler attached
            // across repeated stop and start cycles.
            toolbar.BackButtonView.Click += BackButton_Click;
        }

        public override void OnStop()
        {
            base.OnStop();
            toolbar.BackButtonView.Click -= BackButton_Click;
        }

        protected override void CleanUp()
        {
        }

        private void BackButton_Click(object sender, System.EventArgs e)
        {
            // Closes the soft keyboard that the title or description field may have opened.
            Activity.DismissKeyboard();
        }
    }
}
