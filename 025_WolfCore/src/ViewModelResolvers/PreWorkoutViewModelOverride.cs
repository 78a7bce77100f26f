/*
 * When the pre-workout webview is enabled, swaps the pre-workout screen for its webview version
 * and sets its animatedIn and animatedClose presentation values to "false". Otherwise the request
 * passes through unchanged.
 */
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.Services.PreWorkout;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(PreWorkoutViewModel))]
    public class PreWorkoutViewModelOverride : IViewModelOverride
    {
        private readonly IPreWorkoutNavigator preWorkoutNavigator;

        public PreWorkoutViewModelOverride(IPreWorkoutNavigator preWorkoutNavigator)
        {
            this.preWorkoutNavigator = preWorkoutNavigator;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            if (preWorkoutNavigator.IsPreWorkoutWebviewEnabled)
            {
                // Creates the dictionary only when it is absent, so presentation values already
                // present survive. The two keys below are overwritten whatever they held.
                request.PresentationValues = request.PresentationValues ?? new Dictionary<string, string>();
                request.PresentationValues["animatedIn"] = "false";
                request.PresentationValues["animatedClose"] = "false";
                request.ViewModelType = typeof(PreWorkoutWebviewViewModel);
            }

            return request;
        }
    }
}
