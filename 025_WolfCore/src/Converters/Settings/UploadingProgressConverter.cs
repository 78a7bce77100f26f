/*
 * Formats upload progress as "X of Y" byte sizes, given a percentage and a total byte count fixed
 * at construction.
 */
using System;
using System.Globalization;
using ByteSizeLib;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Converters.Settings {
    public class UploadingProgressConverter : MvxValueConverter<int, string>
    {
        readonly int target;
        readonly ByteSize targetSize;

        public UploadingProgressConverter(int target)
        {
            this.target = target;
            // The total size is computed once here and reused for every conversion.
            targetSize = ByteSize.FromBytes(target);
        }

        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is treated as a percentage of target and rounded up to whole bytes. For
            // example, a target of 2000 and a value of 25 gives 500 bytes. The value is not
            // clamped, so 150 gives 3000.
            var upto = ByteSize.FromBytes((int)Math.Ceiling(target * (value / 100f)));

            return $"{upto.ToString("#.#")} of {targetSize.ToString("#.#")}";
        }
    }
}
