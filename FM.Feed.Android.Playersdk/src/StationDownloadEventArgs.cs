/*
 * Carries the four values of a station download callback as an immutable event argument. They are
 * a Station and three integers, set once in the constructor and read through P0 to P3.
 */
using System;

namespace FM.Feed.Android.Playersdk {
    public class StationDownloadEventArgs : System.EventArgs {

        Models.Station p0;
        public Models.Station P0 {
            get {
                return p0;
            }
        }

        int p1;
        public int P1 {
            get {
                return p1;
            }
        }

        int p2;
        public int P2 {
            get {
                return p2;
            }
        }

        int p3;
        public int P3 {
            get {
                return p3;
            }
        }

        /// <summary>
        /// The values are stored as given with no checks, so p0 may be null.
        /// </summary>
        public StationDownloadEventArgs (FM.Feed.Android.Playersdk.Models.Station p0, int p1, int p2, int p3)
            : base ()
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
        }
    }
}
