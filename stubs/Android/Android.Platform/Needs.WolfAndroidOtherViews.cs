// Stands in for Mono.Android (Android's framework API): the members 024's other views (drawer, video,
// dialogs, demo, services) call that the other files lack. No JVM: drawing does nothing.

namespace Android.Text
{
	/// <summary>The laid-out text of a TextView; drawing it does nothing here.</summary>
	public partial class Layout : Java.Lang.Object
	{
		public virtual void Draw (Android.Graphics.Canvas canvas) { }
	}
}

namespace Android.Widget
{
	using Android.Content;
	using Android.Util;

	public partial class TextView
	{
		readonly Android.Text.Layout layout = new Android.Text.Layout ();

		/// <summary>The text's layout (TextView.getLayout).</summary>
		public new Android.Text.Layout Layout => layout;

		/// <summary>The pre-draw check of the view tree observer: the frame is drawn.</summary>
		public virtual bool OnPreDraw () => true;
	}

	public partial class CheckedTextView : TextView
	{
		public CheckedTextView (Context context) : base (context) { }
		public CheckedTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public virtual bool Checked { get; set; }
	}
}

namespace Android.Animation
{
	/// <summary>
	/// Makes animators from animator resources; the resource's XML is not read here, so the animator
	/// is an empty set (it starts and ends at once, telling its listeners).
	/// </summary>
	public partial class AnimatorInflater : Java.Lang.Object
	{
		public static Animator LoadAnimator (Android.Content.Context context, int id) => new AnimatorSet ();
	}
}
