using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelrenia.Core.Connection;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The tablet dashboard's overlay for picking the kind of equipment when no console is connected: one button
    /// per machine type (the dashboard wires their clicks) and a close button. Hidden until shown.
    /// </summary>
    public class EquipmentSelectorView : FrameLayout
    {
        public EquipmentSelectorView(Context context) : base(context)
        {
            Init(context);
        }

        public EquipmentSelectorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        protected EquipmentSelectorView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary> The buttons by the machine type each selects. </summary>
        public Dictionary<MockType, ImageButton> NonConnectedEquipmentButtons { get; } = new Dictionary<MockType, ImageButton>();

        public ImageButton CloseButton { get; private set; }

        public void Show() => Visibility = ViewStates.Visible;

        public void Hide() => Visibility = ViewStates.Gone;

        /// <summary> Hides the overlay after a short pause (the pick stays visible a moment); done once hidden. </summary>
        public async Task HideAfterDelay(int delayMilliseconds = 300)
        {
            await Task.Delay(delayMilliseconds);
            var hidden = new TaskCompletionSource<bool>();
            if (!Post(() => { Hide(); hidden.TrySetResult(true); }))
                hidden.TrySetResult(false);
            await hidden.Task;
        }

        private void Init(Context context)
        {
            Inflate(context, Resource.Layout.equipment_selector_view, this);
            CloseButton = FindViewById<ImageButton>(Resource.Id.equipmentSelectorCloseButton);
            NonConnectedEquipmentButtons[MockType.Treadmill] = FindViewById<ImageButton>(Resource.Id.nonconnectedTreadmillButton);
            NonConnectedEquipmentButtons[MockType.Bike] = FindViewById<ImageButton>(Resource.Id.nonconnectedCycleButton);
            NonConnectedEquipmentButtons[MockType.Elliptical] = FindViewById<ImageButton>(Resource.Id.nonconnectedEllipticalButton);
            NonConnectedEquipmentButtons[MockType.Rower] = FindViewById<ImageButton>(Resource.Id.nonconnectedRowButton);
            NonConnectedEquipmentButtons[MockType.Strength] = FindViewById<ImageButton>(Resource.Id.nonconnectedStrengthButton);
            Hide();
        }
    }
}
