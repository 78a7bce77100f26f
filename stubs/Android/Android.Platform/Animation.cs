// Stand-in for Android.Animation and Android.Views.Animations (Mono.Android). Nothing is drawn, so an
// animation takes no time: started, it is done on the next turn of the main loop - the updates see the end
// value, the property animated (by name: alpha, translationX/Y, scaleX/Y, rotation, x, y) takes it, and
// the start and end listeners run, so code waiting for the end goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Animation
{
	[Register ("android/animation/TimeInterpolator", "", "Android.Animation.ITimeInterpolatorInvoker")]
	public partial interface ITimeInterpolator : IJavaObject
	{
		float GetInterpolation (float input);
	}

	[Register ("android/animation/TypeEvaluator", "", "Android.Animation.ITypeEvaluatorInvoker")]
	public partial interface ITypeEvaluator : IJavaObject
	{
		Java.Lang.Object Evaluate (float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue);
	}

	[Register ("android/animation/Animator", DoNotGenerateAcw = true)]
	public abstract partial class Animator : Java.Lang.Object
	{
		readonly List<IAnimatorListener> listeners = new List<IAnimatorListener> ();
		bool running;

		protected Animator () { }
		protected Animator (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual long Duration { get; set; } = 300;
		public virtual long StartDelay { get; set; }
		public virtual ITimeInterpolator Interpolator { get; set; }
		public virtual bool IsRunning => running;
		public virtual bool IsStarted => running;
		public virtual Animator SetDuration (long duration) { Duration = duration; return this; }
		public virtual void SetInterpolator (ITimeInterpolator value) => Interpolator = value;
		public virtual void SetTarget (Java.Lang.Object target) { }
		public virtual void AddListener (IAnimatorListener listener) => listeners.Add (listener);
		public virtual void RemoveListener (IAnimatorListener listener) => listeners.Remove (listener);
		public virtual void RemoveAllListeners () => listeners.Clear ();
		public virtual Animator Clone () => (Animator) MemberwiseClone ();

		/// <summary>Starts: the start listeners run now, the end comes on the main loop.</summary>
		public virtual void Start ()
		{
			running = true;
			foreach (var l in listeners.ToArray ())
				l.OnAnimationStart (this);
			new Handler (Looper.MainLooper).Post (() => {
				if (running)
					End ();
			});
		}

		public virtual void End ()
		{
			if (!running)
				return;
			OnEnd ();
			running = false;
			foreach (var l in listeners.ToArray ())
				l.OnAnimationEnd (this);
		}

		public virtual void Cancel ()
		{
			if (!running)
				return;
			foreach (var l in listeners.ToArray ())
				l.OnAnimationCancel (this);
			End ();
		}

		internal virtual void OnEnd () { }

		[Register ("android/animation/Animator$AnimatorListener", "", "Android.Animation.Animator/IAnimatorListenerInvoker")]
		public partial interface IAnimatorListener : IJavaObject
		{
			void OnAnimationCancel (Animator animation);
			void OnAnimationEnd (Animator animation);
			void OnAnimationRepeat (Animator animation);
			void OnAnimationStart (Animator animation);
		}

		sealed class Events : Java.Lang.Object, IAnimatorListener
		{
			public EventHandler Start, End, Cancel, Repeat;
			public void OnAnimationCancel (Animator animation) => Cancel?.Invoke (animation, EventArgs.Empty);
			public void OnAnimationEnd (Animator animation) => End?.Invoke (animation, EventArgs.Empty);
			public void OnAnimationRepeat (Animator animation) => Repeat?.Invoke (animation, EventArgs.Empty);
			public void OnAnimationStart (Animator animation) => Start?.Invoke (animation, EventArgs.Empty);
		}

		Events events;

		Events EventListeners ()
		{
			if (events == null)
				AddListener (events = new Events ());
			return events;
		}

		public event EventHandler AnimationStart { add => EventListeners ().Start += value; remove => EventListeners ().Start -= value; }
		public event EventHandler AnimationEnd { add => EventListeners ().End += value; remove => EventListeners ().End -= value; }
		public event EventHandler AnimationCancel { add => EventListeners ().Cancel += value; remove => EventListeners ().Cancel -= value; }
		public event EventHandler AnimationRepeat { add => EventListeners ().Repeat += value; remove => EventListeners ().Repeat -= value; }
	}

	[Register ("android/animation/AnimatorListenerAdapter", DoNotGenerateAcw = true)]
	public abstract partial class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
	{
		protected AnimatorListenerAdapter () { }
		public virtual void OnAnimationCancel (Animator animation) { }
		public virtual void OnAnimationEnd (Animator animation) { }
		public virtual void OnAnimationRepeat (Animator animation) { }
		public virtual void OnAnimationStart (Animator animation) { }
	}

	public enum ValueAnimatorRepeatMode
	{
		Restart = 1,
		Reverse = 2,
	}

	[Register ("android/animation/PropertyValuesHolder", DoNotGenerateAcw = true)]
	public partial class PropertyValuesHolder : Java.Lang.Object
	{
		internal PropertyValuesHolder (string propertyName, object [] values) { PropertyName = propertyName; Values = values; }

		public string PropertyName { get; set; }
		internal object [] Values { get; }
		internal object EndValue => Values.Length == 0 ? null : Values [Values.Length - 1];

		public static PropertyValuesHolder OfFloat (string propertyName, params float [] values) => new PropertyValuesHolder (propertyName, values.Cast<object> ().ToArray ());
		public static PropertyValuesHolder OfInt (string propertyName, params int [] values) => new PropertyValuesHolder (propertyName, values.Cast<object> ().ToArray ());
	}

	[Register ("android/animation/ValueAnimator", DoNotGenerateAcw = true)]
	public partial class ValueAnimator : Animator
	{
		public const int Infinite = -1;
		public const int INFINITE = -1;

		readonly List<IAnimatorUpdateListener> updateListeners = new List<IAnimatorUpdateListener> ();
		internal PropertyValuesHolder [] values = new PropertyValuesHolder [0];
		object animatedValue;

		public ValueAnimator () { }
		protected ValueAnimator (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual int RepeatCount { get; set; }
		public virtual ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;
		public virtual float AnimatedFraction => IsRunning ? 0 : 1;
		public virtual long CurrentPlayTime { get; set; }
		public virtual void SetEvaluator (ITypeEvaluator value) { }

		public virtual Java.Lang.Object AnimatedValue => Box (animatedValue);

		public virtual Java.Lang.Object GetAnimatedValue (string propertyName) => Box (values.FirstOrDefault (v => v.PropertyName == propertyName)?.EndValue);

		static Java.Lang.Object Box (object value)
		{
			switch (value) {
			case float f: return new Java.Lang.Float (f);
			case int i: return new Java.Lang.Integer (i);
			default: return value as Java.Lang.Object;
			}
		}

		public new virtual ValueAnimator SetDuration (long duration) { Duration = duration; return this; }
		public virtual void SetFloatValues (params float [] values) => SetValues (PropertyValuesHolder.OfFloat ("", values));
		public virtual void SetIntValues (params int [] values) => SetValues (PropertyValuesHolder.OfInt ("", values));
		public virtual void SetObjectValues (params Java.Lang.Object [] values) => SetValues (new PropertyValuesHolder ("", values));
		public virtual void SetValues (params PropertyValuesHolder [] values) => this.values = values;

		public static ValueAnimator OfFloat (params float [] values) { var a = new ValueAnimator (); a.SetFloatValues (values); return a; }
		public static ValueAnimator OfInt (params int [] values) { var a = new ValueAnimator (); a.SetIntValues (values); return a; }
		public static ValueAnimator OfObject (ITypeEvaluator evaluator, params Java.Lang.Object [] values) { var a = new ValueAnimator (); a.SetObjectValues (values); return a; }
		public static ValueAnimator OfPropertyValuesHolder (params PropertyValuesHolder [] values) { var a = new ValueAnimator (); a.SetValues (values); return a; }

		public virtual void AddUpdateListener (IAnimatorUpdateListener listener) => updateListeners.Add (listener);
		public virtual void RemoveUpdateListener (IAnimatorUpdateListener listener) => updateListeners.Remove (listener);
		public virtual void RemoveAllUpdateListeners () => updateListeners.Clear ();

		internal override void OnEnd ()
		{
			animatedValue = values.FirstOrDefault ()?.EndValue;
			ApplyEnd ();
			foreach (var l in updateListeners.ToArray ())
				l.OnAnimationUpdate (this);
		}

		internal virtual void ApplyEnd () { }

		[Register ("android/animation/ValueAnimator$AnimatorUpdateListener", "", "Android.Animation.ValueAnimator/IAnimatorUpdateListenerInvoker")]
		public partial interface IAnimatorUpdateListener : IJavaObject
		{
			void OnAnimationUpdate (ValueAnimator animation);
		}

		public partial class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs (ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; }
		}

		sealed class UpdateEvents : Java.Lang.Object, IAnimatorUpdateListener
		{
			public EventHandler<AnimatorUpdateEventArgs> Handler;
			public void OnAnimationUpdate (ValueAnimator animation) => Handler?.Invoke (animation, new AnimatorUpdateEventArgs (animation));
		}

		UpdateEvents updateEvents;

		public event EventHandler<AnimatorUpdateEventArgs> Update {
			add {
				if (updateEvents == null)
					AddUpdateListener (updateEvents = new UpdateEvents ());
				updateEvents.Handler += value;
			}
			remove {
				if (updateEvents != null)
					updateEvents.Handler -= value;
			}
		}
	}

	[Register ("android/animation/ObjectAnimator", DoNotGenerateAcw = true)]
	public sealed partial class ObjectAnimator : ValueAnimator
	{
		Java.Lang.Object target;

		public ObjectAnimator () { }

		public string PropertyName { get; set; }
		public Java.Lang.Object Target { get => target; set => target = value; }
		public override void SetTarget (Java.Lang.Object target) => this.target = target;
		public new ObjectAnimator SetDuration (long duration) { Duration = duration; return this; }

		public static ObjectAnimator OfFloat (Java.Lang.Object target, string propertyName, params float [] values)
			=> new ObjectAnimator { target = target, PropertyName = propertyName, values = new [] { PropertyValuesHolder.OfFloat (propertyName, values) } };

		public static ObjectAnimator OfInt (Java.Lang.Object target, string propertyName, params int [] values)
			=> new ObjectAnimator { target = target, PropertyName = propertyName, values = new [] { PropertyValuesHolder.OfInt (propertyName, values) } };

		public static ObjectAnimator OfObject (Java.Lang.Object target, string propertyName, ITypeEvaluator evaluator, params Java.Lang.Object [] values)
			=> new ObjectAnimator { target = target, PropertyName = propertyName, values = new [] { new PropertyValuesHolder (propertyName, values) } };

		public static ObjectAnimator OfPropertyValuesHolder (Java.Lang.Object target, params PropertyValuesHolder [] values)
			=> new ObjectAnimator { target = target, values = values };

		internal override void ApplyEnd ()
		{
			if (!(target is View view))
				return;
			foreach (var holder in values)
				if (holder.EndValue is float f)
					ViewProperty.Set (view, holder.PropertyName, f);
		}
	}

	static class ViewProperty
	{
		internal static void Set (View view, string name, float value)
		{
			switch (name) {
			case "alpha": view.Alpha = value; break;
			case "translationX": view.TranslationX = value; break;
			case "translationY": view.TranslationY = value; break;
			case "translationZ": view.TranslationZ = value; break;
			case "scaleX": view.ScaleX = value; break;
			case "scaleY": view.ScaleY = value; break;
			case "rotation": view.Rotation = value; break;
			case "rotationX": view.RotationX = value; break;
			case "rotationY": view.RotationY = value; break;
			case "x": view.SetX (value); break;
			case "y": view.SetY (value); break;
			}
		}
	}

	[Register ("android/animation/AnimatorSet", DoNotGenerateAcw = true)]
	public sealed partial class AnimatorSet : Animator
	{
		readonly List<Animator> children = new List<Animator> ();

		public AnimatorSet () { }

		public IList<Animator> ChildAnimations => children.ToList ();
		public new AnimatorSet SetDuration (long duration) { Duration = duration; return this; }
		public void PlayTogether (params Animator [] items) => children.AddRange (items);
		public void PlayTogether (ICollection<Animator> items) => children.AddRange (items);
		public void PlaySequentially (params Animator [] items) => children.AddRange (items);
		public void PlaySequentially (IList<Animator> items) => children.AddRange (items);

		public Builder Play (Animator anim)
		{
			children.Add (anim);
			return new Builder (this);
		}

		internal override void OnEnd ()
		{
			foreach (var child in children) {
				if (!child.IsRunning)
					child.Start ();
				child.End ();
			}
		}

		[Register ("android/animation/AnimatorSet$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			readonly AnimatorSet set;
			internal Builder (AnimatorSet set) { this.set = set; }
			public Builder With (Animator anim) { set.children.Add (anim); return this; }
			public Builder Before (Animator anim) { set.children.Add (anim); return this; }
			public Builder After (Animator anim) { set.children.Add (anim); return this; }
			public Builder After (long delay) => this;
		}
	}

	[Register ("android/animation/ArgbEvaluator", DoNotGenerateAcw = true)]
	public partial class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
	{
		public ArgbEvaluator () { }
		public Java.Lang.Object Evaluate (float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue) => fraction >= 1 ? endValue : startValue;
	}

	[Register ("android/animation/LayoutTransition", DoNotGenerateAcw = true)]
	public partial class LayoutTransition : Java.Lang.Object
	{
		public LayoutTransition () { }
		public virtual void EnableTransitionType (LayoutTransitionType transitionType) { }
		public virtual void SetDuration (long duration) { }
	}

	public enum LayoutTransitionType
	{
		ChangeAppearing = 0,
	}
}

namespace Android.Views.Animations
{
	[Register ("android/view/animation/Interpolator", "", "Android.Views.Animations.IInterpolatorInvoker")]
	public partial interface IInterpolator : Android.Animation.ITimeInterpolator
	{
	}

	public abstract partial class BaseInterpolator : Java.Lang.Object, IInterpolator
	{
		public virtual float GetInterpolation (float input) => input;
	}

	[Register ("android/view/animation/LinearInterpolator", DoNotGenerateAcw = true)]
	public partial class LinearInterpolator : BaseInterpolator { public LinearInterpolator () { } }

	[Register ("android/view/animation/AccelerateDecelerateInterpolator", DoNotGenerateAcw = true)]
	public partial class AccelerateDecelerateInterpolator : BaseInterpolator { public AccelerateDecelerateInterpolator () { } }

	[Register ("android/view/animation/AccelerateInterpolator", DoNotGenerateAcw = true)]
	public partial class AccelerateInterpolator : BaseInterpolator { public AccelerateInterpolator () { } public AccelerateInterpolator (float factor) { } }

	[Register ("android/view/animation/DecelerateInterpolator", DoNotGenerateAcw = true)]
	public partial class DecelerateInterpolator : BaseInterpolator { public DecelerateInterpolator () { } public DecelerateInterpolator (float factor) { } }

	[Register ("android/view/animation/OvershootInterpolator", DoNotGenerateAcw = true)]
	public partial class OvershootInterpolator : BaseInterpolator { public OvershootInterpolator () { } public OvershootInterpolator (float tension) { } }

	[Register ("android/view/animation/BounceInterpolator", DoNotGenerateAcw = true)]
	public partial class BounceInterpolator : BaseInterpolator { public BounceInterpolator () { } }

	[Register ("android/view/animation/Animation", DoNotGenerateAcw = true)]
	public abstract partial class Animation : Java.Lang.Object
	{
		IAnimationListener listener;

		protected Animation () { }
		protected Animation (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual long Duration { get; set; }
		public virtual long StartOffset { get; set; }
		public virtual bool FillAfter { get; set; }
		public virtual bool FillBefore { get; set; } = true;
		public virtual bool FillEnabled { get; set; }
		public virtual int RepeatCount { get; set; }
		public virtual RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
		public virtual IInterpolator Interpolator { get; set; }
		public virtual bool HasStarted { get; private set; }
		public virtual bool HasEnded { get; private set; }
		public virtual void SetInterpolator (Context context, int resID) { }
		public virtual void SetAnimationListener (IAnimationListener listener) => this.listener = listener;
		public virtual void Cancel () => Finish ();
		public virtual void Reset () { HasStarted = false; HasEnded = false; }
		public virtual void Start () { }

		/// <summary>Runs on a view: it starts now and ends on the next turn of the main loop.</summary>
		internal void RunOn (View view)
		{
			HasStarted = true;
			HasEnded = false;
			listener?.OnAnimationStart (this);
			new Handler (Looper.MainLooper).Post (Finish);
		}

		void Finish ()
		{
			if (!HasStarted || HasEnded)
				return;
			HasEnded = true;
			listener?.OnAnimationEnd (this);
		}

		[Register ("android/view/animation/Animation$AnimationListener", "", "Android.Views.Animations.Animation/IAnimationListenerInvoker")]
		public partial interface IAnimationListener : IJavaObject
		{
			void OnAnimationEnd (Animation animation);
			void OnAnimationRepeat (Animation animation);
			void OnAnimationStart (Animation animation);
		}

		public partial class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs (Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public partial class AnimationStartEventArgs : EventArgs
		{
			public AnimationStartEventArgs (Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public partial class AnimationRepeatEventArgs : EventArgs
		{
			public AnimationRepeatEventArgs (Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		sealed class Events : Java.Lang.Object, IAnimationListener
		{
			public EventHandler<AnimationEndEventArgs> End;
			public EventHandler<AnimationStartEventArgs> Start;
			public EventHandler<AnimationRepeatEventArgs> Repeat;
			public void OnAnimationEnd (Animation animation) => End?.Invoke (animation, new AnimationEndEventArgs (animation));
			public void OnAnimationRepeat (Animation animation) => Repeat?.Invoke (animation, new AnimationRepeatEventArgs (animation));
			public void OnAnimationStart (Animation animation) => Start?.Invoke (animation, new AnimationStartEventArgs (animation));
		}

		Events For ()
		{
			if (!(listener is Events events))
				listener = events = new Events ();
			return events;
		}

		public event EventHandler<AnimationEndEventArgs> AnimationEnd { add => For ().End += value; remove => For ().End -= value; }
		public event EventHandler<AnimationStartEventArgs> AnimationStart { add => For ().Start += value; remove => For ().Start -= value; }
		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat { add => For ().Repeat += value; remove => For ().Repeat -= value; }
	}

	public enum RepeatMode
	{
		Restart = 1,
	}

	public enum Dimension
	{
		Absolute = 0,
	}

	[Register ("android/view/animation/AlphaAnimation", DoNotGenerateAcw = true)]
	public partial class AlphaAnimation : Animation { public AlphaAnimation (float fromAlpha, float toAlpha) { } }

	[Register ("android/view/animation/ScaleAnimation", DoNotGenerateAcw = true)]
	public partial class ScaleAnimation : Animation
	{
		public ScaleAnimation (float fromX, float toX, float fromY, float toY) { }
		public ScaleAnimation (float fromX, float toX, float fromY, float toY, float pivotX, float pivotY) { }
		public ScaleAnimation (float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
	}

	[Register ("android/view/animation/TranslateAnimation", DoNotGenerateAcw = true)]
	public partial class TranslateAnimation : Animation
	{
		public TranslateAnimation (float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
		public TranslateAnimation (Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue) { }
	}

	[Register ("android/view/animation/RotateAnimation", DoNotGenerateAcw = true)]
	public partial class RotateAnimation : Animation
	{
		public RotateAnimation (float fromDegrees, float toDegrees) { }
		public RotateAnimation (float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
	}

	[Register ("android/view/animation/AnimationSet", DoNotGenerateAcw = true)]
	public partial class AnimationSet : Animation
	{
		public AnimationSet (bool shareInterpolator) { }
		public virtual IList<Animation> Animations { get; } = new List<Animation> ();
		public virtual void AddAnimation (Animation a) => Animations.Add (a);
	}

	/// <summary>An animation resource: its XML is not interpreted (nothing is drawn); it runs as an animation that takes no time.</summary>
	sealed class ResourceAnimation : Animation { }

	[Register ("android/view/animation/AnimationUtils", DoNotGenerateAcw = true)]
	public partial class AnimationUtils : Java.Lang.Object
	{
		AnimationUtils () { }
		public static Animation LoadAnimation (Context context, int id) => new ResourceAnimation ();
		public static IInterpolator LoadInterpolator (Context context, int id) => new LinearInterpolator ();
		public static long CurrentAnimationTimeMillis () => SystemClock.UptimeMillis ();
	}
}

namespace Android.Views
{
	/// <summary>Animates view properties: they take their end values on the next turn of the main loop.</summary>
	[Register ("android/view/ViewPropertyAnimator", DoNotGenerateAcw = true)]
	public partial class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		readonly Dictionary<string, float> targets = new Dictionary<string, float> ();
		Action endAction;
		Action startAction;
		Android.Animation.Animator.IAnimatorListener listener;
		bool scheduled;

		internal ViewPropertyAnimator (View view) { this.view = view; }

		ViewPropertyAnimator To (string property, float value)
		{
			targets [property] = value;
			Schedule ();
			return this;
		}

		void Schedule ()
		{
			if (scheduled)
				return;
			scheduled = true;
			new Android.OS.Handler (Android.OS.Looper.MainLooper).Post (Run);
		}

		void Run ()
		{
			if (!scheduled)
				return;
			scheduled = false;
			startAction?.Invoke ();
			foreach (var target in targets)
				Android.Animation.ViewProperty.Set (view, target.Key, target.Value);
			targets.Clear ();
			var end = endAction;
			endAction = null;
			startAction = null;
			listener?.OnAnimationEnd (null);
			end?.Invoke ();
		}

		public ViewPropertyAnimator Alpha (float value) => To ("alpha", value);
		public ViewPropertyAnimator AlphaBy (float value) => To ("alpha", view.Alpha + value);
		public ViewPropertyAnimator TranslationX (float value) => To ("translationX", value);
		public ViewPropertyAnimator TranslationY (float value) => To ("translationY", value);
		public ViewPropertyAnimator TranslationXBy (float value) => To ("translationX", view.TranslationX + value);
		public ViewPropertyAnimator TranslationYBy (float value) => To ("translationY", view.TranslationY + value);
		public ViewPropertyAnimator ScaleX (float value) => To ("scaleX", value);
		public ViewPropertyAnimator ScaleY (float value) => To ("scaleY", value);
		public ViewPropertyAnimator Rotation (float value) => To ("rotation", value);
		public ViewPropertyAnimator RotationBy (float value) => To ("rotation", view.Rotation + value);
		public ViewPropertyAnimator X (float value) => To ("x", value);
		public ViewPropertyAnimator Y (float value) => To ("y", value);
		public ViewPropertyAnimator SetDuration (long duration) => this;
		public ViewPropertyAnimator SetStartDelay (long startDelay) => this;
		public ViewPropertyAnimator SetInterpolator (Android.Animation.ITimeInterpolator interpolator) => this;
		public ViewPropertyAnimator SetListener (Android.Animation.Animator.IAnimatorListener listener) { this.listener = listener; return this; }
		public ViewPropertyAnimator WithEndAction (Action runnable) { endAction = runnable; Schedule (); return this; }
		public ViewPropertyAnimator WithEndAction (Java.Lang.IRunnable runnable) => WithEndAction (runnable.Run);
		public ViewPropertyAnimator WithStartAction (Action runnable) { startAction = runnable; Schedule (); return this; }
		public ViewPropertyAnimator WithStartAction (Java.Lang.IRunnable runnable) => WithStartAction (runnable.Run);
		public ViewPropertyAnimator WithLayer () => this;
		public void Start () => Schedule ();
		public void Cancel () { scheduled = false; targets.Clear (); }
	}

	public partial class View
	{
		ViewPropertyAnimator animator;

		public ViewPropertyAnimator Animate () => animator ?? (animator = new ViewPropertyAnimator (this));

		public virtual Android.Views.Animations.Animation Animation { get; set; }

		public virtual void StartAnimation (Android.Views.Animations.Animation animation)
		{
			Animation = animation;
			animation.RunOn (this);
		}

		public virtual void ClearAnimation ()
		{
			Animation?.Cancel ();
			Animation = null;
		}
	}
}
