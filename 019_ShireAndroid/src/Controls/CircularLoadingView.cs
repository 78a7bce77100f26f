/*
 * Draws an animated circular loading indicator made of up to two arcs, a background ring and a
 * foreground ring, that spin and grow and shrink in an endless loop. Init reads colours and flags
 * from XML attributes or resource defaults, builds the two stroke paints and may start playback.
 * Play builds one ValueAnimator per ring whose update handlers store sweep and rotation angles in
 * fields. Only the foreground handler posts a redraw, so OnDraw also picks up the latest
 * background angles on that redraw. Hiding the view stops and disposes the animators, and showing
 * it again restarts them when auto-play is on.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using fenreVio.Extensions.Android;
using Resource = Shire.Android.Resource;

namespace Shire.Android.Controls
{
    public class CircularLoadingView : View
    {
        #region Constructor
        /// <summary>
        /// Wraps an existing Java instance and does not run Init, so the paints, oval and animators
        /// stay unset here.
        /// </summary>
        protected CircularLoadingView(
            IntPtr javaReference,
            JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CircularLoadingView(
            Context context) : base(context)
        {
            Init(context: context);
        }

        public CircularLoadingView(
            Context context,
            IAttributeSet attrs) : base(context, attrs)
        {
            Init(context: context, attrs: attrs);
        }

        public CircularLoadingView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context: context, attrs: attrs);
        }

        public CircularLoadingView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context: context, attrs: attrs);
        }
        #endregion

        #region Local variables
        /// <summary>
        /// Angles in degrees written by the animator update handlers and read by OnDraw. Negative
        /// sweeps draw counter-clockwise.
        /// </summary>
        private float backgroundRotation;
        private float backgroundSweepAngle;
        private float foregroundRotation;
        private float foregroundSweepAngle;

        private RectF ovalSpace;

        private bool singleColorMode;
        private Color? foregroundRingColor;
        private Color? backgroundRingColor;

        private Paint backgroundPaint;
        private Paint foregroundPaint;

        private ValueAnimator backgroundAnimator;
        private ValueAnimator foregroundAnimator;
        #endregion

        #region Public properties
        /// <summary>
        /// Only read by Init and the Visibility setter, so changing it does not start or stop a
        /// running animation.
        /// </summary>
        public bool AutoPlay
        {
            get => autoPlay;
            set => autoPlay = value;
        }

        /// <summary>
        /// OnDraw reads this on every frame, but the background animator is only created or skipped
        /// on the next Play.
        /// </summary>
        public bool SingleColorMode
        {
            get => singleColorMode;
            set => singleColorMode = value;
        }

        public Color? ForegroundRingColor
        {
            get => foregroundRingColor;
            // Stores the colour and, once the paint exists, applies it at once; a null value
            // leaves the paint's current colour in place.
            set
            {
                foregroundRingColor = value;
                if (foregroundPaint != null && foregroundRingColor.HasValue)
                {
                    foregroundPaint.Color = foregroundRingColor.Value;
                }
            }
        }

        public Color? BackgroundRingColor
        {
            get => backgroundRingColor;
            set
            {
                backgroundRingColor = value;
                if (backgroundPaint != null && backgroundRingColor.HasValue)
                {
                    backgroundPaint.Color = backgroundRingColor.Value;
                }
            }
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Stroke width is one eighth of the shorter side; for a 96x96 view that is 12 pixels, and
        /// it is 0 until the view has been laid out.
        /// </summary>
        private float lineThickness => Math.Min(val1: Width, val2: Height) / 8f;
        private long duration => 1500;
        private bool autoPlay = true;
        #endregion

        #region Public methods
        private void Init(Context context, IAttributeSet attrs = null)
        {
            if (attrs != null)
            {
                // Styled attributes must be recycled after use, which the finally block ensures
                // even if a read throws.
                var a = context.ObtainStyledAttributes(set: attrs, attrs: Resource.Styleable.CircularLoadingView);
                try
                {
                    foregroundRingColor = a.GetColor(
                        index: Resource.Styleable.CircularLoadingView_foregroundRingColor,
                        defValue: context.GetColorCompat(Resource.Color.default_foreground_ring_color));
                    
                    backgroundRingColor = a.GetColor(
                        index: Resource.Styleable.CircularLoadingView_backgroundRingColor,
                        defValue: context.GetColorCompat(Resource.Color.default_background_ring_color));
                    
                    singleColorMode = a.GetBoolean(
                        index: Resource.Styleable.CircularLoadingView_singleColorMode,
                        defValue: false);
                    
                    autoPlay = a.GetBoolean(
                        index: Resource.Styleable.CircularLoadingView_autoPlay,
                        defValue: true);
                }
                finally
                {
                    a?.Recycle();
                }
            }

            // Covers the constructor without attributes, where the XML block above is skipped.
            if (!foregroundRingColor.HasValue)
            {
                foregroundRingColor = context.GetColorCompat(Resource.Color.default_foreground_ring_color);
            }
            
            if (!backgroundRingColor.HasValue)
            {
                backgroundRingColor = context.GetColorCompat(Resource.Color.default_background_ring_color);
            }

            ovalSpace = new RectF();
            
            // The stroke width set here may be 0 because the view has no size yet; OnDraw sets it
            // again on each frame.
            backgroundPaint = new Paint
                {
                    StrokeCap = Paint.Cap.Round,
                    StrokeWidth = lineThickness,
                    AntiAlias = true,
                    Color = backgroundRingColor.Value
                };
            backgroundPaint.SetStyle(style: Paint.Style.Stroke);

            foregroundPaint = new Paint
                {
                    StrokeCap = Paint.Cap.Round,
                    StrokeWidth = lineThickness,
                    AntiAlias = true,
                    Color = foregroundRingColor.Value
                };
            foregroundPaint.SetStyle(style: Paint.Style.Stroke);

            // Removes any background drawable so only the arcs are drawn.
            Background = null;
            
            if (AutoPlay && Visibility == ViewStates.Visible)
            {
                Play();
            }
        }
        
        public override ViewStates Visibility
        {
            get => base.Visibility;
            // Showing the view with auto-play on restarts the animation from the start, because
            // Play first disposes any running animators.
            set
            {
                base.Visibility = value;

                if (value == ViewStates.Gone || value == ViewStates.Invisible)
                {
                    Stop();
                    return;
                }

                if (autoPlay)
                {
                    Play();
                }
            }
        }
        
        protected override void OnDraw(Canvas canvas)
        {
            // Insets the oval by the stroke width so the stroke stays inside the view; for 96x96
            // the oval spans 12 to 84 on both axes.
            ovalSpace.Set(left: lineThickness, top: lineThickness, right: Width - lineThickness, bottom: Height - lineThickness);
            foregroundPaint.StrokeWidth = lineThickness;
            backgroundPaint.StrokeWidth = lineThickness;

            // In single-colour mode only the foreground arc is drawn.
            if (!SingleColorMode)
            {
                canvas.DrawArc(
                    oval: ovalSpace,
                    startAngle: backgroundRotation,
                    sweepAngle: backgroundSweepAngle,
                    useCenter: false,
                    paint: backgroundPaint);
            }
            
            canvas.DrawArc(
                oval: ovalSpace,
                startAngle: foregroundRotation,
                sweepAngle: foregroundSweepAngle,
                useCenter: false,
                paint: foregroundPaint);
        }

        /// <summary>
        /// Safe to call repeatedly because existing animators are cancelled first, and each call
        /// starts the cycle again from its first keyframe.
        /// </summary>
        public void Play()
        {
            // Rule out duplicate work.
            DisposeAnimations();

            if (!SingleColorMode)
            {
                CreateBackRingAnimation();
            }
            
            CreateFrontRingAnimation();
        }

        public void Stop()
        {
            DisposeAnimations();
        }
        #endregion

        #region Private methods
        private void CreateBackRingAnimation()
        {
            // Seven values spread evenly over 1500 ms, so a step is 250 ms: the arc grows to -270
            // degrees by 1000 ms, holds until 1250 ms, then shrinks back to 0.
            var sweep = PropertyValuesHolder.OfFloat(
                propertyName: "sweepAngle",
                values: new [] { 0f, -65f, -130f, -195f, -270f, -270f, 0f });

            // Android measures angles clockwise from three o'clock, so 270 is twelve o'clock; two
            // full turns over the cycle, at 630 after 750 ms and 990 at the end.
            var rotate = PropertyValuesHolder.OfFloat(
                propertyName: "rotation",
                values: new [] { 270f, 270f + 360f, 270f + 720f });
            // A repeat count of -1 makes the animator repeat with no end until it is cancelled.
            backgroundAnimator = new ValueAnimator
                {
                    Interpolator = new LinearInterpolator(),
                    RepeatCount = -1
                };
            backgroundAnimator.SetValues(values: new [] { sweep, rotate });
            backgroundAnimator.SetDuration(duration);
            backgroundAnimator.Update += BackgroundAnimatorOnUpdate;
            backgroundAnimator.Start();
        }
        
        private void CreateFrontRingAnimation()
        {
            // Four values spread over thirds of the cycle: -130 degrees at 500 ms, -270 at 1000
            // ms, then back to 0 at 1500 ms, so this ring keeps a different rhythm from the
            // background ring.
            var sweep = PropertyValuesHolder.OfFloat(
                propertyName: "sweepAngle",
                values: new [] { 0f, -130f, -270f, 0f });

            var rotate = PropertyValuesHolder.OfFloat(
                propertyName: "rotation",
                values: new [] { 270f, 270f + 360f, 270f + 720f });
            foregroundAnimator = new ValueAnimator
                {
                    Interpolator = new LinearInterpolator(),
                    RepeatCount = -1
                };
            foregroundAnimator.SetValues(values: new [] { sweep, rotate });
            foregroundAnimator.SetDuration(duration);
            foregroundAnimator.Update += ForegroundAnimatorOnUpdate;
            foregroundAnimator.Start();
        }

        /// <summary>
        /// Only stores the angles and posts no redraw; the redraw posted by the foreground handler
        /// draws them.
        /// </summary>
        private void BackgroundAnimatorOnUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            if (e?.Animation == null)
            {
                return;
            }
            
            backgroundSweepAngle = (float)(e.Animation.GetAnimatedValue("sweepAngle") ?? 0);
            backgroundRotation = (float) (e.Animation.GetAnimatedValue("rotation") ?? 0);
        }

        private void ForegroundAnimatorOnUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            if (e?.Animation == null)
            {
                return;
            }
            
            foregroundSweepAngle = (float)(e.Animation.GetAnimatedValue("sweepAngle") ?? 0);
            foregroundRotation = (float) (e.Animation.GetAnimatedValue("rotation") ?? 0);

            // Asks for a redraw on the next animation frame. Both rings are redrawn from here, so
            // without it neither arc would move on screen.
            PostInvalidateOnAnimation();
        }

        /// <summary>
        /// Detaches the handlers before cancelling so no late update writes angles, then nulls the
        /// fields so Play and Dispose can both call this safely.
        /// </summary>
        private void DisposeAnimations()
        {
            // Stop the background ring animation.
            if (backgroundAnimator != null)
            {
                backgroundAnimator.Update -= BackgroundAnimatorOnUpdate;
                backgroundAnimator.Cancel();
                backgroundAnimator.Dispose();
                backgroundAnimator = null;
            }

            // Stop the foreground ring animation.
            if (foregroundAnimator != null)
            {
                foregroundAnimator.Update -= ForegroundAnimatorOnUpdate;
                foregroundAnimator.Cancel();
                foregroundAnimator.Dispose();
                foregroundAnimator = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Paints and animators are released only on an explicit dispose, after the base view
            // has been disposed.
            base.Dispose(disposing);
            
            if (disposing)
            {
                backgroundPaint?.Dispose();
                backgroundPaint = backgroundPaint?.DisposeSafe();

                foregroundPaint?.Dispose();
                foregroundPaint = foregroundPaint?.DisposeSafe();
                
                DisposeAnimations();
            }
        }
        #endregion
    }
}
