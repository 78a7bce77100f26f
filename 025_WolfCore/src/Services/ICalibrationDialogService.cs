/*
 * A disposable service that reports whether a calibration is in progress.
 */
using System;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Wolf.Core.Services
{
    public interface ICalibrationDialogService : IDisposable
    {
        bool IsCalibrating { get; }
    }
}
