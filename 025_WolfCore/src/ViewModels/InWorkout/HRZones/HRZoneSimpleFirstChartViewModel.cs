using System.Reactive.Subjects;
using Splat;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	/// <summary>
	/// Line chart with fixed bottom and top Y bounds for the first simple chart.
	/// </summary>
	public class HRZoneSimpleFirstChartViewModel : HRZoneLineChartViewModel
	{
		public readonly float SimpleFirstChartBottomY = 3.0f;
		public readonly float SimpleFirstChartTopY = 12.0f;
	}
}
