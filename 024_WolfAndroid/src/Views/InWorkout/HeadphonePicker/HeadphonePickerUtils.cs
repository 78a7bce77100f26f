/*
 * Wires up the headphone picker screen shared by its hosts: Init finds the header, instructions,
 * loading and list views inside an inflated layout, fills their text from the view model, and
 * optionally recolours them for headless mode. It then gives the list a vertical layout manager
 * and adapter, and adds bindings to the caller's binding set. CleanUp later clears the returned
 * list's adapter and disposes the list.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Wolf.Android.Converters.InWorkout;
using Wolf.Core.ViewModels.InWorkout.HeadphonePicker;
using MvvmCross.Binding.Droid.BindingContext;

namespace Wolf.Android.Views.InWorkout.HeadphonePicker
{
    internal static class HeadphonePickerUtils
    {
        /// <summary>
        /// Only adds bindings to bindingSet; they take effect once the caller applies the set, and
        /// the returned list should later go to CleanUp.
        /// </summary>
        public static MvxRecyclerView Init<T, TViewModel>(View view, HeadphonePickerViewModel viewModel, Context context, IMvxAndroidBindingContext bindingContext, MvxFluentBindingDescriptionSet<T, TViewModel> bindingSet, bool headLess)
            where T : class, IMvxBindingContextOwner
            where TViewModel : HeadphonePickerViewModel
        {
            AppCompatTextView header = view.FindViewById<AppCompatTextView>(Resource.Id.header);
            AppCompatTextView instructions = view.FindViewById<AppCompatTextView>(Resource.Id.subHeader);
            View headphoneList = view.FindViewById(Resource.Id.recyclerView);
            View divider = view.FindViewById(Resource.Id.dividerLine);
            AppCompatTextView searching = view.FindViewById<AppCompatTextView>(Resource.Id.searching);
            AppCompatTextView noDevicesText = view.FindViewById<AppCompatTextView>(Resource.Id.searching);
            CircularLoadingView loadingIndicator = view.FindViewById<CircularLoadingView>(Resource.Id.loadingIndicator);

            header.Text = viewModel.HeaderText;
            instructions.Text = viewModel.InstructionsText;
            noDevicesText.Text = viewModel.LoadingText;

            // In headless mode the text and list backgrounds switch to the black20 and black10
            // colours, and the same flag is passed to the item adapter so the rows can match.
            if (headLess)
            {
                header.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black20));
                instructions.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black20));
                searching.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black20));
                headphoneList.SetBackgroundResource(Resource.Color.black10);
                divider.SetBackgroundResource(Resource.Color.black10);
            }

            MvxRecyclerView recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.headphoneList);
            recyclerView.SetLayoutManager(new LinearLayoutManager(context));
            // The adapter uses the caller's binding context so each row can bind to its device
            // item.
            recyclerView.Adapter = new HeadphonePickerItemAdapter(bindingContext, headLess);

            // One converter instance serves both visibility bindings, so the message and the
            // spinner follow the same rule on Devices.Count.
            HeadphoneDeviceLoadingVisibilityConverter visibilityConverter = new HeadphoneDeviceLoadingVisibilityConverter(true);
            bindingSet.Bind(recyclerView).For(x => x.ItemsSource).To(x => x.Devices);
            // A tapped row is routed to the view model's HandleConnection.
            bindingSet.Bind(recyclerView).For(x => x.ItemClick).To(x => x.HandleConnection);
            // Binding to Devices.Count re-evaluates visibility whenever the count property reports
            // a change.
            bindingSet.Bind(noDevicesText).For(x => x.Visibility).To(x => x.Devices.Count).WithConversion(visibilityConverter);
            bindingSet.Bind(loadingIndicator).For(x => x.Visibility).To(x => x.Devices.Count).WithConversion(visibilityConverter);

            return recyclerView;
        }

        public static void CleanUp(MvxRecyclerView headphoneList)
        {
            // A null list means nothing was initialised, so there is nothing to release.
            if (headphoneList == null)
                return;

            // The adapter is detached first so the list drops its reference to it before the list
            // itself is disposed.
            headphoneList.Adapter = null;
            headphoneList.Dispose();
        }
    }
}
