// Stand-in for the small AndroidX libraries 024 calls: Transitions (TransitionManager, AutoTransition, Slide),
// Browser (CustomTabsIntent, CustomTabsActivityManager), Interpolator (FastOutSlowInInterpolator) and
// Work (WorkManager). No screen here, so a transition animates nothing: the views take their new state at
// once. A custom tab is the browser: launching one starts a VIEW intent for the url. No work is scheduled.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Transitions
{
	[Register ("androidx/transition/Transition", DoNotGenerateAcw = true)]
	public abstract partial class Transition : Java.Lang.Object
	{
		protected Transition () { }

		public long Duration { get; private set; } = -1;

		public virtual Transition SetDuration (long duration)
		{
			Duration = duration;
			return this;
		}
	}

	[Register ("androidx/transition/TransitionSet", DoNotGenerateAcw = true)]
	public partial class TransitionSet : Transition
	{
		public TransitionSet () { }
	}

	[Register ("androidx/transition/AutoTransition", DoNotGenerateAcw = true)]
	public partial class AutoTransition : TransitionSet
	{
		public AutoTransition () { }
	}

	[Register ("androidx/transition/Slide", DoNotGenerateAcw = true)]
	public partial class Slide : Transition
	{
		public Slide () : this (GravityFlags.Bottom) { }

		public Slide (GravityFlags slideEdge)
		{
			SlideEdge = slideEdge;
		}

		public GravityFlags SlideEdge { get; set; }
	}

	/// <summary>Runs transitions; with nothing drawn, a scene change is immediate and there is nothing to end.</summary>
	[Register ("androidx/transition/TransitionManager", DoNotGenerateAcw = true)]
	public partial class TransitionManager : Java.Lang.Object
	{
		public TransitionManager () { }

		public static void BeginDelayedTransition (ViewGroup sceneRoot, Transition transition) { }

		public static void EndTransitions (ViewGroup sceneRoot) { }
	}
}

namespace AndroidX.Browser.CustomTabs
{
	[Register ("androidx/browser/customtabs/CustomTabsIntent", DoNotGenerateAcw = true)]
	public sealed partial class CustomTabsIntent : Java.Lang.Object
	{
		CustomTabsIntent (Intent intent)
		{
			Intent = intent;
		}

		public Intent Intent { get; }

		/// <summary>Opens the url: a VIEW intent for it, started from that context.</summary>
		public void LaunchUrl (Context context, Android.Net.Uri url)
		{
			Intent.SetData (url);
			context.StartActivity (Intent);
		}

		[Register ("androidx/browser/customtabs/CustomTabsIntent$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			bool urlBarHiding;

			public Builder () { }

			public Builder EnableUrlBarHiding ()
			{
				urlBarHiding = true;
				return this;
			}

			public CustomTabsIntent Build ()
			{
				var intent = new Intent (Intent.ActionView);
				intent.PutExtra ("android.support.customtabs.extra.ENABLE_URLBAR_HIDING", urlBarHiding);
				return new CustomTabsIntent (intent);
			}
		}
	}

	/// <summary>Xamarin's helper that binds to the custom-tabs service (Xamarin.Essentials resets its
	/// instance through reflection before a sign-in).</summary>
	public partial class CustomTabsActivityManager
	{
		CustomTabsActivityManager () { }
	}
}

namespace AndroidX.Interpolator.View.Animation
{
	/// <summary>Material's standard easing, the cubic Bezier (0.4, 0) (0.2, 1).</summary>
	[Register ("androidx/interpolator/view/animation/FastOutSlowInInterpolator", DoNotGenerateAcw = true)]
	public partial class FastOutSlowInInterpolator : Java.Lang.Object, Android.Views.Animations.IInterpolator
	{
		public FastOutSlowInInterpolator () { }

		public float GetInterpolation (float input)
		{
			if (input <= 0)
				return 0;
			if (input >= 1)
				return 1;
			// solve x(t) = input for t by bisection, then return y(t)
			double lo = 0, hi = 1, t = input;
			for (var i = 0; i < 30; i++) {
				t = (lo + hi) / 2;
				if (Bezier (t, 0.4, 0.2) < input)
					lo = t;
				else
					hi = t;
			}
			return (float) Bezier (t, 0, 1);
		}

		static double Bezier (double t, double p1, double p2) => 3 * (1 - t) * (1 - t) * t * p1 + 3 * (1 - t) * t * t * p2 + t * t * t;
	}
}

namespace AndroidX.Work
{
	[Register ("androidx/work/Configuration", DoNotGenerateAcw = true)]
	public sealed partial class Configuration : Java.Lang.Object
	{
		Configuration () { }

		[Register ("androidx/work/Configuration$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			public Builder () { }

			public Configuration Build () => new Configuration ();
		}
	}

	/// <summary>The work scheduler; no work runs here.</summary>
	[Register ("androidx/work/WorkManager", DoNotGenerateAcw = true)]
	public abstract partial class WorkManager : Java.Lang.Object
	{
		protected WorkManager () { }

		public static void Initialize (Context context, Configuration configuration) { }
	}
}
