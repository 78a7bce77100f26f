using System;
using System.Collections.Generic;
using fenreVio.Logger;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.FieldBinding;
using Wolf.Core.Interfaces;
using Wolf.Core.ViewModels.Dashboard;

namespace Wolf.Core.Bindings
{
    /// <summary>
    /// Bind a collection of <see cref="DashboardTileModel"/>s to a view that Contains a 
    /// collection of Dashboard Tile views.
    /// </summary>
    public class DashboardTileTargetBinding : MvxTargetBinding
    {
        /// <summary>
        /// Log tag for the trace written on each SetValue.
        /// </summary>
        private const string Tag = "DashboardTile";

        protected IContainDashboardTiles TileTarget
        {
            get { return (IContainDashboardTiles)Target; }
        }

        /// <summary>
        /// The cast in TileTarget relies on the target implementing IContainDashboardTiles.
        /// </summary>
        public DashboardTileTargetBinding(IContainDashboardTiles target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement IContainDashboardTiles");
            }
        }

        public override Type TargetType
        {
            get { return typeof(INCList<DashboardTileModel>); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        public override void SetValue(object value)
        {
            // value?.GetType() is called before the type check, so a null value logs an empty type.
            Log.Trace(Tag, $"DashboardTileTargetBinding.SetValue called with an object of type {value?.GetType()}");

            // Any IEnumerable of tiles is accepted, not only INCList; other values are ignored.
            var list = value as IEnumerable<DashboardTileModel>;

            if(list != null)
            {
                TileTarget?.InitializeTiles(list);
            }
        }
    }
}
