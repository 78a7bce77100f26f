/*
 * Holds a gear setting that is compared by value over current gear, gear option and maximum gear.
 */
namespace Pelrenia.Core.DataObjects
{
    public class Gear
    {
        public Gear(int currentGear, int gearOption = 0, int maxGear = 0)
        {
            CurrentGear = currentGear;
            GearOption = gearOption;
            MaxGear = maxGear;
        }

        public int CurrentGear { get; set; }
        public int GearOption { get; set; }
        public int MaxGear { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            var gear = obj as Gear;
            return gear != null && gear.CurrentGear == CurrentGear && gear.GearOption == GearOption &&
                   gear.MaxGear == MaxGear;
        }

        public override int GetHashCode()
        {
            // The hash comes from ToString, which prints all three fields, so equal gears hash
            // alike; changing a field changes the hash of an instance already in a hash set.
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return $"[Gear: CurrentGear={CurrentGear}, GearOption={GearOption}, MaxGear={MaxGear}]";
        }
    }
}
