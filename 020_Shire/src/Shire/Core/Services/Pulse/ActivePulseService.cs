/*
 * Wraps the gateway's workout scale check and lets callers inject a scale level or a pause trigger
 * into a result. Injections are written into the last real response instead of calling the
 * gateway, and each one is used once. Until a real response has arrived, injections wait and
 * checks go to the gateway.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.Gateway.DataObjects;

namespace Shire.Core.Services.Pulse
{
    public class ActivePulseService : IActivePulseService
    {
        private readonly IFenrevioApiService fenrevioApiService;

        private InjectScaleLevel injectScaleLevel = InjectScaleLevel.Nope;
        private bool needTriggerPause;
        WorkoutScaleResponse lastResponse;

        /// <summary>
        /// An injection needs a previous response to edit. With none, the gateway is called and
        /// pending injections stay queued.
        /// </summary>
        private bool NeedAnyInjection => lastResponse != null && (injectScaleLevel != InjectScaleLevel.Nope || needTriggerPause);

        public ActivePulseService(IFenrevioApiService fenrevioApiService)
        {
            this.fenrevioApiService = fenrevioApiService;
        }

        public async Task<WorkoutScaleResponse> WorkoutScaleCheck(WorkoutScaleRequest workoutScaleRequest, string logLevel)
        {
            if (NeedAnyInjection)
            {
                // While an injection is pending, the gateway is skipped and this request's
                // contents are ignored.
                return InjectLastResponse();
            }

            var response = await fenrevioApiService.GatewayService
                .WorkoutScaleCheck(workoutScaleRequest, logLevel)
                .ConfigureAwait(false);

            // Kept so later injections have a response to edit.
            lastResponse = response;
            return lastResponse;
        }

        public void InjectScale(InjectScaleLevel scaleLevel)
        {
            injectScaleLevel = scaleLevel;
        }

        public void InjectTriggerPause()
        {
            needTriggerPause = true;
        }

        /// <summary>
        /// Mutates and returns the same stored object, so earlier holders of it see the change.
        /// Each flag is cleared when applied, so the next check goes to the gateway again.
        /// </summary>
        private WorkoutScaleResponse InjectLastResponse()
        {
            if (needTriggerPause)
            {
                needTriggerPause = false;
                lastResponse.TriggerPause = true;
            }

            if (injectScaleLevel != InjectScaleLevel.Nope)
            {
                // A later InjectScale before this point overwrites an earlier one, so only the
                // last level is applied.
                lastResponse.Scale = injectScaleLevel.ToScale();
                injectScaleLevel = InjectScaleLevel.Nope;
            }

            return lastResponse;
        }

        public enum InjectScaleLevel
        {
            Plus1,
            Plus2,
            Minus1,
            Minus2,
            Zero,
            /// <summary>
            /// Means no scale injection is pending.
            /// </summary>
            Nope
        }
    }

    public static class InjectScaleLevelExtensions
    {
        public static string ToScale(this ActivePulseService.InjectScaleLevel lvl)
        {
            switch (lvl)
            {
                case ActivePulseService.InjectScaleLevel.Minus1: return "minus_1";
                case ActivePulseService.InjectScaleLevel.Minus2: return "minus_2";
                case ActivePulseService.InjectScaleLevel.Plus1: return "plus_1";
                case ActivePulseService.InjectScaleLevel.Plus2: return "plus_2";
                case ActivePulseService.InjectScaleLevel.Zero: return "zero";
            }

            // Nope and any other unlisted value map to an empty string.
            return "";
        }
    }
}
