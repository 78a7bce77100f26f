/*
 * Two-way binding converter that turns an int into true only when it equals the configured target.
 * Converting back gives the target for true and 0 for false.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core
{
  public class IntToBoolConverter : MvxValueConverter<int, bool>
  {
    private readonly int target;

    public IntToBoolConverter(int target)
    {
      this.target = target;
    }

    protected override bool Convert(int val, Type targetType, object parameter, CultureInfo culture)
    {
      return val == target;
    }

    protected override int ConvertBack(bool val, Type targetType, object parameter, CultureInfo culture)
    {
      return val ? target : 0;
    }
  }
}
