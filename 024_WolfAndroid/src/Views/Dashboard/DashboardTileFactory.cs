/*
 * Builds Android tile views for the dashboard from DashboardTileModel instances. Create reads each
 * model's Type and hands it to one private builder. Each builder makes a tile control with the
 * stored context and binds it to the model. Most builders also set a category string. The nested
 * converter turns System.Drawing.Color values into Android colors for MvvmCross bindings.
 */
using Android.Content;
using Android.Views;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using System;
using System.Globalization;
using Splat;
using Wolf.Core.ViewModels.Dashboard;

namespace Wolf.Android.Views.Dashboard
{
    public class DashboardTileFactory
    {
        private const string Tag = "Dashboard";

        /// <summary>
        /// Fixed for the factory's lifetime and passed only to the workout and program tile
        /// bindings.
        /// </summary>
        private readonly bool isMetric;
        private readonly Context context;

        public DashboardTileFactory(Context context, bool isMetric)
        {
            this.isMetric = isMetric;
            this.context = context;
        }

        /// <summary>
        /// Returns null for any Type without a case here, so callers must handle a missing view.
        /// Every call is traced, and recent-workout tiles also log their WorkoutId.
        /// </summary>
        public View Create(DashboardTileModel model)
        {
            Log.Trace(Tag, $"DashboardTileFactory.Create: {model.Type}");
            switch (model.Type)
            {
                case DashboardTileModel.TileType.RecentWorkout:
                    Log.Trace(Tag, $"DashboardTileFactory.Create WorkoutId: {model.WorkoutId}");
                    return CreateWorkoutTile(model);
                case DashboardTileModel.TileType.Favorites:
                    return CreateFavoritesTile(model);
                case DashboardTileModel.TileType.Map:
                    return CreateMapTile(model);
                case DashboardTileModel.TileType.Program:
                    return CreateProgramTile(model);
                case DashboardTileModel.TileType.Manual:
                    return CreateManualTile(model);
                case DashboardTileModel.TileType.Library:
                    return CreateLibraryTile(model);
                default:
                    return null;
            }
        }

        private View CreateManualTile(DashboardTileModel model)
        {
            var tile = new ManualWorkoutTile(context)
            {
                StartText = Wolf.Core.Resources.AppStrings.dashboard_tile_no_wifi_manual_start,
                ManualText = Wolf.Core.Resources.AppStrings.dashboard_tile_no_wifi_manual
            };
            // Manual tiles name their background by resource string, set after the two texts in
            // the initializer.
            tile.BackgroundResourceName = "bg_dashboard_manual";
            tile.CreateBindings(model);
            // Manual and workout tiles take their category from the model, while library,
            // favorites and map tiles get fixed strings.
            tile.WorkoutTileCategory = model.Category;
            return tile;
        }

        private View CreateProgramTile(DashboardTileModel model)
        {
            // Program tiles get bindings with the metric flag but no category.
            var tile = new ProgramTile(context);
            tile.CreateBindings(model, isMetric);
            return tile;
        }

        private View CreateWorkoutTile(DashboardTileModel model)
        {
            var tile = new DashboardTile(context);
            tile.CreateBindings(model, isMetric);
            tile.WorkoutTileCategory = model.Category;
            return tile;
        }

        private View CreateLibraryTile(DashboardTileModel model)
        {
            var tile = new LibraryTile(context);
            tile.CreateBindings(model);
            tile.WorkoutTileCategory = "Library";
            return tile;
        }

        private View CreateFavoritesTile(DashboardTileModel model)
        {
            var tile = new FavoritesTile(context);
            tile.CreateBindings(model);
            tile.WorkoutTileCategory = "Favorites";
            return tile;
        }

        private View CreateMapTile(DashboardTileModel model)
        {
            var tile = new MapTile(context);
            tile.CreateBindings(model);
            // Map tiles use "DrawMap" as their category, not the enum name.
            tile.WorkoutTileCategory = "DrawMap";
            return tile;
        }

        public class ColorToAndroidColorConverter : MvxValueConverter<System.Drawing.Color, global::Android.Graphics.Color>
        {
            /// <summary>
            /// Converts through the ToNativeBrush extension. The target type, parameter and culture
            /// are ignored.
            /// </summary>
            protected override global::Android.Graphics.Color Convert(System.Drawing.Color value, System.Type targetType, object parameter, CultureInfo culture)
            {
                return value.ToNativeBrush();
            }
        }
    }
}
