/*
 * Tracks timed analytics events by key. CreateAsync stamps a start time and stores the event,
 * replacing any earlier one with the same key. LogAsync ends the event and posts it to analytics,
 * falling back to a plain track call on an ArgumentException, and then removes it. listSemaphore
 * guards both the pending list and the set of events being sent. Until
 * InitFeatureGatingSubscription supplies the flag manager and analytics, the feature counts as
 * enabled and sends are rescheduled every 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;

using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.CrashReporter;

namespace Shire.Core.Util.Events
{
    public class EventService : IEventService
    {
        /// <summary>
        /// Fallback instance, built on first use only when the MvvmCross container has no
        /// IEventService registered.
        /// </summary>
        private static readonly Lazy<IEventService> _lazyInstance = new Lazy<IEventService>(() => new EventService());

        // We only want the event to send OR fail. Also protecting asynchronous key updates on the TimedEvent.
        private readonly List<TimedEvent> events = new List<TimedEvent>();
        private readonly SemaphoreSlim listSemaphore = new SemaphoreSlim(1);
        // Events whose send has started and not yet finished. Also guarded by listSemaphore.
        private readonly HashSet<TimedEvent> sendingEvents = new HashSet<TimedEvent>();

        private ICoreAnalytics coreAnalytics = null;
        private IFeatureFlagManager featureFlagManager = null;

        /// <summary>
        /// Prefers the container's registration, so a registered service wins over the private
        /// singleton.
        /// </summary>
        public static IEventService Instance
        {
            get
            {
                if (MvvmCross.Platform.Mvx.TryResolve<IEventService>(out IEventService existingInstance))
                {
                    return existingInstance;
                }
                return _lazyInstance.Value;
            }
        }

        private EventService()
        {
        }

        /// <summary>
        /// Both values start null. Until this runs, FeatureEnabled returns true and SendEvent keeps
        /// deferring through RetrySend.
        /// </summary>
        public void InitFeatureGatingSubscription(IFeatureFlagManager featureFlagManager, ICoreAnalytics coreAnalytics)
        {
            this.featureFlagManager = featureFlagManager;
            this.coreAnalytics = coreAnalytics;
        }

        /// <summary>
        /// Returns null when the feature is off, so callers must handle a missing event.
        /// </summary>
        public async Task<TimedEvent> CreateAsync(string key, Dictionary<string, object> properties = null)
        {
            if (!FeatureEnabled())
            {
                return null;
            }

            var timedEvent = new TimedEvent(key, properties);
            await AddEventToList(timedEvent).ConfigureAwait(false);
            return timedEvent;
        }

        public async Task LogAsync(string key)
        {
            // Only an event still in the list is logged. Once a send attempt finishes the event is
            // removed, so a second call does nothing.
            if (await FetchEvent(key).ConfigureAwait(false) is TimedEvent timedEvent)
            {
                await LogAsync(timedEvent).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The semaphore is held only while the event is marked as sending. It is released before
        /// EndEvent and the network call, so the lock is never held across the post.
        /// </summary>
        public async Task LogAsync(TimedEvent timedEvent)
        {
            if (!FeatureEnabled() || timedEvent == null)
            {
                return;
            }

            await listSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                // Add returns false if the same event is already being sent, so a repeated or
                // concurrent log of that event returns at once.
                if (!sendingEvents.Add(timedEvent))
                {
                    return;
                }
            }
            finally
            {
                listSemaphore.Release();
            }

            await timedEvent.EndEvent().ConfigureAwait(false);
            await SendEvent(timedEvent).ConfigureAwait(false);
        }

        /// <summary>
        /// AddEventToList keeps at most one event per key, so FirstOrDefault returns that event or
        /// null.
        /// </summary>
        public async Task<TimedEvent> FetchEvent(string key)
        {
            if (!FeatureEnabled())
            {
                return null;
            }

            try
            {
                await listSemaphore.WaitAsync().ConfigureAwait(false);
                return events.FirstOrDefault(x => x.Key == key);
            }
            finally
            {
                listSemaphore.Release();
            }
        }

        /// <summary>
        /// Properties already on the event win, and workout properties only fill keys that are
        /// still missing.
        /// </summary>
        public void AddWorkoutProperties(TimedEvent timedEvent, Workout workout)
        {
            if (timedEvent == null || workout == null)
            {
                return;
            }

            if (!FeatureEnabled())
            {
                return;
            }

            if (coreAnalytics != null)
            {
                coreAnalytics.WorkoutProperties(workout).DoForEach((x) =>
                {
                    if (!timedEvent.Properties.ContainsKey(x.Key))
                    {
                        timedEvent.Properties[x.Key] = x.Value;
                    }
                });
            }
        }

        private async Task SendEvent(TimedEvent timedEvent)
        {
            if (timedEvent == null)
            {
                return;
            }

            // With no analytics yet, the event stays in both collections and SendEvent is
            // scheduled again in 30 seconds, repeating until analytics is set.
            if (coreAnalytics == null)
            {
                RetrySend(timedEvent);
                return;
            }

            if (!FeatureEnabled())
            {
                return;
            }

            try
            {
                await coreAnalytics.PostEvent(timedEvent.Key, timedEvent.Properties).ConfigureAwait(false);
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException from PostEvent is retried once through Track; any other
                // failure is only logged.
                Log.Trace("Api", $"TimedEvent: Failed adding properties to event: {ex.Message}", ex);
                await TrackEvent(timedEvent).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"TimedEvent: Failed to send event to analytics", ex);
            }

            // Reached after a success or a logged failure. Only this event is removed, so a newer
            // event created under the same key during the send stays pending.
            await ClearEventFromList(timedEvent).ConfigureAwait(false);
        }

        /// <summary>
        /// Failures are logged and swallowed, so SendEvent still goes on to clear the event.
        /// </summary>
        private async Task TrackEvent(TimedEvent timedEvent)
        {
            if (timedEvent == null)
            {
                return;
            }

            try
            {
                await coreAnalytics.Track(timedEvent.Key, timedEvent.Properties).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"TimedEvent: Failed to send event to analytics", ex);
            }
        }

        private void RetrySend(TimedEvent timedEvent)
        {
            if (timedEvent == null)
            {
                return;
            }

            // Take(1) fires once, and each retry that finds analytics still missing schedules its
            // own timer.
            System.Reactive.Linq.Observable.Timer(TimeSpan.FromSeconds(30)).Take(1).SubscribeAsyncWithErrorLogging(async _ =>
            {
                await SendEvent(timedEvent).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// A null flag manager means enabled, while a manager that has no value for the flag means
        /// disabled.
        /// </summary>
        private bool FeatureEnabled()
        {
            return featureFlagManager?.IsFeatureEnabled(FeatureFlags.LoadTimeAnalytics, false) ?? true;
        }

        private async Task AddEventToList(TimedEvent timedEvent)
        {
            if (!FeatureEnabled())
            {
                return;
            }

            if (timedEvent == null)
            {
                return;
            }

            try
            {
                await listSemaphore.WaitAsync().ConfigureAwait(false);
                // An older event under the same key that is still mid-send stays in sendingEvents
                // until its own send clears it by reference.
                events.RemoveAll(x => x.Key == timedEvent.Key); // Clear out any old events with the same key.
                events.Add(timedEvent);
            }
            finally
            {
                listSemaphore.Release();
            }
        }

        /// <summary>
        /// Removes by reference from both collections, so a newer event with the same key is left
        /// alone.
        /// </summary>
        private async Task ClearEventFromList(TimedEvent timedEvent)
        {

            if (timedEvent == null)
            {
                return;
            }

            try
            {
                await listSemaphore.WaitAsync().ConfigureAwait(false);
                events.Remove(timedEvent);
                sendingEvents.Remove(timedEvent);
            }
            finally
            {
                listSemaphore.Release();
            }
        }
    }
}
