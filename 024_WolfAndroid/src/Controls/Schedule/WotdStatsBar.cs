/*
 * A stats bar for a workout display model. It inflates a layout with a title and four
 * QueueStatView children, and fills them when Model is set. Distance, calories and elevation fill
 * the first three stats with a value and units; duration fills only the fourth stat's value,
 * leaving its units as the layout sets them. SetTitle changes the title directly, and a later
 * Model assignment overwrites it.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using Wolf.Core.DisplayModels;

namespace Wolf.Android.Controls.Schedule
{
    public class WotdStatsBar : LinearLayout
    {
        FenrevioTextView Title;

        #region Stat Views
        QueueStatView StatView1;
        QueueStatView StatView2;
        QueueStatView StatView3;
        QueueStatView StatView4;
        #endregion

        WorkoutDisplayModel _model;
        public WorkoutDisplayModel Model
        {
            get => _model;
            set
            {
                // Assigning the same model instance again skips the refresh, so changed values
                // inside that instance are not shown until a different instance is set.
                if (_model != value)
                {
                    _model = value;
                    Title.Text = _model.Workout.Title;
                    // Numbers are shown through ToString in the current culture's default format.
                    StatView1.Value = _model.Distance.Value.ToString();
                    StatView1.Units = _model.DistanceUnits.Value;
            
                    StatView2.Value = _model.Calories.Value.ToString();
                    StatView2.Units = _model.CaloriesUnits.Value;
            
                    StatView3.Value = _model.Elevation.Value.ToString();
                    StatView3.Units = _model.ElevationUnits.Value;
            
                    StatView4.Value = _model.Duration.Value;
                }
            }
        }

        public WotdStatsBar(Context context) : base(context)
        {
            Initialize(context);
        }

        public WotdStatsBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public WotdStatsBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
			LayoutInflater.From(context)?.Inflate(Resource.Layout.wotd_stats_view, this, true);
            // These lookups depend on the layout having been inflated into this view just above.
            Title = FindViewById<FenrevioTextView>(Resource.Id.txt_title);

            StatView1 = FindViewById<QueueStatView>(Resource.Id.stat1);
            StatView2 = FindViewById<QueueStatView>(Resource.Id.stat2);
            StatView3 = FindViewById<QueueStatView>(Resource.Id.stat3);
            StatView4 = FindViewById<QueueStatView>(Resource.Id.stat4);
        }

        public void SetTitle(string title)
        {
            Title.Text = title;
        }
    }
}
