/*
 * Creates, fetches and logs timed events by key, optionally with a property dictionary, and adds
 * workout properties to an event. InitFeatureGatingSubscription takes the feature flag manager and
 * the analytics service.
 */
using Shire.Core.Analytics;
using Shire.Core.Services;
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Util.Events
{
    public interface IEventService
    {
        void InitFeatureGatingSubscription(IFeatureFlagManager featureFlagManager, ICoreAnalytics coreAnalytics);
        Task<TimedEvent> CreateAsync(string key, Dictionary<string, object> properties = null);
        Task LogAsync(string key);
        Task LogAsync(TimedEvent timedEvent);
        Task<TimedEvent> FetchEvent(string key);
        void AddWorkoutProperties(TimedEvent timedEvent, Workout workout);
    }
}
