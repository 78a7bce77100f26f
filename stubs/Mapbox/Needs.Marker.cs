// Stand-in for the Mapbox Maps SDK for Android: the member 024's marker calls that Mapbox.cs lacks.

namespace Mapbox.Annotations
{
	public partial class Marker
	{
		/// <summary>Takes the marker off its map (kept as data: the marker only records it).</summary>
		public bool IsRemoved { get; private set; }

		public void Remove () => IsRemoved = true;
	}
}
