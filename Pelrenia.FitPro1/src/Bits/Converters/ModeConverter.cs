/*
 * Maps the single workout-mode byte to WorkoutMode. A byte that names no member reads as
 * WorkoutMode.Unknown rather than an undefined enum value.
 */
using Pelrenia.FitPro1.DataObjects;
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class ModeConverter : ConverterBase<WorkoutMode>
    {
        public ModeConverter() : base(1) { }

        public override byte[] Convert(WorkoutMode data) => new byte[] { (byte)data };

        public override WorkoutMode Convert(byte[] bytes)
        {
            var val = (int)bytes[0];
            if (!Enum.IsDefined(typeof(WorkoutMode), val))
                return WorkoutMode.Unknown;

            return (WorkoutMode)val;
        }
    }
}
