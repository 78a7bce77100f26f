/*
 * Holds tick timing and randomization switches for the mock consoles. RecordTick advances a shared
 * counter, and each ShouldChange property is true only when its flag is on and the counter is at
 * zero.
 */
using System;

namespace Shire.Core.FitPro.Console.Mock
{
    public class MockFitProConsoleOptions
    {
        public TimeSpan TickTimeSpan { get; set; } = TimeSpan.FromSeconds(1);
        public TimeSpan BufferDelay { get; set; } = TimeSpan.FromMilliseconds(10);
        public int TicksBetweenRandomization { get; set; } = 30;

        public bool RandomSpeed { get; set; }
        public bool RandomIncline { get; set; }
        public bool RandomResistence { get; set; }
        public bool RandomGear { get; set; }
        public bool RandomPulse { get; set; }

        public bool AllRandomValues
        {
            get { return RandomSpeed && RandomIncline && RandomResistence && RandomPulse; }
            set
            {
                RandomSpeed = value;
                RandomIncline = value;
                RandomResistence = value;
                RandomPulse = value;
                RandomGear = value;
            }
        }

        /// <summary>
        /// This counter wraps at TicksBetweenRandomization and starts at zero, so the ShouldChange
        /// properties can be true before the first RecordTick.
        /// </summary>
        private int ticks;
        public bool ShouldChangeSpeed
        {
            get { return RandomSpeed && ticks == 0; }
        }

        public bool ShouldChangeIncline
        {
            get { return RandomIncline && ticks == 0; }
        }

        public bool ShouldChangeResistance
        {
            get { return RandomResistence && ticks == 0; }
        }

        public bool ShouldChangeGear
        {
            get { return RandomGear && ticks == 0; }
        }

        public void RecordTick()
        {
            // With the default of 30, the counter returns to zero on every 30th call. A
            // TicksBetweenRandomization of 0 throws DivideByZeroException.
            ticks = (ticks + 1) % TicksBetweenRandomization;
        }
    }
}
