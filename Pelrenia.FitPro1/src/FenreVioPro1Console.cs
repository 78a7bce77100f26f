/*
 * Gathers the console roles, raw byte sending among them, into one interface and adds DeviceType.
 * ConverterMap.UpdateConsole reads a console's basic info and DeviceType through it.
 */
using MvvmCross.Platform;
using Pelrenia.Core.Communication;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Bits.Converters;
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using System;
using System.Reactive.Linq;

namespace Pelrenia.FitPro1
{
    internal interface FenreVioPro1Console : IFitnessConsole, ICalibrateIncline, IDisposable, IForceClubUnit, IQueueManagerAdapter
    {
        Device DeviceType { get; }
    }
}
