/*
 * Holds one console model as read from the hardware catalog JSON by ConsoleTypes: its software
 * part number, model number, display name, equipment kind and revision number.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace Shire.Core.FitPro.Console
{
    public class ConsoleType
    {
        /// <summary>
        /// WatchWearable is 0 and InShoeWearable is 1. Values 2 and 3 are skipped, so Treadmill is
        /// 4 and each later member counts up from it; for example, Elliptical is 6.
        /// </summary>
        public enum TypeEnum { WatchWearable, InShoeWearable,
            Treadmill = 4, InclineTrainer, Elliptical, ExerciseBike,
            SpinBike, VerticalElliptical, Vibration, StairClimber, Skier,
            FitnessWeightMachine, DoubleStackWeightMachine, DumbBellWeightHolder,
            SingleJointPlateWeightMachine, DoubleJointPlateWeightMachine, FreeOlympicWeightMachine,
            FreeStrider };

        public string SoftwarePartNumber { get; set; }
        public string ModelNumber { get; set; }
        public string Name { get; set; }
        public TypeEnum Type { get; set; }
        public int Revision { get; set; }
    }
}
