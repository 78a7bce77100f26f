/*
 * Extension that gives true only for Available, Idle or Stopped; Playing, Stalled, Unavailable and
 * Uninitialized give false.
 */
using System;
using System.Linq;

namespace Shire.Core.Music.FeedFm
{
    public static class SimulcastStateHelper
    {
        public static bool IsReadyToPlay(this SimulcastState simulcastState)
        {
            return new[] { SimulcastState.Available, SimulcastState.Idle, SimulcastState.Stopped }.Contains(simulcastState);
        }
    }
}
