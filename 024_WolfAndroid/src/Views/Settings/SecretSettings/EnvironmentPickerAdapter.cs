/*
 * List adapter for the environment picker that renders every item as a TextSpinnerItem. The closed
 * cell uses the large title layout on tablets and the normal one otherwise, chosen once in the
 * constructor. Drop-down rows use the picker item layout.
 */
using System;
using Android.Content;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Wolf.Android.Controls.MvxBindings;
using Shire.Core.ShireMvx;
using Android.Views;
using MvvmCross.Platform;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    class EnvironmentPickerAdapter : MvxListViewAdapter<object>
    {
        public EnvironmentPickerAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            // If no IDeviceInformation is registered, deviceInfo stays null and the non-tablet
            // layout is used.
            Mvx.TryResolve(out IDeviceInformation deviceInfo);
            ItemTemplateId = deviceInfo != null && deviceInfo.IsTablet ? Resource.Layout.settings_cell_title_large : Resource.Layout.settings_cell_title;
            DropDownItemTemplateId = Resource.Layout.settings_picker_item;
        }

        public EnvironmentPickerAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
        {
            return new TextSpinnerItem(Context, templateId) { DataContext = dataContext };
        }

        /// <summary>
        /// Every position shares one template.
        /// </summary>
        protected override int GetTemplateIdForPosition(int position)
        {
            return ItemTemplateId;
        }
    }
}
