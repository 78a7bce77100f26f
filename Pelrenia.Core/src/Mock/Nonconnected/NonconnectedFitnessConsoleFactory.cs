/*
 * Builds a new nonconnected console for a MockType, returning it through
 * INonconnectedFitnessConsole so callers can read back its MockType. It covers a different set of
 * types from the main mock factory, including HeadlessBike and types such as Strength, Yoga, Mind,
 * Nutrition, Core, Sleep and Stretch that the main factory rejects.
 */
using System;
using Pelrenia.Core.Connection;

namespace Pelrenia.Core.Mock.Nonconnected
{
    public static class NonconnectedFitnessConsoleFactory
    {
        public static INonconnectedFitnessConsole GetMockConsole(MockType type, MockFitnessConsoleOptions options)
        {
            switch (type)
            {
                case MockType.Treadmill:
                {
                    return new NonconnectedTreadmillFitnessConsole(options);
                }
                case MockType.Bike:
                {
                    return new NonconnectedBikeFitnessConsole(options);
                }
                // HeadlessBike gets its own class, which shares the bike simulation but reports
                // HeadlessBike and a different part number.
                case MockType.HeadlessBike:
                {
                    return new NonconnectedFitnessHeadlessBikeConsole(options);
                }
                case MockType.Elliptical:
                {
                    return new NonconnectedEllipticalFitnessConsole(options);
                }
                case MockType.Rower:
                {
                    return new NonconnectedRowerFitnessConsole(options);
                }
                case MockType.Strength:
                {
                    return new NonconnectedStrengthFitnessConsole(options);
                }
                case MockType.Yoga:
                {
                    return new NonconnectedYogaFitnessConsole(options);
                }
                // Mind and Core are both backed by subclasses of the mock treadmill.
                case MockType.Mind:
                {
                    return new NonconnectedMindFitnessConsole(options);
                }
                case MockType.Nutrition:
                {
                    return new NonconnectedNutritionFitnessConsole(options);
                }
                case MockType.Core:
                {
                    return new NonconnectedCoreFitnessConsole(options);
                }
                case MockType.Sleep:
                {
                    return new NonconnectedSleepFitnessConsole(options);
                }
                case MockType.Stretch:
                {
                    return new NonconnectedStretchFitnessConsole(options);
                }
            }

            // Any value without a case, such as VerticalElliptical, FreeStrider, SpinBike,
            // InclineBike or Hybrid, ends here.
            throw new ArgumentOutOfRangeException();
        }
    }
}
