/*
 * Row holder for one leaderboard participant: it looks up its child views once in the constructor
 * and binds them to the row's view model. Boolean flags become Visibility through a shared
 * converter. Two bindings target the holder itself, so opacity and progress go through its own
 * properties, which resize and fade a background view behind the row.
 */
using Android.Views;
using Android.Widget;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.InWorkout;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android.Converters;
using Shire.Android.Controls.Charts;

namespace Wolf.Android.Views.InWorkout.Leaderboard
{
    public class LeaderboardParticipantItemView : BaseMvxRecyclerViewHolder<LeaderboardParticipantItemView, LeaderboardParticipantItemViewModel>
    {
        private readonly View itemView;
        private readonly View progressBackground;
        private readonly ImageView firstPlaceMedal;
        private readonly TextView currentRank;
        private readonly AvatarImage avatar;
        private readonly TextView userName;
        private readonly TextView subtitle;
        private readonly ImageView trainerRank;
        private readonly TextView value;
        /// <summary>
        /// Last value given to ProgressPercent, kept only so the getter can return it.
        /// </summary>
        private double progressPercent;

        VisibilityGoneValueConverter visibilityGoneValue = new VisibilityGoneValueConverter(false);

        public LeaderboardParticipantItemView(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            this.itemView = itemView;

            // Lookups are null-conditional, so a null itemView leaves every child null instead of
            // throwing here.
            progressBackground = itemView?.FindViewById<View>(Resource.Id.leaderboardItemProgressBackground);
            firstPlaceMedal = itemView?.FindViewById<ImageView>(Resource.Id.leaderboardItemFirstPlaceMedal);
            currentRank = itemView?.FindViewById<TextView>(Resource.Id.leaderboardItemCurrentRank);
            avatar = itemView?.FindViewById<AvatarImage>(Resource.Id.leaderboardItemAvatar);
            userName = itemView?.FindViewById<TextView>(Resource.Id.leaderboardItemUserName);
            subtitle = itemView?.FindViewById<TextView>(Resource.Id.leaderboardItemSubtitle);
            trainerRank = itemView?.FindViewById<ImageView>(Resource.Id.leaderboardItemTrainerRank);
            value = itemView?.FindViewById<TextView>(Resource.Id.leaderboardItemValue);
        }

        public double ProgressOpacity
        {
            get { return progressBackground.Alpha; }
            // The view model value is a double; it is narrowed to the float that View.Alpha takes.
            set { progressBackground.Alpha = (float)value; }
        }

        public double ProgressPercent
        {
            get { return progressPercent; }
            set
            {
                progressPercent = value;
                // The full width comes from a fixed dimension resource rather than the measured
                // row, and progress is a fraction of it.
                var parentSize = itemView.Context.Resources.GetDimensionPixelSize(Resource.Dimension.leaderboard_participant_item_view_width);
                // Example: a 300-pixel dimension and a value of 0.4 give a width of 120 pixels;
                // the cast truncates toward zero.
                var width = (int)(parentSize * value);
                // New params are created on each set, holding only this width and a match-parent
                // height.
                progressBackground.LayoutParameters =
                    new AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams(width, AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams.MatchParent);
            }
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<LeaderboardParticipantItemView, LeaderboardParticipantItemViewModel> bindingSet)
        {
            bindingSet.Bind(firstPlaceMedal)
                      .For(x => x.Visibility)
                      .To(vm => vm.ShowFirstPlaceIcon)
                      .WithConversion(visibilityGoneValue);

            bindingSet.Bind(currentRank)
                      .For(x => x.Text)
                      .To(vm => vm.Rank);

            bindingSet.Bind(currentRank)
                      .For(x => x.Visibility)
                      .To(vm => vm.ShowRanking)
                      .WithConversion(visibilityGoneValue);

            bindingSet.Bind(trainerRank)
                      .For(x => x.Visibility)
                      .To(vm => vm.ShowTrainerIcon)
                      .WithConversion(visibilityGoneValue);

            bindingSet.Bind(userName)
                      .For(x => x.Text)
                      .To(vm => vm.Name);

            bindingSet.Bind(subtitle)
                      .For(x => x.Text)
                      .To(vm => vm.Subtitle);

            bindingSet.Bind(value)
                      .For(x => x.Text)
                      .To(vm => vm.Value);

            bindingSet.Bind(avatar)
                      .For(x => x.User)
                      .To(vm => vm.User);

            // Binding to the holder itself routes these view model values through the custom
            // setters above.
            bindingSet.Bind(this)
                      .For(x => x.ProgressOpacity)
                      .To(vm => vm.ProgressOpacity);

            bindingSet.Bind(this)
                      .For(x => x.ProgressPercent)
                      .To(vm => vm.ProgressPercent);
        }
    }
}
