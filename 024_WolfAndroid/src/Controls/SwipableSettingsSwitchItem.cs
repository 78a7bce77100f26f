/*
 * Settings switch row whose switch can be clicked directly and that reports each change of its
 * checked state through the IsCheckedChanged event.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using MvvmCross.Core.ViewModels;

namespace Wolf.Android.Controls
{
    public class SwipableSettingsSwitchItem : SettingsSwitchItem
    {
        /// <summary>
        /// nameof gives the string "IsChecked", which stays correct if the property is renamed.
        /// </summary>
        public static string IsCheckedProperty => nameof(IsChecked);
        /// <summary>
        /// Notifies when the checked property of the switch has changed.
        /// </summary>
        public event EventHandler<bool> IsCheckedChanged;

        public SwipableSettingsSwitchItem(IntPtr javaReference,
            global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SwipableSettingsSwitchItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SwipableSettingsSwitchItem(Context context, IAttributeSet attrs, int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Calls base.Init first, then makes the switch clickable and subscribes to switchCompat,
        /// which this type never assigns itself.
        /// </summary>
        protected override void Init(IAttributeSet attrs)
        {
            base.Init(attrs);
            SwitchIsClickable = true;
            switchCompat.CheckedChange += SwitchCompat_CheckedChange;
        }

        /// <summary>
        /// Unsubscribes before the base dispose runs; the null check covers a switch that was never
        /// set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (switchCompat != null)
            {
                switchCompat.CheckedChange -= SwitchCompat_CheckedChange;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Passes on the new checked value taken from the event args.
        /// </summary>
        private void SwitchCompat_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) =>
            IsCheckedChanged?.Invoke(this, e.IsChecked);
    }
}
