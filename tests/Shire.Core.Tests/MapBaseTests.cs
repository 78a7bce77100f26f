/*
 * Checks MapBase's route undo across a clear. It uses a subclass whose native map hooks do
 * nothing, so only the base class's own route bookkeeping runs. The test adds points with
 * AddRoutePoint, clears the route, adds more points, then undoes with RemoveLastRoutePoint and
 * reads RoutePoints.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using fenreVio.Api.Google;
using Shire.Core.Maps;
using Xunit;

namespace Shire.Core.Tests
{
    public class MapBaseTests
    {
        /// <summary>
        /// Passes null to the base and stubs every native hook. AddMarkerNative returns no marker,
        /// so nothing here can rely on markers.
        /// </summary>
        private class DrawnMap : MapBase
        {
            public DrawnMap() : base(null) { }

            protected override IMarker AddMarkerNative(LatLng point, byte[] iconBytes, bool isVisible) => null;
            public override void AddManyRoutePoints(List<LatLng> points) { }
            public override void AddNoSnapRoutePoint(LatLng point) { }
            protected override void SetRouteNative(IEnumerable<LatLng> route) { }
            protected override void ClearRouteNative() { }
            protected override void UpdateMapDisplayType(MapType mapType) { }
            protected override void UpdateIsEditable(bool isEditable) { }
            protected override void UpdateZoomLevel(float zoomLevel) { }
            protected override void UpdateRouteLineWidth(float routeLineWidth) { }
            protected override void UpdateRouteColor(Color routeColor) { }
            protected override void UpdateMapCenter(LatLng mapCenter) { }
            public override void SetZoomLevelFromRoute() { }
        }

        [Fact]
        public async Task UndoAfterAClearTakesBackOnlyThePointsDrawnSince()
        {
            // Draw a route: two points, cleared, then two new ones; two undos leave no route (the cleared points stay gone).
            var map = new DrawnMap();
            await map.AddRoutePoint(new LatLng(41.7370, -111.8338));
            await map.AddRoutePoint(new LatLng(41.7370, -111.8290));
            map.ClearRoute();
            await map.AddRoutePoint(new LatLng(41.7400, -111.8300));
            await map.AddRoutePoint(new LatLng(41.7450, -111.8250));

            // Each undo takes back one point drawn after the clear. An empty RoutePoints
            // afterwards shows that neither undo brought back the two points from before the
            // clear.
            map.RemoveLastRoutePoint();
            map.RemoveLastRoutePoint();

            Assert.Empty(map.RoutePoints);
        }
    }
}
