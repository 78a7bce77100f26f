/*
 * Routes in-app notifications to one helper per exact notification type; each helper is created on
 * first use and all of them share one subject, which NotificationChanges exposes. Posting checks
 * the suppressed set first. Lookups and dismissals by id walk every helper created so far, while
 * the calls that take a type go straight to that type's helper. The suppressed set and the helper
 * map are each locked on the collection itself, and the walks use a copied list of helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using Shire.Core.InAppNotifications.Helpers;

namespace Shire.Core.Services.InAppNotifications
{
    /// <summary>
    /// Keeps one queue per notification type (coaching, music, follow ... show side by side), each
    /// showing one notification at a time, and publishes every add and remove.
    /// </summary>
    public class InAppNotificationService : IInAppNotificationService
    {
        public const string Tag = "InAppNotification";

        /// <summary>
        /// Handed to every helper that HelperFor creates; NotificationChanges returns this same
        /// subject.
        /// </summary>
        private readonly Subject<(NotificationChangeType type, NotificationData data)> notificationChanges = new Subject<(NotificationChangeType type, NotificationData data)>();
        private readonly Dictionary<Type, IBaseNotificationHelper> helpers = new Dictionary<Type, IBaseNotificationHelper>();

        private readonly HashSet<Type> suppressedTypes = new HashSet<Type>();

        public void Suppress(Type type)
        {
            lock (suppressedTypes)
                suppressedTypes.Add(type);
        }

        public void Unsuppress(Type type)
        {
            lock (suppressedTypes)
                suppressedTypes.Remove(type);
        }

        private bool IsSuppressed(Type type)
        {
            lock (suppressedTypes)
                return suppressedTypes.Contains(type);
        }

        public IObservable<(NotificationChangeType, NotificationData)> NotificationChanges => notificationChanges;

        public bool Exists(string guid) => Get(guid) != null;

        /// <summary>
        /// HelperFor creates a helper when one is missing, so asking about a type never posted
        /// leaves an empty helper in the map.
        /// </summary>
        public bool Exists(Type type) => HelperFor(type).AnyRunning();

        public NotificationData Get(string guid) => AllHelpers().Select(x => x.Get(guid)).FirstOrDefault(x => x != null);

        public TData Get<TData>(string guid) where TData : NotificationData => Get(guid) as TData;

        public void Post(NotificationData notification, bool ignoreSuppressed = false)
        {
            // The match is on exact runtime type, so suppressing a base type does not suppress its
            // subclasses. Passing ignoreSuppressed posts the notification anyway.
            if (IsSuppressed(notification.GetType()) && !ignoreSuppressed)
            {
                Log.Trace(Tag, $"Suppressed notification {notification}");
                return;
            }

            HelperFor(notification.GetType()).Post(notification);
        }

        /// <summary>
        /// With a guid, the walk stops at the first helper whose Dismiss returns true. With null,
        /// every helper's Dismiss is called.
        /// </summary>
        public void Dismiss(string guid = null)
        {
            foreach (var helper in AllHelpers())
            {
                if (helper.Dismiss(guid) && guid != null)
                    return;
            }
        }

        public void Dismiss(Type type) => HelperFor(type).Dismiss();

        public void DismissAll()
        {
            foreach (var helper in AllHelpers())
                helper.DismissAll();
        }

        public void DismissAll(Type type) => HelperFor(type).DismissAll();

        public void Pause(Type type, TimeSpan pausedFor) => HelperFor(type).Pause(pausedFor);

        private IBaseNotificationHelper HelperFor(Type type)
        {
            lock (helpers)
            {
                if (!helpers.TryGetValue(type, out var helper))
                {
                    helper = new QueueNewOnPost(notificationChanges);
                    helpers[type] = helper;
                }

                return helper;
            }
        }

        private List<IBaseNotificationHelper> AllHelpers()
        {
            lock (helpers)
            {
                // The copy lets callers loop without the lock while another thread adds a helper.
                return helpers.Values.ToList();
            }
        }
    }
}
