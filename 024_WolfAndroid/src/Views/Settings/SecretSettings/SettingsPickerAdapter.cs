/*
 * A list adapter for spinner pickers. It picks a tablet or phone item layout once and gives every
 * position that layout. It keeps each created TextSpinnerItem so it can dispose them.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls.MvxBindings;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    class SettingsPickerAdapter : MvxListViewAdapter<object>
    {
        List<TextSpinnerItem> Children = new List<TextSpinnerItem>();

        /// <summary>
        /// int.MinValue is passed to the base only as a placeholder; the constructor body sets the
        /// real template ids.
        /// </summary>
        public SettingsPickerAdapter(Context context, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext, int.MinValue)
        {
            // If device information cannot be resolved, deviceInformation stays null and the phone
            // item layout is used.
            Mvx.TryResolve<IDeviceInformation>(out var deviceInformation);

            ItemTemplateId = deviceInformation != null && deviceInformation.IsTablet ? Resource.Layout.spinner_item_tablet : Resource.Layout.spinner_item;
            DropDownItemTemplateId = Resource.Layout.spinner_dropdown_item;
        }

        public SettingsPickerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override MvvmCross.Binding.Droid.Views.IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
        {
            var item = new TextSpinnerItem(Context, templateId) { DataContext = dataContext };
            Children.Add(item);
            return item;
        }

        /// <summary>
        /// Every position gets ItemTemplateId, so all rows share one layout.
        /// </summary>
        protected override int GetTemplateIdForPosition(int position) => ItemTemplateId;

        protected override void Dispose(bool disposing)
        {
            // Exceptions from the base dispose are ignored so the child items below are still
            // released.
            ActionExtensions.IgnoreExceptions(() => base.Dispose(disposing));

            if (disposing)
            {
                Children?.ForEach(x => x?.Dispose());
                Children?.Clear();
                Children = null;
            }
        }
    }
}
