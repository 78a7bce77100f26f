/*
 * Extension methods wire each kind of dashboard tile view to a DashboardTileModel through
 * MvvmCross bindings. Each overload follows the same sequence: it sets the tile's binding
 * DataContext to the model, builds a typed binding set, declares property, colour and click
 * bindings, and calls Apply so they take effect. The overloads differ only in which tile
 * properties they expose. Click bindings send taps to the model's commands, either
 * ManualWorkoutClicked or TileTapped. Image and premium-state properties are mostly bound OneWay,
 * so values flow from the model to the tile.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Converters;
using System;
using Android.Widget;

namespace Wolf.Android.Views.Dashboard
{
	using Wolf.Core.Converters;
    /// <summary>
    /// Each tile type has its own CreateBindings overload, so callers pick the binding layout just
    /// by passing the concrete tile class.
    /// </summary>
    public static class DashboardTileExtensions
    {
        /// <summary>
        /// Binds the manual-workout tile. The tile itself and both of its labels route clicks to
        /// the same ManualWorkoutClicked command, so a tap on any of the three does the same thing.
        /// </summary>
        public static void CreateBindings(this ManualWorkoutTile tile, DashboardTileModel model)
        {
            // The model must be the DataContext before the binding set is built and applied,
            // because the bindings resolve their source paths against it.
            tile.BindingContext.DataContext = model;

            var set = tile.CreateBindingSet<ManualWorkoutTile, DashboardTileModel>();
            set.Bind(tile.manualLabel)
                .For(MvxBindingHelpers.ClickEvent(tile.manualLabel))
                .To(vm => vm.ManualWorkoutClicked);

            set.Bind(tile.startLabel)
                .For(MvxBindingHelpers.ClickEvent(tile.startLabel))
                .To(vm => vm.ManualWorkoutClicked);

            set.Bind(tile)
                .For(MvxBindingHelpers.ClickEvent(tile))
                .To(vm => vm.ManualWorkoutClicked);

            // None of the bindings declared above take effect until Apply is called on the set.
            set.Apply();
        }

        /// <summary>
        /// Binds a library tile. It shows text, an image and a premium badge, and its taps go to
        /// TileTapped.
        /// </summary>
        public static void CreateBindings(this LibraryTile tile, DashboardTileModel model)
        {
            tile.BindingContext.DataContext = model;

            var set = tile.CreateBindingSet<LibraryTile, DashboardTileModel>();
            set.Bind(tile)
                .For(x => x.Title)
                .To(vm => vm.Title);

            set.Bind(tile)
               .For(x => x.Description)
               .To(vm => vm.Description);

            set.Bind(tile)
               .For(MvxBindingHelpers.ClickEvent(tile))
               .To(vm => vm.TileTapped);

            set.Bind(tile)
                .For(x => x.Description)
                .To(vm => vm.Title);

            // NonPremium is the inverse of IsAvailable. For example, an available model (true) is
            // converted to NonPremium false.
            set.Bind(tile)
                .For(x => x.NonPremium)
                .To(vm => vm.IsAvailable)
                .WithConversion(new NegateBoolValueConverter());

            // OneWay means the tile only receives ImageUrl changes from the model and never writes
            // the value back.
            set.Bind(tile)
                .For(x => x.BackgroundUrl)
                .To(vm => vm.ImageUrl)
                .OneWay();

            set.Apply();
        }

	    /// <summary>
	    /// Binds a program tile. Its text, colours and images come from the model. NonPremium is
	    /// taken directly from NonPremiumWorkout, not negated from IsAvailable.
	    /// </summary>
	    public static void CreateBindings(this ProgramTile tile, DashboardTileModel model, bool isMetric)
	    {
		    tile.BindingContext.DataContext = model;

		    // A single converter instance is shared by both colour bindings below. It turns the
		    // model's colour values into Android colours for the view.
		    var converter = new DashboardTileFactory.ColorToAndroidColorConverter();

		    var set = tile.CreateBindingSet<ProgramTile, DashboardTileModel>();

		    set.Bind(tile)
			    .For(x => x.Title)
			    .To(vm => vm.Title);

		    set.Bind(tile)
			    .For(x => x.Description)
			    .To(vm => vm.Description);

		    set.Bind(tile)
			    .For(MvxBindingHelpers.ClickEvent(tile))
			    .To(vm => vm.TileTapped);

		    set.Bind(tile)
			    .For(x => x.Type)
			    .To(vm => vm.Title);

		    // TypeColor is fed from TitleTextColor, and TitleColor from DescriptionTextColor. Keep
		    // this pairing in mind before changing either model property.
		    set.Bind(tile)
			    .For(x => x.TypeColor)
			    .To(vm => vm.TitleTextColor)
			    .WithConversion(converter);

		    set.Bind(tile)
			    .For(x => x.TitleColor)
			    .To(vm => vm.DescriptionTextColor)
			    .WithConversion(converter);

		    set.Bind(tile)
			    .For(x => x.NonPremium)
			    .To(vm => vm.NonPremiumWorkout)
			    .OneWay();

		    set.Bind(tile)
			    .For(x => x.BackgroundUrl)
			    .To(vm => vm.ImageUrl)
			    .OneWay();

		    // The background can come from a URL or from a named resource, and both are bound so
		    // the tile receives whichever one the model supplies.
		    set.Bind(tile)
			    .For(x => x.BackgroundResourceName)
			    .To(vm => vm.ImageResourceName)
			    .OneWay();

		    set.Apply();
	    }

	    /// <summary>
	    /// Binds the full dashboard tile. On top of the program-tile bindings it adds workout
	    /// statistics, a large-layout switch driven by HasStartButton, and an error image.
	    /// </summary>
	    public static void CreateBindings(this DashboardTile tile, DashboardTileModel model, bool isMetric)
        {
            // The calorie unit is assigned once from the app's string resources and is not bound,
            // so it does not follow later model changes.
            tile.CalorieUnit = Core.Resources.AppStrings.cal;

            tile.BindingContext.DataContext = model;

            var converter = new DashboardTileFactory.ColorToAndroidColorConverter();

            var set = tile.CreateBindingSet<DashboardTile, DashboardTileModel>();

            set.Bind(tile)
                .For(x => x.Title)
                .To(vm => vm.Title);

            set.Bind(tile)
                .For(x => x.Description)
                .To(vm => vm.Description);

            set.Bind(tile)
                .For(x => x.LargeTile)
                .To(vm => vm.HasStartButton);

            set.Bind(tile)
                .For(MvxBindingHelpers.ClickEvent(tile))
                .To(vm => vm.TileTapped);

            // The Start button and the tile body both run TileTapped, so either tap starts the
            // same action.
            set.Bind(tile.Start)
                .For(MvxBindingHelpers.ClickEvent(tile.Start))
                .To(vm => vm.TileTapped);

            set.Bind(tile)
                .For(x => x.Type)
                .To(vm => vm.Title);

            set.Bind(tile)
                .For(x => x.TypeColor)
                .To(vm => vm.TitleTextColor)
                .WithConversion(converter);

            set.Bind(tile)
                .For(x => x.TitleColor)
                .To(vm => vm.DescriptionTextColor)
                .WithConversion(converter);

            // CalorieCount is a number and must pass through the converter to become the string
            // the tile displays.
            set.Bind(tile)
                .For(x => x.Calories)
                .To(vm => vm.CalorieCount)
				.WithConversion(new DoubleToStringValueConverter(0, true, true));

			set.Bind(tile)
                .For(x => x.Time)
                .To(vm => vm.Duration);

            set.Bind(tile)
                .For(x => x.Distance)
                .To(vm => vm.Distance);

            set.Bind(tile)
                .For(x => x.DistanceUnit)
                .To(vm => vm.DistanceUnits);

            set.Bind(tile)
                .For(x => x.NonPremium)
                .To(vm => vm.NonPremiumWorkout)
                .OneWay();

            set.Bind(tile)
                .For(x => x.BackgroundUrl)
                .To(vm => vm.ImageUrl)
                .OneWay();

            set.Bind(tile)
                .For(x => x.BackgroundResourceName)
                .To(vm => vm.ImageResourceName)
                .OneWay();

            // A separate resource name supplies the background for the error state.
            set.Bind(tile)
                .For(x => x.ErrorBackgroundResourceName)
                .To(vm => vm.ErrorImageResourceName)
                .OneWay();
            
            set.Apply();
        }

        /// <summary>
        /// Binds a favorites tile. It uses the same bindings as the library tile.
        /// </summary>
        public static void CreateBindings(this FavoritesTile tile, DashboardTileModel model)
        {
            tile.BindingContext.DataContext = model;

            var set = tile.CreateBindingSet<FavoritesTile, DashboardTileModel>();
            set.Bind(tile)
                .For(x => x.Title)
                .To(vm => vm.Title);

            set.Bind(tile)
                .For(x => x.Description)
                .To(vm => vm.Description);

            set.Bind(tile)
                .For(MvxBindingHelpers.ClickEvent(tile))
                .To(vm => vm.TileTapped);

            set.Bind(tile)
                .For(x => x.Description)
                .To(vm => vm.Title);

            set.Bind(tile)
                .For(x => x.NonPremium)
                .To(vm => vm.IsAvailable)
                .WithConversion(new NegateBoolValueConverter());

            set.Bind(tile)
                .For(x => x.BackgroundUrl)
                .To(vm => vm.ImageUrl)
                .OneWay();

            set.Apply();
        }

        /// <summary>
        /// Binds a map tile. Its button label and its premium badge both depend on IsAvailable.
        /// </summary>
        public static void CreateBindings(this MapTile tile, DashboardTileModel model)
        {
            tile.BindingContext.DataContext = model;

            var set = tile.CreateBindingSet<MapTile, DashboardTileModel>();
            set.Bind(tile)
                .For(x => x.Title)
                .To(vm => vm.Title);

            set.Bind(tile)
               .For(x => x.Description)
               .To(vm => vm.Description);

            set.Bind(tile)
               .For(MvxBindingHelpers.ClickEvent(tile))
               .To(vm => vm.TileTapped);

            set.Bind(tile.Start)
               .For(MvxBindingHelpers.ClickEvent(tile.Start))
               .To(vm => vm.TileTapped);

			// The button text is not a model string. The converter derives it from the IsAvailable
			// flag, so the label changes when availability changes.
			set.Bind(tile)
				.For(x => x.ButtonText)
				.To(vm => vm.IsAvailable)
				.WithConversion(new DrawMapButtonTextValueConverter());

			set.Bind(tile)
                .For(x => x.Description)
                .To(vm => vm.Title);

            set.Bind(tile)
                .For(x => x.NonPremium)
                .To(vm => vm.IsAvailable)
                .WithConversion(new NegateBoolValueConverter());

            set.Bind(tile)
                .For(x => x.BackgroundUrl)
                .To(vm => vm.ImageUrl)
                .OneWay();

            set.Apply();
        }
    }

}
