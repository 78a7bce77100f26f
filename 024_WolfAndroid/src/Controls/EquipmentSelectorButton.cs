using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Pelrenia.Core.Connection;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The toolbar / dashboard button that opens the equipment selector (the dashboard listens to its Click).
    /// </summary>
    public class EquipmentSelectorButton : FrameLayout
    {
        public EquipmentSelectorButton(Context context) : base(context)
        {
        }

        public EquipmentSelectorButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected EquipmentSelectorButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private MockType deviceType;

        /// <summary> The kind of equipment selected; the button names it (its description). </summary>
        public MockType DeviceType
        {
            get => deviceType;
            set
            {
                deviceType = value;
                ContentDescription = value.ToString();
            }
        }
    }
}
