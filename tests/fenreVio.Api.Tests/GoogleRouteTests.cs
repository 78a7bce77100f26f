using System.Linq;
using fenreVio.Api.Google;
using Xunit;

namespace fenreVio.Api.Tests
{
    public class GoogleRouteTests
    {
        [Fact]
        public void A_directions_route_decodes_to_its_points_and_length()
        {
            var directions = new Directions
            {
                Routes = { new Directions.Route { Legs = { new Directions.Leg { Steps =
                {
                    new Directions.Step { Polyline = new Polyline { Points = "_p~iF~ps|U_ulLnnqC" } },
                    new Directions.Step { Polyline = new Polyline { Points = "_flwFn`faV_mqNvxq`@" } },
                } } } } },
            };

            var route = Directions.GetRouteFromDirections(directions);

            Assert.Equal(new[] { (38.5, -120.2), (40.7, -120.95), (43.252, -126.453) }, route.Select(p => (p.Lat, p.Lng)));
            Assert.All(route, p => Assert.True(p.SnappedToRoad));
            Assert.InRange(Polyline.PolylineMeters(route), 785000, 795000);
        }
    }
}
