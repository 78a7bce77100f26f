/*
 * Builds a sliding left-side panel for the map drawing screen that gathers the top controls,
 * stats, speed control, incline chart and street view and wires each one to a shared binding set.
 * Setup stores the view model, then passes the view, binding set and map to the base toolbox.
 * SetupViews fills the child fields, and AddBindings dereferences them, so the lookups must
 * succeed before bindings are added. In landscape a minimize button slides the panel left by its
 * container's width and back; its click handler is attached while the panel is shown and detached
 * when it is hidden.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Wolf.Android.Views.DrawMap;
using Shire.Core.Maps;
using Android.Widget;
using Android.Views;
using Shire.Android.Controls;
using Shire.Android.Converters;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Controls.DrawMap;
using MvvmCross;
using Wolf.Core.Models;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls
{
    public class DrawMapLeftMenu : BaseDrawMapToolBox
    {
        /// <summary>
        /// True while the panel is slid left; it flips on each minimize click.
        /// </summary>
        private bool isMinimized;
        private DrawMapTopControls controls;
        private DrawMapStats stats;
        private DrawMapSpeedControl speed;
        private DrawMapInclineChart inclineChart;
        private DrawMapStreetView streetView;
        private RelativeLayout minimizeButton;
        private ImageView minimizeArrow;
        private FenrevioTextView saveButton;
        private LinearLayout container;
        private DrawMapViewModel viewModel;

        protected override int LayoutId => Resource.Layout.draw_map_left_menu;
        protected override int ShowAnimationId => Resource.Animation.abc_slide_in_left;
        protected override int HideAnimationId => Resource.Animation.abc_slide_out_left;

        public DrawMapLeftMenu(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DrawMapLeftMenu(Context context) : base(context)
        {
        }

        public DrawMapLeftMenu(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawMapLeftMenu(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// The view model field is assigned before the base Setup runs, so it is already set during
        /// anything that call triggers.
        /// </summary>
        public void Setup(DrawMapView view, DrawMapBindingSetWrapper bindingSet, IMap map, DrawMapViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.Setup(view, bindingSet, map);
        }

        protected override void SetupViews()
        {
            controls = FindViewById<DrawMapTopControls>(Resource.Id.leftToolbarDrawMapTopControls);
            controls.HideSeparator = true;

            stats = FindViewById<DrawMapStats>(Resource.Id.drawMapStats);
            speed = FindViewById<DrawMapSpeedControl>(Resource.Id.drawMapSpeedControl);
            inclineChart = FindViewById<DrawMapInclineChart>(Resource.Id.drawMapInclineChart);
            streetView = FindViewById<DrawMapStreetView>(Resource.Id.drawMapStreetView);

            minimizeButton = FindViewById<RelativeLayout>(Resource.Id.minimizeButton);
            minimizeArrow = FindViewById<ImageView>(Resource.Id.minimizeArrow);
            saveButton = FindViewById<FenrevioTextView>(Resource.Id.saveButton);
            saveButton.Text = Wolf.Core.Resources.AppStrings.save_new_workout;
            container = FindViewById<LinearLayout>(Resource.Id.leftMenuContainer);

            // In portrait the minimize button is set to Gone, so it takes no space and the slide
            // toggle can only be reached in landscape.
            if (!Resources.GetBoolean(Resource.Boolean.is_landscape))
            {
                minimizeButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each child widget adds its own bindings first; the panel then binds the parts it owns
        /// itself: the chart's unit system and the save button's click and enabled state.
        /// </summary>
        protected override void AddBindings(DrawMapBindingSetWrapper bindingSet)
        {
            controls.AddBindings(bindingSet);
            controls.SetMap(map);
            streetView.AddBindings(bindingSet, map);
            stats.AddBindings(bindingSet);
            speed.AddBindings(bindingSet);
            inclineChart.AddBindings(bindingSet);

            bindingSet.Bind(inclineChart)
                      .For(x => x.IsMetric)
                      .To(vm => vm.IsMetric);

            bindingSet.Bind(saveButton)
                .For(MvxBindingHelpers.ClickEvent(saveButton))
                .To(vm => vm.SaveWorkoutButtonTapped);

            bindingSet.Bind(saveButton)
                .For(v => v.Enabled)
                .To(vm => vm.SaveEnabled);
            
            // This is set after all bindings are added, so the chart in this panel starts
            // expanded.
            inclineChart.Expanded = true;
        }

        private void OnMinimizeButtonClicked(object sender, EventArgs e)
        {
            if (isMinimized)
            {
                Animate().TranslationX(0).SetDuration(500).Start();
                minimizeArrow.Animate().Rotation(0).SetDuration(500).Start();
            }
            else
            {
                // For example, with a 320 px wide container the panel ends at TranslationX -320,
                // and the arrow turns 180 degrees over the same 500 ms.
                Animate().TranslationX(-container.Width).SetDuration(500).Start();
                minimizeArrow.Animate().Rotation(180).SetDuration(500).Start();
            }
            // The flag flips as soon as the animations start, so a click during an animation
            // already targets the opposite position.
            isMinimized = !isMinimized;
        }

        /// <summary>
        /// The null checks cover a hide that comes before SetupViews has found the views.
        /// </summary>
        public override void OnHidden()
        {
            base.OnHidden();
            if (minimizeButton != null)
            {
                minimizeButton.Click -= OnMinimizeButtonClicked;
            }
            controls?.OnHidden();
        }

        public override void OnShown()
        {
            base.OnShown();
            if (minimizeButton != null)
            {
                // Removing before adding keeps exactly one handler attached even if OnShown runs
                // several times without OnHidden in between.
                minimizeButton.Click -= OnMinimizeButtonClicked;
                minimizeButton.Click += OnMinimizeButtonClicked;
            }
            controls?.OnShown();
        }
    }
}
