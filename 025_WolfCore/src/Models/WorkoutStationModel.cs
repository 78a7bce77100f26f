using System.Collections.Generic;
using System.Linq;

using fenreVio.Api.DataObjects;

namespace Wolf.Core.Models
{
	public class WorkoutStationModel
	{
		public IReadOnlyList<Mix> SpecialtyStations { get; private set; }
		public IReadOnlyList<Mix> AvailableStations { get; private set; }

		public string TrainerSelectStationId { get; set; }
		/// <summary>
		/// Whitespace-only ids count as not set.
		/// </summary>
		public bool TrainerSelectStationSet => !string.IsNullOrWhiteSpace(TrainerSelectStationId);

		public string TrainerId { get; set; }

		public bool OverrideUserPreferenceWithDefaultStation { get; set; }

		/// <summary>
		/// Both lists start empty, never null, so callers can enumerate them without checks.
		/// </summary>
		public WorkoutStationModel()
		{
			SpecialtyStations     = new List<Mix>();
			AvailableStations = new List<Mix>();
		}

		/// <summary>
		/// Null arguments become empty lists; the given lists are stored as they are, not copied.
		/// </summary>
		public WorkoutStationModel(List<Mix> specialtyStations, List<Mix> availableStations)
		{
			SpecialtyStations     = specialtyStations     ?? new List<Mix>();
			AvailableStations = availableStations ?? new List<Mix>();
		}

		public WorkoutStationModel(IReadOnlyList<Mix> specialtyStations, IReadOnlyList<Mix> availableStations)
		{
			SpecialtyStations = specialtyStations ?? new List<Mix>();
			AvailableStations = availableStations ?? new List<Mix>();
		}

		/// <summary>
		/// Returns null when no specialty stations exist; the first entry is taken as the preferred
		/// one.
		/// </summary>
		public Mix PrimarySpecialtyStation()
		{
			// if assignments work correctly, the first station in the list will be the primary/preferred station
			// if we didn't have any specialty stations in the call, the list will remain empty
			return SpecialtyStations?.FirstOrDefault();
		}


		public Mix PrimaryAvailableStation()
		{
			// if assignments work correctly, the first station in the list will be the primary/preferred station
			// if we didn't have any available stations in the call, the list will remain empty
			return AvailableStations?.FirstOrDefault();
		}

		/// <summary>
		/// Keeps list order, so index 0 lines up with PrimarySpecialtyStation.
		/// </summary>
		public List<string> SpecialtyStationIDs()
		{
			return SpecialtyStations?.Select(x =>x.StationId)
				.ToList() ?? new List<string>();
		}

		public List<string> SpecialtyStationNames()
		{
			return SpecialtyStations?.Select(x =>x.Title)
				.ToList() ?? new List<string>();
		}

		public List<string> AvailableStationIDs()
		{
			return AvailableStations?.Select(x => x.StationId)
				.ToList() ?? new List<string>();
		}

		public List<string> AvailableStationNames()
		{
			return AvailableStations?.Select(x => x.Title)
				.ToList() ?? new List<string>();
		}
	}
}
