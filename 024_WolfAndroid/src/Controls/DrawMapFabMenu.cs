/*
 * Provides a floating action menu for the draw-map screen whose main button swaps between a draw
 * icon and a close icon and changes its colors as the menu opens and closes. Initialize runs from
 * every constructor and reads the icon and color resource ids from styled attributes and the
 * current theme. AddBindings must be called with a binding set to wire the four child buttons to
 * DrawMapViewModel. The layout must contain those buttons. Open and Close then apply the stored
 * resource ids once their icon animation ends.
 */
using System;
using System.Linq.Expressions;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Clans.Fab;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.Util;
using Shire.Core.Converters;
using Shire.Core.Maps;
using Wolf.Android.Controls.DrawMap;
using Wolf.Android.Services.Theme;
using Wolf.Core.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls
{
    public class DrawMapFabMenu : FloatingActionMenu
    {
        /// <summary>
        /// Resource id of the icon shown while the menu is open; it stays 0 if no styled attributes
        /// could be obtained.
        /// </summary>
        private int closeHudDrawable;

        /// <summary>
        /// Color resource ids for the main button in its open and closed states, in normal and
        /// pressed variants.
        /// </summary>
        private int backgroundColorOpen;
        private int backgroundColorOpenPressed;
        private int backgroundColorClosed;
        private int backgroundColorClosedPressed;

        /// <summary>
        /// Icon shown while the menu is closed; the theme check in Initialize chooses the light or
        /// dark variant.
        /// </summary>
        private int drawFabMenuIconResource;

        /// <summary>
        /// Every constructor ends in Initialize, so the resource ids are set however the view is
        /// created, including when the runtime wraps an existing Java object.
        /// </summary>
        public DrawMapFabMenu(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public DrawMapFabMenu(Context context) : base(context) { Initialize(); }
        public DrawMapFabMenu(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public DrawMapFabMenu(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
            // Context may be null here, which leaves ta null and skips all attribute reads below.
            var ta = Context?.ObtainStyledAttributes(Resource.Styleable.DrawMapFabButton);
            drawFabMenuIconResource = Resource.Drawable.route_draw_fab_icon;

            // Overrides the default icon only when a theme service is registered and it reports a
            // dark variant; otherwise the light icon set above is kept.
            if (Mvx.TryResolve(out IAndroidThemeService themeService) && themeService.IsCurrentThemeDarkVariant()) drawFabMenuIconResource = Resource.Drawable.route_draw_fab_icon_dark;

            if (ta != null)
            {
                // Each read takes an attribute index into the DrawMapFabButton styleable and falls
                // back to an app color or drawable when that attribute is unset.
                backgroundColorOpen = ta.GetResourceId(5, Resource.Color.colorPrimary);
                backgroundColorOpenPressed = ta.GetResourceId(6, Resource.Color.colorPrimaryDark);

                backgroundColorClosed = ta.GetResourceId(3, Resource.Color.colorAccent);
                backgroundColorClosedPressed = ta.GetResourceId(4, Resource.Color.colorAccentPressed);

                closeHudDrawable = ta.GetResourceId(0, Resource.Drawable.ic_close_white_24dp);
                // Recycle must come after the last read, since the typed array cannot be used once
                // it is released.
                ta.Recycle();
            }
        }

        public void AddBindings(DrawMapBindingSetWrapper bindingSet)
        {
            // Sets the closed-state icon up front, because Close has not run yet and would
            // otherwise be the first place it is applied.
            MenuIconView.SetImageResource(drawFabMenuIconResource);
            // Clears the base menu's icon toggle animator. The icon swap is done in the end
            // actions of Open and Close.
            IconToggleAnimatorSet = null;

            var visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);
            var negateBoolValueConverter = new NegateBoolValueConverter();
            var drawMapFabOptionInvertedVisibilityValueConverter = new DrawMapFabOptionInvertedVisibilityValueConverter();

            // Chains the three converters into one MapType-to-ViewStates conversion; each
            // visibility binding below passes its own button's MapType as the parameter.
            var viewModeVisibilityConverter = new ValueConverterDecorator<MapType, ViewStates>(new IMvxValueConverter[] { drawMapFabOptionInvertedVisibilityValueConverter, negateBoolValueConverter, visibilityGoneValueConverter });

            var currentLocationButton = FindViewById<FloatingActionButton>(Resource.Id.current_location_button);
            var routesButton = FindViewById<FloatingActionButton>(Resource.Id.map_view_button);
            var satelliteButton = FindViewById<FloatingActionButton>(Resource.Id.satellite_button);
            var terrainButton = FindViewById<FloatingActionButton>(Resource.Id.terrain_button);

            // Shows or hides the current-location button from ShowCurrentLocationFab; OneWay means
            // view changes never flow back to the view model.
            bindingSet.Bind(currentLocationButton)
                      .For(x => x.Visibility)
                      .To((DrawMapViewModel vm) => vm.ShowCurrentLocationFab)
                      .WithConversion(new VisibilityGoneValueConverter(false))
                      .OneWay();

            bindingSet.Bind(currentLocationButton)
                      .For(MvxBindingHelpers.ClickEvent(currentLocationButton))
                      .To((DrawMapViewModel x) => x.CurrentLocationButtonTapped);

            // All three map-type buttons run the same ToggleViewMode command and differ only in
            // the MapType they pass.
            bindingSet.Bind(routesButton)
                      .For(MvxBindingHelpers.ClickEvent(routesButton))
                      .To((DrawMapViewModel x) => x.ToggleViewMode)
                      .CommandParameter(MapType.Route);

            bindingSet.Bind(satelliteButton)
                      .For(MvxBindingHelpers.ClickEvent(satelliteButton))
                      .To((DrawMapViewModel x) => x.ToggleViewMode)
                      .CommandParameter(MapType.Hybrid);

            bindingSet.Bind(terrainButton)
                      .For(MvxBindingHelpers.ClickEvent(terrainButton))
                      .To((DrawMapViewModel x) => x.ToggleViewMode)
                      .CommandParameter(MapType.Terrain);
            
            // The visibility of each map-type button follows ViewMode, converted with that
            // button's own MapType.
            bindingSet.Bind(routesButton)
                      .For(x => x.Visibility)
                      .To((DrawMapViewModel x) => x.ViewMode)
                      .WithConversion(viewModeVisibilityConverter, MapType.Route)
                      .OneWay();

            bindingSet.Bind(satelliteButton)
                      .For(x => x.Visibility)
                      .To((DrawMapViewModel x) => x.ViewMode)
                      .WithConversion(viewModeVisibilityConverter, MapType.Hybrid)
                      .OneWay();

            bindingSet.Bind(terrainButton)
                      .For(x => x.Visibility)
                      .To((DrawMapViewModel x) => x.ViewMode)
                      .WithConversion(viewModeVisibilityConverter, MapType.Terrain)
                      .OneWay();

            // Labels are assigned directly from AppStrings rather than bound, so they do not
            // follow later changes.
            currentLocationButton.LabelText = AppStrings.current_location;
            routesButton.LabelText = AppStrings.map_view;
            satelliteButton.LabelText = AppStrings.satellite;
            terrainButton.LabelText = AppStrings.terrain;
        }

        public override void Open(bool animate)
        {
            // Lets the base class open the menu first; the icon and color changes here follow once
            // the 300 ms animation finishes.
            base.Open(animate);

            MenuIconView.Animate()
                        .Rotation(0.0f)
                        .SetDuration(300)
                        .WithEndAction(
                            new AndroidRunnable(() => 
                            {
                                // Null-conditional because the view may be gone by the time the
                                // end action runs.
                                MenuIconView?.SetImageResource(closeHudDrawable);
                                SetMenuButtonColorNormalResId(backgroundColorOpen);
                                SetMenuButtonColorPressedResId(backgroundColorOpenPressed);
                            })
                        )
                        .Start(); ;
        }

        public override void Close(bool animate)
        {
            base.Close(animate);

            // Resets the rotation at once before the animation starts, so the icon always ends at
            // 0 degrees.
            MenuIconView.Rotation = 0;
            MenuIconView.Animate()
                        .Rotation(0.0f)
                        .SetDuration(300)
                        .WithEndAction(
                            new AndroidRunnable(() => 
                            {
                                // Restores the closed-state icon and colors, mirroring the end
                                // action in Open.
                                MenuIconView?.SetImageResource(drawFabMenuIconResource);    
                                SetMenuButtonColorNormalResId(backgroundColorClosed);
                                SetMenuButtonColorPressedResId(backgroundColorClosedPressed);
                            })
                        )
                        .Start();
        }
    }
}
