/*
 * Turns the signed-in user's subscription type into display text, falling back to an
 * unavailable-plan string when the lookup fails.
 */
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Public extension class for viewmodel related extension methods and constants.
    /// </summary>
    public static class SettingsExtensions
    {
        /// <summary>
        /// Built once when the type initializes, so the text values are read at that time; it has
        /// four entries.
        /// </summary>
        private static readonly Dictionary<User.SubscriptionTypes, string> subscriptionTypeToStringMap = new Dictionary<User.SubscriptionTypes, string>
        {
            { User.SubscriptionTypes.CoachPlus, AppStrings.fenrevio_coach_family },
            { User.SubscriptionTypes.Free, AppStrings.free },
            { User.SubscriptionTypes.Premium, AppStrings.fenrevio_coach_individual },
            { User.SubscriptionTypes.PremiumNonEquipment, AppStrings.fenrevio_coach_non_equipment }
        };

        public static string SubscriptionTypeToStringMap(IFenrevioApiService fenrevioApi)
        {
            try
            {
                // A null API, a null user, or a subscription type outside the four mapped keys
                // (KeyNotFoundException) all throw here.
                return subscriptionTypeToStringMap[fenrevioApi.CurrentlyAuthenticatedUser.SubscriptionType];
            }
            catch (System.Exception x)
            {
                Log.Error("Api", "Error trying to find user membership plan", x);
                // Any failure is logged and answered with the unavailable-plan text instead of
                // propagating.
                return AppStrings.membership_plan_unavailable;
            }
        }
    }
}
