/*
 * Holds the outcome of a workout level request. A scale change carries a step delta derived from
 * the response's scale name, a pause flag and a reason; the other outcomes are a bare Error,
 * ActivePulseDisabled or NoChange, each with an empty reason. Pending and TriggerPause can be
 * changed after creation.
 */
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway.DataObjects;
using Shire.Core.Api;
using System;
using System.Collections.Generic;

namespace Shire.Core.Services.Playback.ChangeLevel
{
    public class WorkoutLevelUpdate
    {
        public Boolean Pending { get; set; }
        public Workout.Control.ControlType ControlType { get; }
        public WorkoutLevelChange Change { get; }
        public Int32 DeltaScale { get; }
        public IReadOnlyDictionary<String, Object> ReasonForChange { get; }
        public Boolean TriggerPause { get; set; }

        /// <summary>
        /// ControlType is not assigned by either constructor, so it keeps its default value.
        /// </summary>
        private WorkoutLevelUpdate(WorkoutLevelChange change, Dictionary<String, Object> reason)
        {
            Change = change;
            // A null reason becomes an empty dictionary, so ReasonForChange is never null.
            ReasonForChange = reason ?? new Dictionary<String, Object>();
        }

        private WorkoutLevelUpdate(Int32 deltaScale, Boolean triggerPause, Dictionary<String, Object> reason)
        {
            DeltaScale = deltaScale;
            Change = WorkoutLevelChange.ScaleChange;
            TriggerPause = triggerPause;
            ReasonForChange = reason ?? new Dictionary<String, Object>();
        }

        public static WorkoutLevelUpdate CreateWithResponse(WorkoutScaleResponse response)
        {
            // DeltaScale is the level that ScaledConverterHelper.ScaleNameToLevel maps from
            // response.Scale, and Change is fixed to ScaleChange.
            return new WorkoutLevelUpdate(((ScaledConverterHelper.ScaleNameToLevel(response.Scale))) , response.TriggerPause, response.Reason);
        }

        public static WorkoutLevelUpdate CreateWithError()
        {
            return new WorkoutLevelUpdate(WorkoutLevelChange.Error, null);
        }

        public static WorkoutLevelUpdate CreateWithActivePulseDisabled()
        {
            return new WorkoutLevelUpdate(WorkoutLevelChange.ActivePulseDisabled, null);
        }

        public static WorkoutLevelUpdate CreateWithNoChange()
        {
            return new WorkoutLevelUpdate(WorkoutLevelChange.NoChange, null);
        }
    }
}
