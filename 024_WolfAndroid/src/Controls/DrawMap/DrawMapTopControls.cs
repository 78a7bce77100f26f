/*
 * Builds the route-drawing tool row in code: four image buttons side by side, with a separator
 * line below them. AddBindings ties each button's Enabled state to a view model flag. Taps act on
 * the map only after SetMap has given it one and only while OnShown has wired the handlers;
 * OnHidden unwires them. Undo and clear call the map directly, while close loop and out and back
 * await the map's task.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Core.Maps;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls.DrawMap
{
    /// <summary>
    /// The route-drawing tools: undo the last point, close the loop, out and back, clear. Each button is enabled by
    /// the screen's view model (whether the route allows it) and acts on the map, which redraws and reports the new
    /// route. The toolbox that holds it hands it the map and calls OnShown/OnHidden as it shows and hides.
    /// </summary>
    [Register("wolf.android.controls.drawmap.DrawMapTopControls")]
    public class DrawMapTopControls : LinearLayout
    {
        /// <summary>
        /// Built only in Initialize; the handle constructor skips it, so for a view made that way
        /// these stay null.
        /// </summary>
        private ImageButton undoButton;
        private ImageButton closeLoopButton;
        private ImageButton outAndBackButton;
        private ImageButton clearButton;
        private View separator;
        /// <summary>
        /// Set by SetMap; until then every handler checks for null and the tap does nothing.
        /// </summary>
        private IMap map;

        public DrawMapTopControls(Context context) : base(context)
        {
            Initialize(context);
        }

        public DrawMapTopControls(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected DrawMapTopControls(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Hides the line under the tools (the side menu draws its own).</summary>
        public bool HideSeparator
        {
            // With no separator, the getter reports false and the setter changes nothing.
            get => separator?.Visibility == ViewStates.Gone;
            set
            {
                if (separator != null)
                    separator.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        private void Initialize(Context context)
        {
            // Vertical stacking puts the button row above the separator, in the order the two are
            // added at the end of this method.
            Orientation = Orientation.Vertical;
            var buttons = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            undoButton = ToolButton(context, Resource.Drawable.ic_drawmap_undo);
            closeLoopButton = ToolButton(context, Resource.Drawable.ic_drawmap_close_loop);
            outAndBackButton = ToolButton(context, Resource.Drawable.ic_drawmap_out_and_back);
            clearButton = ToolButton(context, Resource.Drawable.ic_drawmap_clear);
            // The buttons are made in code, not inflated, so they get their resource ids here;
            // FindViewById with these ids then returns them.
            undoButton.Id = Resource.Id.drawmap_undo_button;
            closeLoopButton.Id = Resource.Id.drawmap_close_loop_button;
            outAndBackButton.Id = Resource.Id.drawmap_out_and_back_button;
            clearButton.Id = Resource.Id.drawmap_clear_button;
            buttons.AddView(undoButton);
            buttons.AddView(closeLoopButton);
            buttons.AddView(outAndBackButton);
            buttons.AddView(clearButton);
            separator = new View(context);
            AddView(buttons);
            AddView(separator);
        }

        private static ImageButton ToolButton(Context context, int icon)
        {
            var button = new ImageButton(context);
            button.SetImageResource(icon);
            return button;
        }

        public void SetMap(IMap map)
        {
            this.map = map;
        }

        public void AddBindings(DrawMapBindingSetWrapper bindingSet)
        {
            // Each Enabled follows a view model flag. The clear button also follows UndoEnabled,
            // so clear is enabled exactly when undo is.
            bindingSet.Bind(undoButton).For(v => v.Enabled).To(vm => vm.UndoEnabled);
            bindingSet.Bind(closeLoopButton).For(v => v.Enabled).To(vm => vm.CloseLoopEnabled);
            bindingSet.Bind(outAndBackButton).For(v => v.Enabled).To(vm => vm.OutAndBackEnabled);
            bindingSet.Bind(clearButton).For(v => v.Enabled).To(vm => vm.UndoEnabled);
        }

        public void OnShown()
        {
            // Removing the handlers first keeps one handler per button even if OnShown runs twice
            // in a row, because removing a handler that was never added does nothing.
            OnHidden();
            undoButton.Click += OnUndo;
            closeLoopButton.Click += OnCloseLoop;
            outAndBackButton.Click += OnOutAndBack;
            clearButton.Click += OnClear;
        }

        /// <summary>
        /// Called as the toolbox hides, so taps on hidden buttons cannot change the route; the
        /// buttons must already exist.
        /// </summary>
        public void OnHidden()
        {
            undoButton.Click -= OnUndo;
            closeLoopButton.Click -= OnCloseLoop;
            outAndBackButton.Click -= OnOutAndBack;
            clearButton.Click -= OnClear;
        }

        private void OnUndo(object sender, EventArgs e) => map?.RemoveLastRoutePoint();

        /// <summary>
        /// Event handlers return void, so the map's task is awaited inside the handler and the
        /// click itself returns at once.
        /// </summary>
        private async void OnCloseLoop(object sender, EventArgs e)
        {
            if (map != null)
                await map.CloseRouteLoop();
        }

        private async void OnOutAndBack(object sender, EventArgs e)
        {
            if (map != null)
                await map.OutAndBack();
        }

        private void OnClear(object sender, EventArgs e) => map?.ClearRoute();
    }
}
