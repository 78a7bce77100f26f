/*
 * Strength console that forwards a strength calorie estimator to the equipmentless base and adds
 * no behavior of its own.
 */
using System;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Console.Equipmentless.Strength
{
	public class StrengthWorkoutEquipmentlessConsole : EquipmentlessConsoleBase
	{
		#region -- Constructor --
		public StrengthWorkoutEquipmentlessConsole(StrengthWorkoutCalorieBurnEstimator calorieBurnEstimator)
			: base(calorieBurnEstimator)
		{
		}
		#endregion
	}
}
