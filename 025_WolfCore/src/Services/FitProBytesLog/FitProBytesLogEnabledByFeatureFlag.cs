/*
 * Wraps another bytes logger so that packets are forwarded only while a given feature flag is on.
 * Each LogBytes call queues the packet and then tries to drain the queue. The flag manager is
 * resolved lazily from the Mvx container, and packets stay queued until it resolves. Once it has
 * resolved, a disabled flag discards everything queued. A packet whose forwarding throws gets one
 * more attempt on a later drain, tracked in retriedPackets, and is dropped if that attempt also
 * fails.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using MvvmCross.Platform;
using Shire.Core.Services;
using Pelrenia.Core.Communication.Logging;

namespace Wolf.Core.Services.FitProBytesLog
{
    public class FitProBytesLogEnabledByFeatureFlag : FenreVioProBytesLogger
    {
        private readonly FeatureFlags featureFlag;
        private readonly FenreVioProBytesLogger logger;

        /// <summary>
        /// Holds packets in arrival order until the flag manager is available and the flag is on.
        /// </summary>
        private readonly ConcurrentQueue<(PacketType, byte[])> bytesToLog = new ConcurrentQueue<(PacketType, byte[])>();
        /// <summary>
        /// Keys are byte arrays, which compare by reference, so retries are tracked per array
        /// instance and not per content.
        /// </summary>
        private readonly ConcurrentDictionary<byte[], bool> retriedPackets = new ConcurrentDictionary<byte[], bool>();

        private bool Enabled;

        private IFeatureFlagManager _featureFlagManager;
        private IFeatureFlagManager FeatureFlagManager
        {
            get
            {
                // A null result is not remembered, so resolution is tried again on each access
                // until the container supplies a manager.
                _featureFlagManager = _featureFlagManager ?? GetFeatureFlagManager();
                return _featureFlagManager;
            }
        }

        private IFeatureFlagManager GetFeatureFlagManager()
        {
            return Mvx.TryResolve(out IFeatureFlagManager flagManager) ? flagManager : null;
        }

        public FitProBytesLogEnabledByFeatureFlag(FeatureFlags featureFlag, FenreVioProBytesLogger logger)
        {
            this.featureFlag = featureFlag;
            this.logger = logger;
        }

        public void LogBytes(byte[] bytes, PacketType packetType)
        {
            bytesToLog.Enqueue((packetType, bytes));
            TryLogBytes();
        }

        private void TryLogBytes()
        {
            // A missing flag manager counts as disabled.
            Enabled = FeatureFlagManager?.IsFeatureEnabled(featureFlag) ?? false;

            // Only a resolved manager that reports the flag off clears the queue. Queued packets
            // are discarded, not held for later.
            if (FeatureFlagManager != null && !Enabled)
            {
                bytesToLog.Clear();
                retriedPackets.Clear();
                return;
            }

            // Reached only while the manager is still unresolved; packets stay queued for a later
            // call.
            if (!Enabled)
            {
                return;
            }

            var failedToLog = new List<(PacketType, byte[])>();
            // Packets that fail are set aside and re-queued once after the loop, so a failing logger
            // cannot make this loop spin forever.
            while (!bytesToLog.IsEmpty)
            {
                if (!bytesToLog.TryDequeue(out var pair))
                {
                    break;
                }

                try
                {
                    logger.LogBytes(pair.Item2, pair.Item1);
                    // Clears any retry mark once a previously failed packet finally goes through.
                    retriedPackets.TryRemove(pair.Item2, out _);
                }
                catch (System.Exception e)
                {
                    // A mark that is already present means this is the second failure, so the
                    // packet is logged as dropped and not re-queued.
                    if (retriedPackets.TryRemove(pair.Item2, out _))
                    {
                        var dropMessage = "Failed to log bytes again, packet dropped" + System.Environment.NewLine + e.Message;
                        fenreVio.Logger.Log.Error("FitProBytesLogEnabledByFeatureFlag", dropMessage, e);
                        continue;
                    }

                    // On the first failure the array is marked and set aside for exactly one more
                    // attempt.
                    retriedPackets[pair.Item2] = true;
                    failedToLog.Add(pair);
                    var message = "Failed to log bytes, enqueue to the end of queue" + System.Environment.NewLine + e.Message;
                    fenreVio.Logger.Log.Error("FitProBytesLogEnabledByFeatureFlag", message, e);
                }
            }

            // Set-aside packets are retried only on the next LogBytes call, not again in this
            // drain.
            foreach (var failed in failedToLog)
            {
                bytesToLog.Enqueue(failed);
            }
        }

    }
}
