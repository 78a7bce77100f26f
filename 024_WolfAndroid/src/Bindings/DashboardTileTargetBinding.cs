using fenreVio.Logger;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.FieldBinding;
using System;
using System.Collections.Generic;
using Wolf.Android.Views.Dashboard;
using Wolf.Core.ViewModels.Dashboard;

namespace Wolf.Android.Bindings
{
    public class DashboardTileTargetBinding : MvxTargetBinding
    {
        private const string Tag = "DashboardTile";

        protected IContainDashboardTiles TileTarget => (IContainDashboardTiles)Target;

        // ctor call from the MvxTargetBindingFactory
        public DashboardTileTargetBinding(IContainDashboardTiles target) : base(target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target), "Object must implement IContainDashboardTiles");
        }

        // return the Type of the property that the target uses for the value interface
        public override Type TargetType => typeof(INCList<DashboardTileModel>);

        // the mode the binding should use
        public override MvvmCross.Binding.MvxBindingMode DefaultMode => MvvmCross.Binding.MvxBindingMode.OneWay;

        // called when the value in the source is changed
        public override void SetValue(object value)
        {
            Log.Trace(Tag, $"DashboardTileTargetBinding.SetValue called with an object of type {value?.GetType()}");
            // Any value that is not an IEnumerable of DashboardTileModel, including null, is
            // ignored, and the tiles are left untouched.
            if (value as IEnumerable<DashboardTileModel> is var dashboardTiles && dashboardTiles != null)
                TileTarget?.InitializeTiles(dashboardTiles);
        }
    }
}
