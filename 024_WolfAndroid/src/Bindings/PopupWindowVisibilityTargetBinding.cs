/*
 * Shows or hides a popup from a bound bool. PopupWindowContainer builds a wrap-content popup
 * around a content view and remembers its anchor. SetValue shows the popup as a dropdown below the
 * anchor for true and dismisses it for false.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    public class PopupWindowVisibilityTargetBinding : MvxTargetBinding
    {
        /// <summary>
        /// Binding target that owns the popup and its anchor view, exposing only Show and Hide.
        /// </summary>
        public class PopupWindowContainer
        {
            PopupWindow popup;
            View anchorView;

            public PopupWindowContainer(Context context, View contentView, View anchorView)
            {
                this.anchorView = anchorView;
                popup = new PopupWindow(context);
                popup.ContentView = contentView;
                popup.Height = ViewGroup.LayoutParams.WrapContent;
                popup.Width = ViewGroup.LayoutParams.WrapContent;
                // With both flags false, the popup takes no focus and an outside touch does not
                // dismiss it, so closing it is left to Hide.
                popup.OutsideTouchable = false;
                popup.Focusable = false;
                popup.SetBackgroundDrawable(ContextCompat.GetDrawable(context, Resource.Color.databaupwindow_background));
            }

            public void Show()
            {
                popup.ShowAsDropDown(anchorView);
            }

            public void Hide()
            {
                popup.Dismiss();
            }
        }

        public PopupWindowVisibilityTargetBinding(PopupWindowContainer target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target), "Object is not of type PopupWindowContainer");
            }
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(bool);

        public override void SetValue(object value)
        {
            var popupWindowContainer = Target as PopupWindowContainer;
            // Throws for a null or non-bool value because the unboxing cast is unchecked.
            bool show = (bool)value;
            if (show)
            {
                popupWindowContainer?.Show();
            }
            else
            {
                popupWindowContainer?.Hide();
            }
        }
    }
}
