/*
 * Supplies leaderboard participant rows to a RecyclerView through MvvmCross, inflating one bound
 * layout per holder and wiring each holder's click and long click to the adapter's item commands.
 * Every holder it creates is kept in a list, so that detaching the adapter from its recycler view,
 * or disposing the adapter, can dispose all the holders in one pass.
 */
using System.Collections.Generic;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Core;

namespace Wolf.Android.Views.InWorkout.Leaderboard
{
    public class LeaderboardParticipantItemAdapter : MvxRecyclerAdapter
    {
        List<LeaderboardParticipantItemView> participants = new List<LeaderboardParticipantItemView>();
        public LeaderboardParticipantItemAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        /// <summary>
        /// Constructor the Xamarin runtime uses when it wraps an existing Java adapter instance.
        /// </summary>
        public LeaderboardParticipantItemAdapter(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built on the parent's context and the
            // adapter's shared inflater, so one row's bindings stay apart from another's.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemBindingContext = InflateViewForHolder(parent, viewType, bindingContext);
            var vh = new LeaderboardParticipantItemView(itemBindingContext, bindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
            // The list only grows, since holders are never removed when they are recycled. It is
            // cleared when the adapter is detached from its recycler view or disposed.
            participants.Add(vh);
            return vh;
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // Every view type inflates the same layout. attachToRoot is false because RecyclerView
            // attaches holder views itself, and inflating through the binding context attaches the
            // layout's XML bindings to that context.
            return bindingContext.BindingInflate(Resource.Layout.view_inworkout_leaderboard_participant_item, parent, attachToRoot: false);
        }

        public override void OnDetachedFromRecyclerView(AndroidX.RecyclerView.Widget.RecyclerView recyclerView)
        {
            base.OnDetachedFromRecyclerView(recyclerView);
            // Detaching disposes each tracked holder and then empties the list, so a later dispose
            // pass does not see them again.
            foreach (var vh in participants)
            {
                vh.DisposeIfDisposable();
            }
            participants.Clear();
        }

        protected override void Dispose(bool disposing){
            if(disposing){
                foreach(var vh in participants){
                    vh.DisposeIfDisposable();
                }
            }
            base.Dispose(disposing);
        }

    }
}
