/*
 * Base screen for a three-step join walkthrough. It loads a shared layout, labels the progress
 * header, and styles each step marker by whether that step is done. It records the content
 * container's height after layout, keeps the previous, next and indicator views, and places the
 * subclass's fragment in the container. Subclasses supply the fragment and may override which
 * steps count as done.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Shire.Android.Controls;
using Wolf.Core.ViewModels;
using Android.Views;

namespace Wolf.Android.Views.MembershipPlan
{
    public abstract class BaseJoinWalkthroughActivity<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : BaseViewModel
    {
        protected FenrevioTextView previousButton;
        protected FenrevioTextView nextButton;
        protected View indicator;

        /// <summary>
        /// Stays 0 until the posted callback runs after layout, so reading it during SetupView
        /// gives 0.
        /// </summary>
        protected int containerHeight;

        protected override int LayoutResId => Resource.Layout.activity_join_walkthrough;

        protected override void SetupView()
        {
            base.SetupView();
            FindViewById<FenrevioTextView>(Resource.Id.tv_myinfo).Text = Core.Resources.AppStrings.join_progress_title_my_info;
            FindViewById<FenrevioTextView>(Resource.Id.tv_selectplan).Text = Core.Resources.AppStrings.join_progress_title_select_plan;
            FindViewById<FenrevioTextView>(Resource.Id.tv_checkout).Text = Core.Resources.AppStrings.join_progress_title_check_out;

            SetupStepText(Resource.Id.tv_step1, 1.ToString(), IsStep1Done);
            SetupStepText(Resource.Id.tv_step2, 2.ToString(), IsStep2Done);
            SetupStepText(Resource.Id.tv_step3, 3.ToString(), IsStep3Done);

            var container = FindViewById(Resource.Id.fl_container);
            // Posting defers the read until the container has been measured; reading
            // MeasuredHeight right away would still give 0.
            container.Post(() =>
            {
                containerHeight = container.MeasuredHeight;
            });
            previousButton = FindViewById<FenrevioTextView>(Resource.Id.tv_previous);
            nextButton = FindViewById<FenrevioTextView>(Resource.Id.tv_next);
            indicator = FindViewById(Resource.Id.v_Line);

            var f = CreateFragment();
            // Replace swaps out any fragment already in the container rather than adding another.
            FragmentManager.BeginTransaction()
                .Replace(Resource.Id.fl_container, f)
                .Commit();
        }

        private void SetupStepText(int id, string text, bool isStepDone)
        {
            var cnrl = FindViewById<FenrevioTextView>(id);
            // A finished step gets the green circle background and keeps its layout text; an
            // unfinished step shows its number.
            if (isStepDone)
                cnrl.SetBackgroundResource(Resource.Drawable.btn_circle_green);
            else
                cnrl.Text = text;
        }

        protected abstract Fragment CreateFragment();

        /// <summary>
        /// By default steps 1 and 2 count as done and step 3 does not; subclasses override these to
        /// match their position.
        /// </summary>
        protected virtual bool IsStep1Done => true;

        protected virtual bool IsStep2Done => true;

        protected virtual bool IsStep3Done => false;
    }
}
