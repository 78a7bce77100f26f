/*
 * Maps the calorie summary for an id into per-meal Logged and Remaining pairs plus a Total that
 * also carries the Target. Get fetches it through the service inside DefaultPolicy with no
 * caching. The six meal classes share one shape but are separate types, one for each property.
 */
using System;
using System.Threading.Tasks;


namespace fenreVio.Api.DataObjects
{
	public class CalorieTargets : WebDataObject
	{
		public BreakfastTarget Breakfast { get; set; }
		public MorningSnackTarget MorningSnack { get; set; }
		public LunchTarget Lunch { get; set; }
		public AfternoonSnackTarget AfternoonSnack { get; set; }
		public DinnerTarget Dinner { get; set; }
		public EveningSnackTarget EveningSnack { get; set; }
		public TotalTarget Total { get; set; }

		/// <summary>
		/// Fetched fresh on every call, unlike the cached challenge and standings lists.
		/// </summary>
		public static async Task<CalorieTargets> Get(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetCalorieTargets(id);
			});
		}

		public class BreakfastTarget
		{ 
			public int Logged { get; set; }

			public int Remaining { get; set; }
		}

		public class MorningSnackTarget
		{
			public int Logged { get; set; }

			public int Remaining { get; set; }
		}

		public class LunchTarget
		{
			public int Logged { get; set; }

			public int Remaining { get; set; }
		}

		public class AfternoonSnackTarget
		{
			public int Logged { get; set; }

			public int Remaining { get; set; }
		}

		public class DinnerTarget
		{
			public int Logged { get; set; }

			public int Remaining { get; set; }
		}

		public class EveningSnackTarget
		{
			public int Logged { get; set; }

			public int Remaining { get; set; }
		}

		/// <summary>
		/// Only the total has a Target; each meal carries just Logged and Remaining.
		/// </summary>
		public class TotalTarget
		{
			public int Logged { get; set; }

			public int Remaining { get; set; }

			public int Target { get; set; }
		}
	}
}
