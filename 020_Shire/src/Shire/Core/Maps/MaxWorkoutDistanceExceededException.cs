using System;

namespace Shire.Core.Maps
{
    /// <summary>
    /// Exception to throw when the workout exceeds the max meters
    /// </summary>
    public class MaxWorkoutDistanceExceededException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxWorkoutDistanceExceededException"/> class.
        /// </summary>
        public MaxWorkoutDistanceExceededException()
        {
        }
    }
}
