/*
 * Maps the console state to one byte and back; a byte that matches no ConsoleState member decodes
 * as ConsoleState.Unknown, so callers never receive an undefined enum value.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class ModeConverter : ConverterBase<ConsoleState>
    {
        public ModeConverter(int size = 1) : base(size)
        {
        }

        public override byte[] Convert(ConsoleState data)
        {
            return new[] {(byte) data};
        }

        public override ConsoleState Convert(byte[] bytes)
        {
            int state = bytes[0];
            return !Enum.IsDefined(typeof (ConsoleState), state) ? ConsoleState.Unknown : (ConsoleState) state;
        }
    }
}
