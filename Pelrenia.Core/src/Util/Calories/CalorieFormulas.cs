using System;
using System.Linq;
using AerobicWatts;
using fenreVio.Mathematics;

namespace Pelrenia.Core.Util.Calories
{
    /// <summary>
    /// Calorie estimates per machine type. Every overload returns kilocalories for the given number
    /// of seconds, so a caller summing per-second results gets the same total as one call over the
    /// whole span.
    /// </summary>
    public static class CalorieFormulas
    {
        public const double DefaultHeartRate = 125;

        public delegate double FormulaDelegate(
            double kg,
            double seconds,
            double mps,
            double inclineOrRelativeResistance,
            Table? table
        );


        // Running
        public static double Running(double kg, double seconds, double mps, double avgGrade, Table? table = null)
        {
            // Init.exe only supports grades in increments of 1, so treat -6 as -5.5 to include it.
            if(avgGrade == -6)
                avgGrade = -5.5;

            // Grade arrives as a percent; from here on it is a fraction, so 5 becomes 0.05.
            avgGrade /= 100;

            double c = 0;

            // These are based on init.exe RunningMode::GetVO2
            double min = 0.1 * mps + 1.8 * mps * avgGrade + 0.058333; // correlation coeff = 0.9949
            double max = 0.2 * mps + 0.9 * mps * avgGrade + 0.058333; // correlation coeff = 0.9930

            // Below 1.6 m/s only the walking fit applies and above 2 m/s only the running fit. In
            // between the two are blended linearly, so at 1.8 m/s each contributes half.
            if(mps < 1.6)
                c = min;
            else if(mps > 2)
                c = max;
            else
                c = MathUtils.Lerp(min, max, ((mps - 1.6) / (2 - 1.6)));

            // Example: 2.5 m/s on a flat belt gives 0.2 * 2.5 + 0.058333 = 0.558333. For 70 kg
            // over 60 s that is 0.558333 * 70 / 1000 * 5 * 60 ≈ 11.7.
            return OxygenConsumedToCalories(c, kg, seconds);
        }


        // Bike (indoor cycling)
        // Implementation partially from init.exe/Pelrenia cooldown algorithm.
        // Formulas from https://www.rm-fitness.co.uk/cycling-power-calculator/
        // This has been modified to scale the result, which might not be too accurate
        // but should at least be pretty close.
        // https://www.ncbi.nlm.nih.gov/pmc/articles/PMC4124940/ - accounts for height of user
        // http://www.endurancepartners.com.au/megafiles/exercisecaloriesburned.pdf Watts formula
        public static double Bike(
            double kg,
            double seconds,
            double mps,
            double inclineOrRelativeResistance,
            Table? table
        )
        {
            // With no table, the resistance or incline value is read as a grade percent by the
            // default power formula.
            double watts = EstimateCyclicalWatts(kg, mps, inclineOrRelativeResistance, table);
            return Bike(kg, seconds, watts);
        }

        public static double Bike(double kg, double seconds, double watts)
        {
            // Example: 100 W at 70 kg gives 1080 / 4200 + 0.11666 ≈ 0.374. Over 60 s that becomes
            // 0.374 * 70 / 1000 * 300 ≈ 7.9.
            double mets = (10.8 * watts) / (60 * kg) + 0.11666;
            return OxygenConsumedToCalories(mets, kg, seconds);
        }


        // Elliptical
        // Implementation partially from init.exe/Pelrenia cooldown algorithm, based on each machine model's OC35 algorithm/table
        // and/or hardware. Most of this is synthesized from init.

        // Elliptical formula based on http://www.ncbi.nlm.nih.gov/pmc/articles/PMC3774169/ ,
        // then multiplied by 1.15 since ourelipticals aren't ergonometers,
        // used for Simulator/Build It Plus.
        // Greatly modified from original formula to scale the result and account for incline.
        // This may not be too accurate in a gym setting, but will work as ballpark until OC35 hardware available.
        public static double Elliptical(
            double kg,
            double seconds,
            double mps,
            double inclineOrRelativeResistance,
            Table? table
        )
        {
            double watts = EstimateCyclicalWatts(kg, mps, inclineOrRelativeResistance, table);
            return Elliptical(kg, seconds, watts);
        }

        // Calculate elliptical calorie burn based on a more accurate wattage.
        public static double Elliptical(double kg, double seconds, double watts)
        {
            // Same conversion as the bike, scaled by 1.15 as described above.
            double mets = 1.15 * ((10.8 * watts) / (60 * kg) + 0.11666);
            return OxygenConsumedToCalories(mets, kg, seconds);
        }

        // Calculate elliptical calorie burn for vertical ellipticals.
        public static double VerticalElliptical
        (
            double kg,
            double seconds,
            double mps,
            double inclineOrRelativeResistance
        )
        {
            return VerticalElliptical(kg, seconds, mps, inclineOrRelativeResistance, null);
        }

        public static double VerticalElliptical(
            double kg,
            double seconds,
            double mps,
            double inclineOrRelativeResistance,
            Table? table
        )
        {
            double watts = EstimateCyclicalWatts(kg, mps, inclineOrRelativeResistance, table);
            return VerticalElliptical(kg, seconds, watts);
        }

        public static double VerticalElliptical(double kg, double seconds, double watts)
        {
            double mets = (10.8 * watts) / (60 * kg) + 0.11666;
            // Uses the vertical-elliptical conversion, which scales with kg squared rather than
            // kg.
            return OxygenConsumedToCaloriesForVerticalElliptical(mets, kg, seconds);
        }


        // hasIncline false = Table.RelativeResistances are the resistances
        // hasIncline true = Table.RelativeResistances are the grades
        //
        // CHANGES IN V2
        // ---
        // Default: have to round down resistance from 16 to 15
        // This has been changed to go up if not exact, see IndoorCyclingMode::SetResistance
        // ---
        // Not set: 30 < 30 = false, returns wattage 1
        // Set: 30 >= 30, will return wattage 2, which will be higher
        // This has been changed to not have a >= case, see IndoorCyclingMode::SetResistance
        //
        public static double EstimateCyclicalWatts
            (double kg, double mps, double inclineOrResistance, Table? table)
        {
            // Table provided
            if(table != null)
            {
                // Fitness Touch Dual can go up to 32 incline, with no incline affecting wattage,
                // so if set to 32 we need to return 32 wattage. Creating 33 "incline" means this.
                double i = inclineOrResistance;
                var res = table.Value.RelativeResistances;
                var watts = table.Value.Wattages;

                // A table with fewer wattages than resistance points is ignored, and the default
                // formula is used instead.
                if(watts.Count() >= res.Count())
                {
                    for(int index = 0; index < res.Count(); index++)
                    {
                        // The last point has no upper neighbour, so any value at or beyond it
                        // returns the final wattage. This also covers values past the top of the
                        // table.
                        if(index == res.Count() - 1)
                            return watts[index];

                        var max = res[index + 1];

                        // Finds the first segment whose upper bound is above the input. A value
                        // below the first point therefore lands in segment 0 with a negative t.
                        if(i >= max)
                            continue;

                        var min = res[index];
                        var a = max - min;
                        // Two equal adjacent points would divide by zero, so the lower wattage is
                        // used.
                        var t = a > 0 ? (i - min) / a : 0;
                        var wMin = watts[index];
                        var wMax = watts[index + 1];

                        return MathUtils.Lerp(wMin, wMax, t);
                    }
                }
            }

            // default calculation if no table
            double grade = inclineOrResistance / 100;
            // Negative results from steep declines are clamped to zero watts.
            return Math.Max(0, 9.8067 * mps * (kg + 10) * (0.0053 + grade) + 0.185 * Math.Pow(mps, 3));
        }


        public static double OxygenConsumedToCaloriesForVerticalElliptical(
            double vo2,
            double kg,
            double seconds
        )
        {
            // Unlike the standard conversion, this multiplies by kg twice and by 0.0289.
            return 0.0289 * vo2 * Math.Pow(kg, 2) / 1000 * 5 * seconds;
        }

        // Reverse engineered from init.exe cooldown algorithm.
        public static double OxygenConsumedToCalories(double vo2, double kg, double seconds)
        {
            // Standard conversion of about 5 kcal per litre of oxygen: vo2 * kg gives mL per
            // second, and dividing by 1000 gives litres.
            return vo2 * kg / 1000 * 5 * seconds;
        }

        // Rower (Streak Rower)
        //
        // Reverse engineered from init.exe cooldown formula.
        public static double Rower(
            double height,
            double seconds,
            double spm,
            double resistance,
            Table? table = null
        )
        {
            double power = EstimateRowerPower(resistance, spm, height);
            return Rower(seconds, power);
        }

        public static double Rower(double seconds, double watts)
        {
            double vo2 = CalculateRowerVo2(watts);
            // Example: 100 W gives a vo2 of 0.20833 * 100 + 6.92 ≈ 27.75. Over 60 s that is 27.75
            // * 60 / 200 ≈ 8.3.
            return vo2 * seconds / 200;
        }

        private static double EstimateRowerPower(double resistance, double spm, double height)
        {
            double maxDamper = resistance * 0.01;
            // Resistance is a percent, so 100 means full damper. At 0 the damper factor floors at
            // 0.25.
            return (maxDamper + (1.0 - maxDamper) * 0.25) * spm * height * 5.0;
        }

        private static double CalculateRowerVo2(double power)
        {
            return 0.20833 * power + 6.92;
        }

        // Reverse engineered from FitnessConsoleUtil.GetHRCaloriesBurned.
        public static double HeartRate(double seconds, double heartRateBpm, double userKg, double userAge, bool userMale)
        {
            // A zero or negative duration always yields zero, which avoids a negative regression
            // result.
            if(seconds <= 0)
                return 0;

            // Separate regressions for male and female. 0.239005736 converts kJ to kcal, and the
            // per-minute result is scaled by the minutes elapsed.
            double r = userMale ? (-55.0969 + 0.6309 * heartRateBpm + 0.1988 * userKg + 0.2017 * userAge) * 0.239005736 * (seconds / 60) : (-20.4022 + 0.4472 * heartRateBpm - 0.1263 * userKg + 0.074 * userAge) * 0.239005736 * (seconds / 60);
            // Floor of about 0.0002916 kcal per kg per second. This keeps low heart rates from
            // producing a value below a resting-level burn.
            double num = 0.0002916 * userKg * seconds;

            // Choose the larger value.
            return Math.Max(r, num);
        }
    }
}
