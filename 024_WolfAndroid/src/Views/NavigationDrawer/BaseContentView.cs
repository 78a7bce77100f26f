/*
 * Base for navigation-drawer content fragments that can play an entrance animation on a margin
 * value. When a subclass sets UseBaseAnimator, OnActivityCreated runs an integer ValueAnimator
 * from topMargin down to 0 and sends each frame to the subclass's OnAnimationUpdate. The margin
 * helpers let that handler write the value into a view. CleanUp unhooks and disposes the animator.
 */
using System.Linq.Expressions;
using Android.Animation;
using Android.OS;
using Android.Views;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.NavigationDrawer;

namespace Wolf.Android.Views.NavigationDrawer
{
	public abstract class BaseContentView<T> : BaseFragment<T> where T : BaseContentViewModel
	{
		protected ValueAnimator animator;
		protected int topMargin;

		protected abstract bool UseBaseAnimator { get; }

		protected abstract void OnAnimationUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e);

		protected virtual int AnimationDurationMS => 0;

		protected void UpdateViewTopMargin(View view, int value)
		{
			// The cast requires the view's layout params to be MarginLayoutParams, or it throws
			// InvalidCastException. Assigning them back is what makes the view lay out again with
			// the new margin.
			var param = (ViewGroup.MarginLayoutParams)view.LayoutParameters;
			param.TopMargin = value;
			view.LayoutParameters = param;
		}

		protected void UpdateViewBottomMargin(View view, int value)
		{
			var param = (ViewGroup.MarginLayoutParams)view.LayoutParameters;
			param.BottomMargin = value;
			view.LayoutParameters = param;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			if (UseBaseAnimator)
			{
				// Counts from topMargin to 0. For example, topMargin 120 yields values from 120
				// down to 0 over AnimationDurationMS. With topMargin left at 0, it runs from 0 to
				// 0.
				animator = ValueAnimator.OfInt(topMargin, 0);
				// Removing before adding keeps the handler from being attached twice to this
				// animator.
				animator.Update -= OnAnimationUpdate;
				animator.Update += OnAnimationUpdate;
				animator.SetDuration(AnimationDurationMS);
				animator.Start();
			}
		}

		protected override void CleanUp()
		{
			if(animator != null)
			{
				// The handler is unhooked before Dispose, and the field is cleared so a second
				// CleanUp skips this block.
				animator.Update -= OnAnimationUpdate;
				animator.Dispose();
				animator = null;
			}	
		}
	}
}
