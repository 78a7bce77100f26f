/*
 * A small stat display made of an icon, a value and a units label, inflated from a layout into
 * this linear layout and centred vertically. Value and Units read and write the text views
 * directly. When the view is created from XML, the stat_icon_type attribute chooses the icon;
 * values with no matching case keep the icon the layout supplies.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Shire.Android.Controls;

namespace Wolf.Android.Controls.Schedule
{
    public class QueueStatView : LinearLayout
    {
        ImageView imgStatIcon;
        FenrevioTextView StatValue;
        FenrevioTextView StatUnits;

        /// <summary>
        /// Backed by a text view that Init finds; both constructors run Init, so the view is there
        /// before any access.
        /// </summary>
        public string Value
        {
            get => StatValue.Text; set => StatValue.Text = value;
        }

        public string Units
        {
            get => StatUnits.Text; set => StatUnits.Text = value;
        }

        public QueueStatView(Context context): base(context)
        {
            Init(context);
        }

        public QueueStatView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        void Init(Context context, IAttributeSet attrs = null)
        {
            LayoutInflater.From(context).Inflate(Resource.Layout.queue_stat_view, this, true);
            SetGravity(GravityFlags.CenterVertical);
            imgStatIcon = FindViewById<ImageView>(Resource.Id.img_stat);
            StatValue = FindViewById<FenrevioTextView>(Resource.Id.txt_stat_value);
            StatUnits = FindViewById<FenrevioTextView>(Resource.Id.txt_stat_units);

            // Construction from code passes no attrs, so the icon stays as the layout sets it.
            if (attrs != null)
            {
                // The typed array must be recycled after reading, and the finally block does so
                // even if a lookup throws.
                var Attributes = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.QueueStatView, 0, 0);
                try
                {
                    // Defaults to 1 when the attribute is unset, which selects the distance icon.
                    var statIconType = Attributes.GetInteger(Resource.Styleable.QueueStatView_stat_icon_type, 1);
                    switch (statIconType)
                    {
                        case 0:
                            imgStatIcon.SetImageResource(Resource.Drawable.timer_icon_female_24);
                            break;
                        case 1:
                            imgStatIcon.SetImageResource(Resource.Drawable.distance_icon_24);
                            break;
                        case 3:
                            imgStatIcon.SetImageResource(Resource.Drawable.elevation_icon_24);
                            break;
                        case 4:
                            imgStatIcon.SetImageResource(Resource.Drawable.calories_icon_24);
                            break;
                    }   
                }
                finally
                {
                    Attributes.Recycle();
                }         
            }
        }
    }
}
