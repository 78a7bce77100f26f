using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout;

namespace Wolf.Android.Controls.InWorkout
{
    /// <summary>
    /// A volume slider (0-100) with its label above it. Where mute behaviour is allowed, sliding to zero dims the
    /// label (the volume is muted).
    /// </summary>
    [Register("wolf.android.controls.inworkout.VolumeSeekBar")]
    public class VolumeSeekBar : LinearLayout
    {
        private const int MaxVolume = 100;
        private const float MutedAlpha = 0.5f;

        private TextView label;
        private string text;

        public VolumeSeekBar(Context context) : base(context)
        {
            Initialize(context);
        }

        public VolumeSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected VolumeSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SeekBar SeekBar { get; private set; }

        /// <summary>When set, a volume of zero shows as muted.</summary>
        public bool AllowMuteBehavior { get; set; }

        /// <summary>The label shown above the slider.</summary>
        public string Text
        {
            get => text;
            set
            {
                text = value;
                UpdateLabel();
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                if (SeekBar != null)
                    SeekBar.Enabled = value;
            }
        }

        /// <summary>Names the slider after the volume it sets (the pause overlay sets the master or system volume).</summary>
        public void SetVolumeSeekBarType(VolumeType volumeType, bool isStrengthMirror, bool useHeadlessBikeTheme)
        {
            switch (volumeType)
            {
                case VolumeType.Music:
                    Text = AppStrings.music_volume;
                    break;
                case VolumeType.Trainer:
                    Text = AppStrings.trainer_volume;
                    break;
                default:
                    Text = AppStrings.master_volume;
                    break;
            }
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            label = new TextView(context);
            SeekBar = new SeekBar(context) { Max = MaxVolume };
            SeekBar.ProgressChanged += (sender, e) => UpdateLabel();
            AddView(label);
            AddView(SeekBar);
        }

        private void UpdateLabel()
        {
            if (label == null)
                return;
            var muted = AllowMuteBehavior && SeekBar != null && SeekBar.Progress == 0;
            label.Text = text;
            label.Alpha = muted ? MutedAlpha : 1f;
        }
    }
}
