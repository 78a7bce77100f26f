/*
 * Describes a device configuration as a part number, model number, cabinet flag and manufacturer,
 * with a shared static default instance and a ToString that prints all four values.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class StrengthMirrorConfigFile
    {
        /// <summary>
        /// Defaults is one shared instance whose properties have public setters, so any change made
        /// through it is seen by every other reader of Defaults.
        /// </summary>
        public static readonly StrengthMirrorConfigFile Defaults = new StrengthMirrorConfigFile
        {
            PartNumber = 421170,
            ModelNumber = string.Empty,
            HasCabinet = false,
            Manufacturer = AppStrings.fenrevio
        };

        // ___________________________________________________________________________
        // Class Methods
        // _______________________________________________________________________ __
        #region

        public override string ToString()
        {
            // Produces text such as "[StrengthMirrorConfigFile PartNumber=421170, ModelNumber=,
            // HasCabinet=False, Manufacturer=...]". The nameof labels stay in step with the
            // property names.
            return $"[{nameof(StrengthMirrorConfigFile)} {nameof(PartNumber)}={PartNumber}, " +
                   $"{nameof(ModelNumber)}={ModelNumber}, " +
                   $"{nameof(HasCabinet)}={HasCabinet}, " +
                   $"{nameof(Manufacturer)}={Manufacturer}]";
        }

        #endregion

        public int PartNumber { get; set; }
        public string ModelNumber { get; set; }
        public bool HasCabinet { get; set; }
        public string Manufacturer { get; set; }
    }
}
