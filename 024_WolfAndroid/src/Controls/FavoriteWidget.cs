using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using IAttributeSet = Android.Util.IAttributeSet;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The favourite button of a workout: selected while the workout is a favourite (its image's
    /// selected state); while the change is being saved it is dimmed and takes no taps.
    /// </summary>
    [Register("wolf.android.controls.FavoriteWidget")]
    public class FavoriteWidget : ImageView
    {
        private const float UpdatingAlpha = 0.5f;
        private bool isUpdating;

        public FavoriteWidget(Context context) : base(context)
        {
        }

        public FavoriteWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected FavoriteWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool IsUpdating
        {
            get => isUpdating;
            set
            {
                isUpdating = value;
                Enabled = !value;
                Alpha = value ? UpdatingAlpha : 1f;
            }
        }
    }
}
