/*
 * A compound control inflates its own layout into itself and exposes two text properties that
 * write to the inflated child text views. Every constructor runs the same inflation step, so both
 * children are looked up before any property is used. The property setters also control
 * visibility, and disposal releases the child references.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class VideoQualitySelectorButton: ConstraintLayout
    {
        private FenrevioTextView? videoQualityText;
        private FenrevioTextView? selectedQualityText;

        public string? VideoQualityText
        {
            get => videoQualityText?.Text;
            set
            {
                // If the child view was not found or has been disposed, the assignment is silently
                // dropped and the getter returns null.
                if (videoQualityText is not null)
                {
                    videoQualityText.Text = value;
                    // This is shown even when the value is null or empty.
                    videoQualityText.Visibility = ViewStates.Visible;
                }
            }
        }

        public string? SelectedQualityText
        {
            get => selectedQualityText?.Text;
            set
            {
                if (selectedQualityText is not null)
                {
                    selectedQualityText.Text = value;
                    // Null or empty hides the view with Gone, so it also takes no layout space;
                    // any other text shows it.
                    selectedQualityText.Visibility = string.IsNullOrEmpty(value) ?
                        ViewStates.Gone : ViewStates.Visible;
                }
            }
        }


        public VideoQualitySelectorButton(Context? context) : base(context)
        {
            Initialize(context, null);
        }

        public VideoQualitySelectorButton(Context? context, IAttributeSet? attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public VideoQualitySelectorButton(Context? context, IAttributeSet? attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        private void Initialize(Context? context, IAttributeSet? attrs)
        {
            // With attachToRoot true, the inflated children are added directly to this control,
            // which FindViewById below relies on.
            LayoutInflater.From(context).Inflate(Resource.Layout.video_quality_selector_button, this, true);

            videoQualityText = FindViewById<FenrevioTextView>(Resource.Id.video_quality_text);
            selectedQualityText = FindViewById<FenrevioTextView>(Resource.Id.selected_quality_text);
        }

        protected override void Dispose(bool disposing)
        {
            // The child fields are cleared, so later reads return null and writes do nothing.
            if (disposing)
            {
                if (videoQualityText is not null)
                {
                    videoQualityText.Dispose();
                    videoQualityText = null;
                }
                if (selectedQualityText is not null)
                {
                    selectedQualityText.Dispose();
                    selectedQualityText = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
