/*
 * Sets up a picker's device list inside one container view. Title, instructions and loading texts
 * are filled from the view model, and the container's recycler view gets a linear layout and a
 * PickerItemAdapter. Bindings are added to the caller's binding set; in MvvmCross fluent sets they
 * take effect once the set is applied. Items and clicks bind to a device collection, and the
 * loading indicators' visibility binds to that collection's count. InitDevices works on the
 * "others" container with Devices, InitOthers on "otherAccessories" with OtherAccessories, and
 * CleanUp releases a list either one returned.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Wolf.Android.Converters.InWorkout;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker;

namespace Wolf.Android.Views.BluetoothDevicePicker.Picker
{
    static class PickerUtils
    {
        public static MvxRecyclerView InitDevices<T, TViewModel>(View view, PickerViewModel viewModel, Context context, IMvxAndroidBindingContext bindingContext, MvxFluentBindingDescriptionSet<T, TViewModel> bindingSet)
            where T : class, IMvxBindingContextOwner
            where TViewModel : PickerViewModel
        {
            // Title and instructions are found on the whole view. The loading text, spinner and
            // list are found inside the container, so each container needs its own textView1,
            // circularLoadingView and recyclerView.
            var others = view.FindViewById(Resource.Id.others);
            var titleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.title);
            var instructionsTextView = view.FindViewById<AppCompatTextView>(Resource.Id.instructions);
            var loadingTextView = others.FindViewById<AppCompatTextView>(Resource.Id.textView1);
            var loadingView = others.FindViewById<CircularLoadingView>(Resource.Id.circularLoadingView);

            // Plain assignments, not bindings, so later changes to these view-model texts will not
            // show.
            titleTextView.Text = viewModel.HeaderText;
            instructionsTextView.Text = viewModel.InstructionsText;
            loadingTextView.Text = viewModel.LoadingText;

            var list = others.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            list.SetLayoutManager(new LinearLayoutManager(context));
            list.Adapter = new PickerItemAdapter(bindingContext, viewModel.AppTheme);

            // One converter built with true serves both loading indicators. The container itself
            // gets a separate converter built with false, so both are driven by the same Devices
            // count with opposite settings.
            var converter = new HeadphoneDeviceLoadingVisibilityConverter(true);
            bindingSet.Bind(others)
                      .For(x => x.Visibility)
                      .To(x => x.Devices.Count)
                      .WithConversion(new HeadphoneDeviceLoadingVisibilityConverter(false));
            bindingSet.Bind(list).For(x => x.ItemsSource).To(x => x.Devices);
            bindingSet.Bind(list).For(x => x.ItemClick).To(x => x.HandleConnection);
            bindingSet.Bind(loadingTextView).For(x => x.Visibility).To(x => x.Devices.Count).WithConversion(converter);
            bindingSet.Bind(loadingView).For(x => x.Visibility).To(x => x.Devices.Count).WithConversion(converter);

            return list;
        }
        
        public static MvxRecyclerView InitOthers<T, TViewModel>(View view, PickerViewModel viewModel, Context context, IMvxAndroidBindingContext bindingContext, MvxFluentBindingDescriptionSet<T, TViewModel> bindingSet)
            where T : class, IMvxBindingContextOwner
            where TViewModel : PickerViewModel
        {
            var others = view.FindViewById(Resource.Id.otherAccessories);
            var titleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.title);
            var instructionsTextView = view.FindViewById<AppCompatTextView>(Resource.Id.instructions);
            var loadingTextView = others.FindViewById<AppCompatTextView>(Resource.Id.textView1);
            var loadingView = others.FindViewById<CircularLoadingView>(Resource.Id.circularLoadingView);
            
            titleTextView.Text = viewModel.HeaderText;
            instructionsTextView.Text = viewModel.InstructionsText;
            loadingTextView.Text = viewModel.LoadingText;

            var list = others.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            list.SetLayoutManager(new LinearLayoutManager(context));
            list.Adapter = new PickerItemAdapter(bindingContext, viewModel.AppTheme);
            
            var converter = new HeadphoneDeviceLoadingVisibilityConverter(true);
            // Unlike InitDevices, the container's own visibility is not bound here; only its
            // loading indicators follow the OtherAccessories count.
            bindingSet.Bind(list).For(x => x.ItemsSource).To(x => x.OtherAccessories);
            bindingSet.Bind(list).For(x => x.ItemClick).To(x => x.HandleConnection);
            bindingSet.Bind(loadingTextView).For(x => x.Visibility).To(x => x.OtherAccessories.Count).WithConversion(converter);
            bindingSet.Bind(loadingView).For(x => x.Visibility).To(x => x.OtherAccessories.Count).WithConversion(converter);

            return list;
        }
        
        /// <summary>
        /// A null list is a no-op. The adapter is disposed if it is disposable and detached before
        /// the list itself is disposed, so the list is not left holding it.
        /// </summary>
        public static void CleanUp(MvxRecyclerView headphoneList)
        {
            if (headphoneList == null)
                return;

            headphoneList.Adapter?.DisposeIfDisposable();
            headphoneList.Adapter = null;
            headphoneList.Dispose();
        }
    }
}
