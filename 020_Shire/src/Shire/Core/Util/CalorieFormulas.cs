/*
 * Estimates calories for running, bike, elliptical, vertical elliptical and rower workouts,
 * holding no state. Each formula first produces an oxygen-consumption rate. The cycle-style
 * machines derive that rate from watts, which EstimateCyclicalWatts reads from a
 * resistance-to-watts table or, without a usable table, computes from speed, incline and mass.
 * OxygenConsumedToCalories then scales the rate by body mass and seconds, while the vertical
 * elliptical and the rower use their own conversions.
 */
using System;
using System.Linq;
using fenreVio.Mathematics;

namespace Shire.Core.Util
{
    public static class CalorieFormulas
    {
        /// <summary>
        /// Shape shared by the five-argument Running, Bike, Elliptical, VerticalElliptical and
        /// Rower overloads, so any of them can be held and called through one delegate.
        /// </summary>
        public delegate double FormulaDelegate(double kg, double seconds, double mps, double inclineOrRelativeResistance, AerobicWatts.Table? table);

        #region Running
        public static double Running(double kg, double seconds, double mps, double avgGrade, AerobicWatts.Table? table = null)
        {
            // Grade arrives as a percent; 5 becomes 0.05 before it enters the slope terms.
            avgGrade = avgGrade / 100.0;
            double VO2 = 0.0;
            var walkVO2 = (0.1 * mps) + (1.8 * mps * avgGrade) + 0.058333;
            var runVO2 = (0.2 * mps) + (0.9 * mps * avgGrade) + 0.058333;
            // Below an mps of 1.6 the walking estimate applies, above 2.0 the running one; in
            // between the blend factor runs from 0 to 1, e.g. 1.8 gives (1.8 - 1.6) / 0.4 = 0.5.
            if (mps < 1.6)
            {
                VO2 = walkVO2;
            }
            else if (mps > 2.0)
            {
                VO2 = runVO2;
            }
            else
            {
                VO2 = MathUtils.Lerp(walkVO2, runVO2, ((mps - 1.6) / (2.0 - 1.6)));
            }

            return OxygenConsumedToCalories(VO2, kg, seconds);
        }
        #endregion

        #region Bike
        public static double Bike(double kg, double seconds, double mps, double inclineOrRelativeResistance, AerobicWatts.Table? table)
        {
            var watts = EstimateCyclicalWatts(kg, mps, inclineOrRelativeResistance, table);

            return Bike(kg, seconds, watts);
        }

        public static double Bike(double kg, double seconds, double watts)
        {
            // 100 W at 70 kg gives 1080 / 4200 = 0.2571, plus 0.11666, a rate of about 0.374;
            // Elliptical uses 1.15 times this and VerticalElliptical the same rate with a
            // different conversion.
            var VO2 = 10.8 * watts / (60 * kg) + 0.11666;
            return OxygenConsumedToCalories(VO2, kg, seconds);
        }
        #endregion

        #region Elliptical
        public static double Elliptical(double kg, double seconds, double mps, double inclineOrRelativeResistance, AerobicWatts.Table? table)
        {
            var watts = EstimateCyclicalWatts(kg, mps, inclineOrRelativeResistance, table);
            return Elliptical(kg, seconds, watts);
        }

        public static double Elliptical(double kg, double seconds, double watts)
        {
            var VO2 = 1.15 * (10.8 * watts / (60 * kg) + 0.11666);

            return OxygenConsumedToCalories(VO2, kg, seconds);
        }
        #endregion

        #region Vertical Elliptical
        public static double VerticalElliptical(double kg, double seconds, double mps, double inclineOrRelativeResistance)
        {
            return VerticalElliptical(kg, seconds, mps, inclineOrRelativeResistance, null);
        }

        public static double VerticalElliptical(double kg, double seconds, double mps, double inclineOrRelativeResistance, AerobicWatts.Table? table)
        {
            var watts = EstimateCyclicalWatts(kg, mps, inclineOrRelativeResistance, table);
            return VerticalElliptical(kg, seconds, watts);
        }

        public static double VerticalElliptical(double kg, double seconds, double watts)
        {
            var VO2 = 10.8 * watts / (60 * kg) + 0.11666;

            return OxygenConsumedToCaloriesForVerticalElliptical(VO2, kg, seconds);
        }
        #endregion

        #region Common
        public static double EstimateCyclicalWatts(double kg, double mps, double inclineOrResistance, AerobicWatts.Table? table)
        {
            if (table.HasValue)
            {
                var newResistance = inclineOrResistance;
                var resistances = table.Value.RelativeResistances;
                var watts = table.Value.Wattages;

                // The table lookup ignores kg and mps; it needs at least as many wattages as
                // resistances and walks to the first segment whose upper resistance exceeds the
                // input.
                if (watts.Count() >= resistances.Count())
                {
                    for (int i = 0; i < resistances.Count(); i++)
                    {
                        if (i == resistances.Count - 1)
                        {
                            return watts[i];
                        }
                        else
                        {
                            var up = resistances[i + 1];
                            if (newResistance < up)
                            {
                                var down = resistances[i];
                                var divisor = up - down;
                                // With resistances [0, 50, 100], wattages [20, 80, 200] and input
                                // 75, the segment is 50..100 and d = 0.5 between 80 and 200; a
                                // zero-width segment uses d = 0, and an input at or above the last
                                // resistance returns the last wattage.
                                var d = divisor > 0 ? (newResistance - down) / divisor : 0;

                                var wDown = watts[i];
                                var wUp = watts[i + 1];
                                return MathUtils.Lerp(wDown, wUp, d);
                            }
                        }
                    }
                }
            }

            // Without a table, with an empty resistance list or with fewer wattages than
            // resistances, watts come from speed and percent incline, floored at 0 for steep
            // declines: mps 5, kg 70, incline 0 gives 20.79 + 23.13 ≈ 43.9.
            var incline = inclineOrResistance / 100.0;

            return Math.Max(0.0,
                    9.8067 * mps * (kg + 10.0) * (0.0053 + incline) +
                    0.185 * Math.Pow(mps, 3.0));
        }

        private static double OxygenConsumedToCaloriesForVerticalElliptical(double vo2, double kg, double seconds)
        {
            // Unlike OxygenConsumedToCalories, this grows with the square of body mass.
            return (0.0289 * vo2 * Math.Pow(kg, 2.0) / 1000.0) * 5.0 * seconds;
        }

        public static double OxygenConsumedToCalories(double vo2, double kg, double seconds)
        {
            // Rate 0.2, 70 kg and 60 seconds: 0.2 × 70 / 1000 = 0.014, × 5 = 0.07, × 60 = 4.2.
            return (vo2 * kg / 1000.0) * 5.0 * seconds;
        }
        #endregion

        #region Rower
        public static double Rower(double height, double seconds, double spm, double resistance, AerobicWatts.Table? table = null)
        {
            double power = EstimateRowerPower(resistance, spm, height);
            return Rower(seconds, power);
        }

        public static double Rower(double seconds, double watts)
        {
            var VO2 = CalculateRowerVo2(watts);
            // 135 W yields a rate of 0.20833 × 135 + 6.92 ≈ 35.0, so 60 seconds give about 10.5.
            return VO2 * seconds / 200.0;
        }

        private static double EstimateRowerPower(double resistance, double spm, double height)
        {
            double r = resistance * 0.01;
            // Resistance is a percent blended against a floor factor of 0.25: resistance 50, spm
            // 24 and height 1.8 give (0.5 + 0.125) × 24 × 1.8 × 5 = 135.
            double work = (r + (1 - r) * 0.25) * spm * height * 5;

            return work;
        }

        private static double CalculateRowerVo2(double power)
        {
            return 0.20833 * power + 6.92;
        }
        #endregion
    }
}
