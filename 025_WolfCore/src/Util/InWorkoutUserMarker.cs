/*
 * Keeps one map marker per user in step with position updates that arrive as property-change
 * events. Each call either moves the user's existing marker in userMap or adds a new marker. A new
 * marker uses iconBytes when they are given and a default image otherwise. A static semaphore lets
 * only one call run at a time, across all maps and dictionaries.
 */
using fenreVio.Api.Util;
using Shire.Core.Maps;
using System.Threading.Tasks;
using Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;

namespace Wolf.Core.Util
{
	public static class InWorkoutUserMarker
	{
        /// <summary>
        /// Serializes the check-then-add below. Without it, two updates for a new user could both
        /// miss in userMap while AddMarker is awaited, and the second Add would throw on the
        /// duplicate key.
        /// </summary>
        static readonly SemaphoreSlim addMarkerSemaphore = new SemaphoreSlim (1, 1);
        public static async Task UpdateMarker(IMap map, object sender, PropertyChangedEventArgs args, Dictionary<string, IMarker> userMap, bool isLoaded, bool isActive, byte[] iconBytes = null)
        {
            await addMarkerSemaphore.WaitAsync();

            var userUpdate = sender as IUserPositionUpdate;
            if (userUpdate == null || !isLoaded || !isActive || args.PropertyName != nameof(userUpdate.Location))
            {
                //Abort early if:
                // - we don't have a User with an updated Location, or
                // - screen is not loaded and active
                addMarkerSemaphore.Release();
                return;
            }

            try
            {
            if (userMap.ContainsKey(userUpdate.UserId))
            {
                // A known user's marker is moved rather than replaced, so no second marker is
                // created.
                userMap[userUpdate.UserId].Location = userUpdate.Location;
            }
            else
            {
                IMarker marker;

                if (iconBytes == null)
                {
                    marker = await map.AddMarker(
                                       userUpdate.Location,
                                       "https://assets.example/release/assets/updateIcon.png",
                                       true,
                                       0.5f,
                                       1f);
                }
                else
                {
                    marker = await map.AddMarker(
                                      userUpdate.Location,
                                      iconBytes,
                                      true,
                                      0.5f,
                                      0.75f);
                }

                // Added only after AddMarker completes; if it throws, the catch below releases
                // the semaphore.
                userMap.Add(userUpdate.UserId, marker);
            }
            }
            catch
            {
                addMarkerSemaphore.Release();
                throw;
            }

            addMarkerSemaphore.Release();
        }
	}
}
