/*
 * Builds the other competitors for a workout. It fetches the workout's cohort, looks up the
 * matching Tron profiles in one batch, and turns each matched cohort user into a participant whose
 * linear distance segments are expanded into one point per second. Cohort users with no matching
 * Tron profile are dropped. Any failure is logged and the method returns whatever participants
 * were built up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Shire.Core.Api.FenreVio.DataObjects;
using static Shire.Core.Api.FenreVio.DataObjects.CohortMetric;
using Workout = fenreVio.Api.DataObjects.Workout;
using Shire.Core.Util;

namespace Shire.Core.Services.Competition
{
    public class CompetitionCohortRetriever : ICompetitionCohortRetriever
    {
        private readonly IFenrevioApiService api;
        public CompetitionCohortRetriever(IFenrevioApiService api)
        {
            this.api = api;
        }

        public async Task<List<CompetitionParticipant>> GetCompetitionCohort(Workout workout)
        {
            var dudes = new List<CompetitionParticipant>();
            try
            {
                var cohort = await Cohort.GetCohort(api, workout.Id);
                var userIds = cohort.Users.Select(x => x.UserId).ToList();
                var tronUsers = await Tron.GetTronUsers(api, userIds);
                foreach (var cohortUser in cohort.Users)
                {
                    // The first Tron whose Id equals the cohort user's id is used.
                    var tron = tronUsers.FirstOrDefault(x => x.Id.Equals(cohortUser.UserId));
                    if (tron != null)
                    {
                        var dude = cohortUser.ToParticipant(workout.TargetValue, tron);
                        dudes.Add(dude);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Cohort", $"Unable to get cohort users: {e}");
            }


            return dudes;
        }
    }

    public static class CohortExtensions
    {
        public static CompetitionParticipant ToParticipant(this CohortUser cohortUser, double targetValue, Tron tron)
        {
            var stats = cohortUser.ConvertDistanceToStats(targetValue);
            var participant = new CompetitionParticipant()
            {
                UserId = cohortUser.UserId,
                Name = tron.Name,
                AvatarUrl = tron.Avatar,
                Gender = tron.Gender,
                Age = tron.Age,
                Type = ParticipantType.Other,
                Stats = stats
            };
            return participant;
        }

        public static ParticipantStats ConvertDistanceToStats(this CohortUser cohortUser, double targetValue)
        {
            // Only the first Distance metric is read, and only Linear encoding is expanded; a
            // missing metric or any other encoding gives empty stats.
            var metric = cohortUser.Metrics.FirstOrDefault(x => x.Metric == MetricType.Distance);
            switch (metric?.Encoding)
            {
                case EncodingType.Linear:
                    return metric.Data.LinearDistanceToStatDistance(targetValue);
            }

            return new ParticipantStats();
        }

        public static ParticipantStats LinearDistanceToStatDistance(this List<CohortDistance> cohortDistances, double targetValue)
        {
            var participantStats = new ParticipantStats();

            if (cohortDistances.Count == 0)
            {
                return participantStats;
            }

            // Each segment's Offset is the second it takes effect. Distance rises by Slope each
            // second and is reset to i*Slope+Intercept when a new segment starts, and starting at
            // Intercept minus Slope makes the first step land on the first Intercept. Example with
            // segments (Offset 0, Slope 2, Intercept 10) and (Offset 3, Slope 3, Intercept 1) and
            // targetValue 5: the points are 10, 12, 14, then 3*3+1=10 at second 3, then 13.
            int currentKeyIndex = 0;
            double currentDistance = cohortDistances[0].Value.Intercept - cohortDistances[0].Value.Slope;
            // One point per whole second from 0 while i stays below targetValue, so 4.5 gives five
            // points and zero or less gives none.
            for (int i = 0; i < targetValue; i++)
            {
                // Moves forward at most one segment per second, so a later segment whose Offset
                // has already passed is picked up on the next second.
                if (currentKeyIndex < cohortDistances.Count - 1 && cohortDistances[currentKeyIndex + 1].Offset <= i)
                {
                    currentKeyIndex++;
                    currentDistance = i * cohortDistances[currentKeyIndex].Value.Slope + cohortDistances[currentKeyIndex].Value.Intercept;
                }
                else
                {
                    double mps = cohortDistances[currentKeyIndex].Value.Slope;
                    currentDistance += mps;
                }

                participantStats.Distance.Add(new StatDataPoint(i, currentDistance));
            }

            return participantStats;
        }
    }
}
