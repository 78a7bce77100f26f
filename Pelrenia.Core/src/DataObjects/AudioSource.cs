/*
 * Holds the console's current audio source and the list it offers. Equality compares both, with
 * the list taken in order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelrenia.Core.DataObjects
{
    /// <summary>
    /// The console's current audio source and the ones it offers.
    /// </summary>
    public class AudioSource
    {
        public enum Source
        {
            None = 0,
            Tablet = 1,
            Bluetooth = 2,
            AuxIn = 3,
            Tv = 4
        }

        public Source Current { get; }
        public List<Source> Available { get; }

        public AudioSource(Source current, List<Source> available)
        {
            Current = current;
            // A null list becomes empty, so Equals can always call SequenceEqual.
            Available = available ?? new List<Source>();
        }

        public override bool Equals(object obj) =>
            obj is AudioSource a && a.Current == Current && a.Available.SequenceEqual(Available);

        /// <summary>
        /// Equal instances share Current, so hashing on it alone keeps hashes consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() => Current.GetHashCode();
    }
}
