/*
 * Shows the user's favorite workouts as a grid of cards in a fullscreen activity, with loading,
 * empty and error states driven by view-model bindings. SetupView finds the views, attaches a
 * reusable FavoritesAdapter and applies the bindings. Grid scrolling then fades the title and
 * description and controls whether pull-to-refresh is enabled; a refresh runs the view model's
 * refresh command. While the activity is resumed, cards entering or leaving the grid are told to
 * prepare for onscreen or offscreen display, and CleanUp detaches and disposes the views and the
 * adapter it created.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.Favorites;
using System;
using Wolf.Core.Models;
using Java.Lang;
using System.Collections.Generic;

using Wolf.Core.Converters.Favorites;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Resources;
using Shire.Android.Controls;
using Android.Views.InputMethods;
using Android.Content;
using fenreVio.Mathematics;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Wolf.Android.Views.Favorites
{
    [Activity(Theme = "@style/FavoritesTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class FavoritesView : BaseActivity<FavoritesViewModel>
    {
        /// <summary>
        /// Distance, measured on the first scroll event, from the top of the first visible grid
        /// child to the top of the description text; zero means it has not been measured yet.
        /// </summary>
        int startDelta;
        int descTextViewTop;
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefresh;
        #region Views
        private MvvmCross.Binding.Droid.Views.MvxGridView gridView;
        private FenrevioTextView titleTextView, descTextView;
        private LinearLayout noWorkouts;
        private ImageButton close;
        private View progress;
        #endregion

        private FavoritesAdapter adapter;

        protected override int LayoutResId => Resource.Layout.FavoritesView;

        protected override void SetupView()
		{
            base.SetupView();

            Window.AddFlags(WindowManagerFlags.Fullscreen);

            titleTextView = FindViewById<FenrevioTextView>(Resource.Id.our_favorites_textview);
            titleTextView.Text = AppStrings.my_favorites;

            descTextView = FindViewById<FenrevioTextView>(Resource.Id.favorites_description);
            descTextView.Text = AppStrings.my_favorites_desc;

            gridView = FindViewById<MvvmCross.Binding.Droid.Views.MvxGridView>(Resource.Id.FavoritesGridView);
            // The adapter is created only once and reused if SetupView runs again for this
            // activity.
            if (adapter == null)
            {
                adapter = new FavoritesAdapter(this, BindingContext as MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext);
            }
            gridView.Adapter = adapter;
            gridView.Scroll += Grid_Scroll;

            progress = FindViewById<View>(Resource.Id.progressBar);

            close = FindViewById<ImageButton>(Resource.Id.FavoritesView_Close);

            // Converter, built with the view model's workout estimator, turns FavoritesList into
            // the items the grid binds to.
            var _converter = new FavoriteWorkoutListValueConverter(ViewModel.WorkoutEstimator);

            noWorkouts = FindViewById<LinearLayout>(Resource.Id.NoWorkouts);

            swipeRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.RefreshLayout);
            swipeRefresh.SetColorSchemeResources(new int[] { Resource.Color.spork_accent, Resource.Color.main_green_color, Resource.Color.main_orange_color, Resource.Color.spork_accent });
            swipeRefresh.Refresh += Swipe_Refresh;
            // Grid visibility is bound to both LoadingFavorites and NoFavorites, so whichever
            // property last reports a change sets it; the progress view and the empty panel follow
            // those same flags directly.
            this.CreateBindingSet<FavoritesView, FavoritesViewModel>()
                .Bind(close).For(MvxBindingHelpers.ClickEvent(close)).To(vm => vm.CloseViewModel)
                .Bind(gridView).For(v => v.ItemsSource).To(vm => vm.FavoritesList).OneWay().WithConversion(_converter)
                .Bind(gridView).For(MvxBindingHelpers.ItemClickEvent(gridView)).To(vm => vm.StartWorkoutCommand)
                .Bind(gridView).For(v => v.Visibility).To(vm => vm.LoadingFavorites).OneWay().WithConversion("MvxInvertedVisibility")
                .Bind(gridView).For(v => v.Visibility).To(vm => vm.NoFavorites).OneWay().WithConversion("MvxInvertedVisibility")
                .Bind(noWorkouts).For(v => v.Visibility).To(vm => vm.NoFavorites).OneWay().WithConversion("Visibility")
                .Bind(progress).For(v => v.Visibility).To(vm => vm.LoadingFavorites).OneWay().WithConversion("Visibility")
                .Bind(this).For(nameof(Message)).To(vm => vm.ErrorMessage).OneWay()
                .Apply();
        }

        /// <summary>
        /// Each child seen at index 0 during scrolling is recorded here so CleanUp can dispose it.
        /// </summary>
        List<View> viewsScrolled = new List<View>();
        /// <summary>
        /// Fades the header text as the grid content moves up, and allows refresh only when the
        /// list is back at its starting offset. For example, if startDelta is 300 and the first
        /// child now sits 150 pixels below the description's top, alpha is 0.5 and refresh is
        /// disabled; at 300 or more, alpha is 1 and refresh is enabled.
        /// </summary>
        private void Grid_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            var firstChild = gridView.GetChildAt(0);
            if (firstChild == null)
            {
                return;
            }
            viewsScrolled.Add(firstChild);
            var top = firstChild.Top;
            // If the first measurement gives a difference of zero, this block runs again on later
            // scrolls and the text stays fully opaque until a non-zero difference is measured.
            if (startDelta == 0)
            {
                descTextViewTop = descTextView.Top;
                startDelta = top - descTextViewTop;
            }

            // Once the first child passes above the description's top, the negative offset is
            // clamped to zero, giving an alpha of zero.
            var amountMoved = MathUtils.Clamp(top - descTextViewTop, 0, float.MaxValue);
            var alpha = startDelta == 0 ? 1f : MathUtils.Clamp(amountMoved / startDelta, 0, 1);
            descTextView.Alpha = alpha;
            titleTextView.Alpha = alpha;
            swipeRefresh.Enabled = amountMoved >= startDelta;
        }

        private void Swipe_Refresh(object sender, System.EventArgs e)
        {
            // Refreshing is cleared right after Execute returns, so the pull spinner does not wait
            // for the reload; loading feedback comes from the progress view bound to
            // LoadingFavorites.
            ViewModel.SwipeRefresh.Execute();
            swipeRefresh.Refreshing = false;
        }

        /// <summary>
        /// Children that are not FavoritesCard instances are ignored.
        /// </summary>
        void ItemRemoved(object sender, ViewGroup.ChildViewRemovedEventArgs e)
        {
            var card = e.Child as FavoritesCard;
            card?.PrepareForOffsreen();
        }

        void ItemAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            var card = e.Child as FavoritesCard;
            card?.PrepareForOnscreen();
        }

        /// <summary>
        /// Runs only while gridView is still set, so a second call does nothing beyond the base
        /// cleanup. The adapter is detached from the grid before it is disposed, and fields are
        /// nulled so later calls skip these views.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            if (gridView != null)
            {
                gridView.Scroll -= Grid_Scroll;
                gridView.Adapter = null;
                adapter.Dispose();
                adapter = null;
                gridView.Dispose();
                gridView = null;

                titleTextView?.Dispose();
                titleTextView = null;

                descTextView?.Dispose();
                descTextView = null;

                noWorkouts?.Dispose();
                noWorkouts = null;

                close?.Dispose();
                close = null;

                progress?.Dispose();
                progress = null;

                swipeRefresh?.Dispose();
                swipeRefresh = null;

                if (viewsScrolled != null)
                {
                    viewsScrolled.ForEach(v => v?.Dispose());
                    viewsScrolled.Clear();
                    viewsScrolled = null;
                }
            }
        }

        /// <summary>
        /// Removing each handler before adding it keeps a single subscription even if OnResume runs
        /// twice without an OnPause in between; OnPause removes the handlers, so card callbacks
        /// fire only while the activity is resumed.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            gridView.ChildViewRemoved -= ItemRemoved;
            gridView.ChildViewRemoved += ItemRemoved;

            gridView.ChildViewAdded -= ItemAdded;
            gridView.ChildViewAdded += ItemAdded;
        }

        protected override void OnPause()
        {
            base.OnPause();

            gridView.ChildViewRemoved -= ItemRemoved;
            gridView.ChildViewAdded -= ItemAdded;
        }

        /// <summary>
        /// Grid adapter that creates one FavoritesCard per requested view, binds it to its cell
        /// model and keeps every card so the cards can be disposed with the adapter.
        /// </summary>
        class FavoritesAdapter : MvxListViewAdapter<FavoriteWorkoutCellModel>
        {
            public FavoritesAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            
            public FavoritesAdapter(global::Android.Content.Context context, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, Resource.Layout.FragmentFavoriteCard)
            {
            }

            private List<FavoritesCard> favorites = new List<FavoritesCard>();
            protected override MvvmCross.Binding.Droid.Views.IMvxListItemView CreateViewBasedOnInfo(FavoriteWorkoutCellModel dataContext, int templateId)
            {
                var card = new FavoritesCard(Context);
                card.DataContext = dataContext;
                favorites.Add(card);
                return card;
            }

            /// <summary>
            /// Cards are disposed after the base adapter, and only on explicit disposal; the list
            /// is then cleared so this adapter never disposes the same card twice.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    foreach (var favorite in favorites)
                    {
                        favorite.Dispose();
                    }
                    favorites.Clear();
                }
            }
        }
    }


}
