/*
 * Holds six event-argument types, each a subclass of System.EventArgs that stores its constructor
 * arguments in private fields and hands them back unchanged through read-only P0, P1 and P2
 * getters. No member writes a field after the constructor, so a handler sees exactly the values
 * the raiser passed. No argument is checked, so a null Play or exception reaches the getter as
 * null.
 */
using System;
using FM.Feed.Android.Playersdk.Models;
using Java.Lang;

namespace FM.Feed.Android.Playersdk
{
    public class PlayFailedToPrepareEventArgs : EventArgs
    {
        Play p0;
        /// <summary>
        /// Written in full because both System and Java.Lang are imported, which makes a bare
        /// Exception ambiguous.
        /// </summary>
        Java.Lang.Exception p1;
        public PlayFailedToPrepareEventArgs(Play p0, Java.Lang.Exception p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        public Play P0 => p0;

        public Java.Lang.Exception P1 => p1;
    }

    public class MixingAudioPlayerPlaybackBeganEventArgs : EventArgs
    {
        int p0;
        Play p1;
        long p2;
        /// <summary>
        /// Each getter returns the constructor argument at the same position, so P1 here is the
        /// Play passed second.
        /// </summary>
        public MixingAudioPlayerPlaybackBeganEventArgs(int p0, Play p1, long p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        public int P0 => p0;

        public Play P1 => p1;

        public long P2 => p2;
    }

    public class PlayItemFinishedPlaybackEventArgs : EventArgs
    {
        Play p0;
        int p1;
        Java.Lang.Exception p2;
        public PlayItemFinishedPlaybackEventArgs(Play p0, int p1, Java.Lang.Exception p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        public Play P0 => p0;

        public int P1 => p1;

        public Java.Lang.Exception P2 => p2;
    }

    public class PlayItemReadyForPlaybackEventArgs : EventArgs
    {
        Play p0;
        public PlayItemReadyForPlaybackEventArgs(Play p0)
        {
            this.p0 = p0;
        }

        public Play P0 => p0;
    }

    public class MixingAudioPlayerPlayerStateChangedEventArgs : EventArgs
    {
        State p0;

        public MixingAudioPlayerPlayerStateChangedEventArgs(State p0)
        {
            this.p0 = p0;
        }

        public State P0 => p0;
    }

    public class MixingAudioPlayerProgressUpdateEventArgs : EventArgs
    {
        Play p0;
        float p1;
        float p2;
        /// <summary>
        /// The two floats share a type, so swapping them still compiles but swaps what P1 and P2
        /// return.
        /// </summary>
        public MixingAudioPlayerProgressUpdateEventArgs(Play p0, float p1, float p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        public Play P0 => p0;

        public float P1 => p1;

        public float P2 => p2;
    }
}
