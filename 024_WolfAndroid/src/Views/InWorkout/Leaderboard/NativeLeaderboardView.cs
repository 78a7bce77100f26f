/*
 * Fragment for the in-workout leaderboard: once its view exists it looks up the header, ranking,
 * stat-header and map-workout blocks plus the participant list. It then binds their text and
 * visibility to the view model in one binding set. Participant rows come from the view model's
 * Participants collection through a recycler adapter held by the fragment, so the same adapter is
 * reattached when the view is recreated, and CleanUp detaches it again.
 */
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Converters;
using Shire.Android.Converters;
using Wolf.Core.ViewModels.InWorkout;
using AndroidX.RecyclerView.Widget;

namespace Wolf.Android.Views.InWorkout.Leaderboard
{
    public class NativeLeaderboardView : BaseFragment<NativeLeaderboardViewModel>
    {
        private MvxRecyclerView participantList;
        private TextView headerText;
        private TextView rankingTitleText;
        private TextView currentRankText;
        private TextView currentRankOutOfText;
        private TextView inTheLeadText;
        private TextView statRankHeaderText;
        private TextView statTypeHeaderText;
        private TextView mapWorkoutHeaderText;

        /// <summary>
        /// Kept across view recreations; it is created only the first time a view is built.
        /// </summary>
        private LeaderboardParticipantItemAdapter adapter;
        /// <summary>
        /// Constraint-layout groups set the visibility of several views at once, so each block flag
        /// binds to one of these rather than to single views.
        /// </summary>
        private Group headerGroup;
        private Group rankingGroup;
        private Group statHeaderGroup;
        private Group mapWorkoutGroup;

        protected override int LayoutId => Resource.Layout.view_native_leaderboard;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            headerText = view.FindViewById<TextView>(Resource.Id.leaderboardHeaderText);
            rankingTitleText = view.FindViewById<TextView>(Resource.Id.leaderboardRankingTitleText);
            currentRankText = view.FindViewById<TextView>(Resource.Id.leaderboardRankText);
            currentRankOutOfText = view.FindViewById<TextView>(Resource.Id.leaderboardRankOutOfText);
            inTheLeadText = view.FindViewById<TextView>(Resource.Id.leaderboardInTheLeadText);
            statRankHeaderText = view.FindViewById<TextView>(Resource.Id.leaderboardStatRankHeader);
            statTypeHeaderText = view.FindViewById<TextView>(Resource.Id.leaderboardStatTypeHeader);
            participantList = view.FindViewById<MvxRecyclerView>(Resource.Id.leaderboardParticipantList);
            headerGroup = view.FindViewById<Group>(Resource.Id.leaderboardHeaderGroup);
            rankingGroup = view.FindViewById<Group>(Resource.Id.leaderboardRankingGroup);
            statHeaderGroup = view.FindViewById<Group>(Resource.Id.leaderboardStatHeaderGroup);
            mapWorkoutGroup = view.FindViewById<Group>(Resource.Id.leaderboardMapWorkoutGroup);
            mapWorkoutHeaderText = view.FindViewById<TextView>(Resource.Id.leaderboardMapWorkoutHeader);
            // The binding context is passed with an as-cast, so a context of another type reaches
            // the adapter as null.
            if (adapter == null)
                adapter = new LeaderboardParticipantItemAdapter(BindingContext as IMvxAndroidBindingContext);

            // A new vertical LinearLayoutManager is set on every view creation, since the recycler
            // view is new each time.
            participantList.SetLayoutManager(new LinearLayoutManager(Activity));
            participantList.Adapter = adapter;

            // One converter instance is shared by every visibility binding below.
            var converter = new VisibilityGoneValueConverter(false);

            // Bindings are collected in this set and take effect only when Apply is called at the
            // end.
            var bindings = this.CreateBindingSet<NativeLeaderboardView, NativeLeaderboardViewModel>();

            bindings.Bind(headerGroup)
                .For(x => x.Visibility)
                .To(x => x.ShouldShowHeaderBlock)
                .WithConversion(converter);

            bindings.Bind(headerText)
                .For(x => x.Text)
                .To(x => x.HeaderText);

            bindings.Bind(rankingGroup)
                .For(x => x.Visibility)
                .To(x => x.ShouldShowRankingBlock)
                .WithConversion(converter);

            bindings.Bind(rankingTitleText)
                .For(x => x.Text)
                .To(x => x.RankingTitleText);

            bindings.Bind(currentRankText)
                .For(x => x.Text)
                .To(x => x.CurrentRank);

            bindings.Bind(currentRankOutOfText)
                .For(x => x.Text)
                .To(x => x.CurrentRankOutOfText);

            bindings.Bind(inTheLeadText)
                .For(x => x.Text)
                .To(x => x.InTheLeadText);

            // The same text view gets both its text and its visibility bound, so its visibility
            // follows its own flag rather than a group.
            bindings.Bind(inTheLeadText)
                .For(x => x.Visibility)
                .To(x => x.ShouldShowInTheLeadText)
                .WithConversion(converter);

            bindings.Bind(statHeaderGroup)
                .For(x => x.Visibility)
                .To(x => x.ShouldShowStatHeaderBlock)
                .WithConversion(converter);

            bindings.Bind(statRankHeaderText)
                .For(x => x.Text)
                .To(x => x.StatRankHeaderText);

            bindings.Bind(statTypeHeaderText)
                .For(x => x.Text)
                .To(x => x.StatTypeHeaderText);

            // The map-workout block is shown by the IsMapWorkout flag through the same converter.
            bindings.Bind(mapWorkoutGroup)
                .For(x => x.Visibility)
                .To(x => x.IsMapWorkout)
                .WithConversion(converter);

            bindings.Bind(mapWorkoutHeaderText)
                .For(x => x.Text)
                .To(x => x.MapWorkoutText);

            // The list's ItemsSource feeds the adapter attached above, which turns each
            // participant into a row.
            bindings.Bind(participantList)
                .For(x => x.ItemsSource)
                .To(x => x.Participants);

            bindings.Apply();
        }

        /// <summary>
        /// The null check covers a fragment whose view was never created, since participantList is
        /// set only in OnViewCreated.
        /// </summary>
        protected override void CleanUp()
        {
            // Detaching the adapter disposes the row holders it made, for this view and earlier ones.
            if (participantList != null)
                participantList.Adapter = null;
        }
    }
}
