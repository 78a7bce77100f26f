/*
 * List adapter for the spoof-user picker that shows every item as a TextSpinnerItem. The closed
 * cell layout is chosen once in the constructor, large on tablets. Drop-down rows always use the
 * picker item layout.
 */
using System;
using Android.Content;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls.MvxBindings;
using MvvmCross.Platform;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    class SpoofUserPickerAdapter : MvxListViewAdapter<object>
    {
        public SpoofUserPickerAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            // With no IDeviceInformation registered, deviceInfo is null and the regular title
            // layout is chosen.
            Mvx.TryResolve(out IDeviceInformation deviceInfo);
            ItemTemplateId = deviceInfo != null && deviceInfo.IsTablet ? Resource.Layout.settings_cell_title_large : Resource.Layout.settings_cell_title;
            DropDownItemTemplateId = Resource.Layout.settings_picker_item;
        }

        public SpoofUserPickerAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
        {
            return new TextSpinnerItem(Context, templateId) { DataContext = dataContext };
        }

        /// <summary>
        /// The position is ignored; every row uses the same template.
        /// </summary>
        protected override int GetTemplateIdForPosition(int position)
        {
            return ItemTemplateId;
        }
    }
}
