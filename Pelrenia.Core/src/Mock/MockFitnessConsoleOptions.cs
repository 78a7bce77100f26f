/*
 * Holds the switches and timing for a simulated console, including a tick counter that lets
 * randomization happen only once every TicksBetweenRandomization ticks.
 */
using System;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.Core.Mock
{
    public class MockFitnessConsoleOptions
    {
        public bool RandomSpeed { get; set; }
        public bool RandomIncline { get; set; }
        public bool RandomResistence { get; set; }
        public bool RandomGear { get; set; }
        public bool RandomPulse { get; set; }

        public bool AllRandomValues
        {
            set
            {
                RandomSpeed = value;
                RandomIncline = value;
                RandomResistence = value;
                RandomPulse = value;
                RandomGear = value;
            }
            // Reads true when speed, incline, resistance and pulse are all random; RandomGear is
            // set by the setter but not checked by the getter.
            get => RandomSpeed && RandomIncline && RandomResistence && RandomPulse;
        }

        private int ticks = 0;

        public TimeSpan TickTimeSpan { get; set; } = TimeSpan.FromSeconds(1);

        public TimeSpan BufferDelay { get; set; } = TimeSpan.FromMilliseconds(10);

        public int TicksBetweenRandomization { get; set; } = 30;

        public bool ShouldChangeSpeed => RandomSpeed && ticks == 0;
        public bool ShouldChangeIncline => RandomIncline && ticks == 0;
        public bool ShouldChangeResistance => RandomResistence && ticks == 0;
        public bool ShouldChangeGear => RandomGear && ticks == 0;

        /// <summary>
        /// Wraps the counter back to 0 after TicksBetweenRandomization calls, so with the default
        /// 30 the ShouldChange flags are true before the first call and again after every 30th
        /// call; a value of 0 makes this throw DivideByZeroException.
        /// </summary>
        public void RecordTick() => ticks = (ticks + 1) % TicksBetweenRandomization;
    }
}
