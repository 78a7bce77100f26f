using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Shire.Core.Services.Competition;

namespace Wolf.Core.Services.WebView
{
    public class WebViewLeaderboardProvider : BaseWebViewDataProvider, IWebViewLeaderboardProvider
    {
        /// <summary>
        /// The keys below are matched against the URI host in GetData and listed by
        /// GetAllSupportedKeys, so a key added here needs an entry in both places; each of the nine
        /// listed keys currently has a case.
        /// </summary>
        private const string SchemeString = "leaderboard";
        private const string CohortCountString = "cohortcount";
        private const string CohortUserIdString = "cohortuserid";
        private const string CohortNameString = "cohortname";
        private const string CohortGenderString = "cohortgender";
        private const string CohortAgeString = "cohortage";
        private const string CohortTypeString = "cohorttype";
        private const string CohortDistanceString = "cohortdistance";
        private const string CohortAvatarUrlString = "cohortavatarurl";
        private const string CohortAllString = "cohortall";

        private readonly INativeCompetitionDatabase nativeCompetitionDatabase;
  
        public override string Scheme => SchemeString;

        public WebViewLeaderboardProvider(INativeCompetitionDatabase nativeCompetitionDatabase)
        {
            this.nativeCompetitionDatabase = nativeCompetitionDatabase;
        }

        public override string[] GetAllSupportedKeys()
        {
            return new[]
            {
                CohortCountString, 
                CohortUserIdString, 
                CohortNameString, 
                CohortTypeString, 
                CohortGenderString, 
                CohortAgeString,
                CohortDistanceString,
                CohortAvatarUrlString,
                CohortAllString
            };
        }

        /// <summary>
        /// This method is marked async but never awaits, so it completes synchronously. Any
        /// exception from the getters, ToIndex or the default case reaches the caller through the
        /// returned task rather than being thrown at the call itself.
        /// </summary>
        public override async Task<string> GetData(Uri uri)
        {
            // These are the path segments after the host, with empty segments dropped. For
            // example, "/2/" yields ["2"], while a bare "/" yields an empty array that ToIndex
            // then rejects.
            string [] paramsArray = uri.PathAndQuery.TrimStart('/').Split('/', StringSplitOptions.RemoveEmptyEntries);

            switch (uri.Host)
            {
                case CohortCountString:
                    // The count needs no index, so any path segments are ignored for this key.
                    return $"{nativeCompetitionDatabase.Cohorts.Count}";
                case CohortUserIdString:
                    return GetCohortUserIdString(paramsArray);
                case CohortNameString:
                    return GetCohortNameString(paramsArray);
                case CohortGenderString:
                    return GetCohortGenderString(paramsArray);
                case CohortAgeString:
                    return GetCohortAgeString(paramsArray);
                case CohortTypeString:
                    return GetCohortTypeString(paramsArray);
                case CohortDistanceString:
                    return GetCohortDistanceString(paramsArray);
                case CohortAvatarUrlString:
                    return GetCohortAvatarUrlString(paramsArray);
                case CohortAllString:
                    return GetCohortAllString();
                default:
                    throw new KeyNotSupportedException();
            }
        }

        private string GetCohortUserIdString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  return nativeCompetitionDatabase.Cohorts[index].UserId;
              }
        
              private string GetCohortNameString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  return nativeCompetitionDatabase.Cohorts[index].Name;
              }
        
              private string GetCohortGenderString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  return nativeCompetitionDatabase.Cohorts[index].Gender;
              }
        
              private string GetCohortAgeString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  return $"{nativeCompetitionDatabase.Cohorts[index].Age}";
              }
        
              private string GetCohortTypeString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  return nativeCompetitionDatabase.Cohorts[index].Type.ToString();
              }
        
              private string GetCohortDistanceString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  // Last throws InvalidOperationException when this participant's distance series
                  // is empty.
                  double distance = nativeCompetitionDatabase.Cohorts[index].Stats.Distance.Last().Value;
                  // The "0.0" format rounds to one decimal in the current culture, so 12.34
                  // becomes "12.3", or "12,3" under a culture that uses a decimal comma.
                  return $"{distance:0.0}";
              }
        
              private string GetCohortAvatarUrlString(string[] paramsArray)
              {
                  int index = paramsArray.ToIndex();
                  return nativeCompetitionDatabase.Cohorts[index].AvatarUrl;
              }
        
              /// <summary>
              /// Builds one JSON document from the same list the index-based keys read, shaped like
              /// {"cohortCount":3,"currentUser":{...},"trainer":{...},"challengers":[...]}.
              /// </summary>
              private string GetCohortAllString()
              {
                  int count = nativeCompetitionDatabase.Cohorts.Count;
                  // Only the first participant of each of these two types is taken, so any further
                  // Trainer or You entries are left out. When none matches, FirstOrDefault yields
                  // null, and that null is what the extension call receives.
                  object trainer = nativeCompetitionDatabase.Cohorts.FirstOrDefault(c => c.Type == ParticipantType.Trainer).PostWorkoutParticipantClean();
                  object currentUser = nativeCompetitionDatabase.Cohorts.FirstOrDefault(c => c.Type == ParticipantType.You).PostWorkoutParticipantClean();
                  // The challengers value is a lazy projection over the FindAll result, so
                  // PostWorkoutParticipantClean runs on each challenger only while JsonConvert
                  // enumerates it during serialization.
                  IEnumerable<object> challengers = nativeCompetitionDatabase.Cohorts.FindAll(c => c.Type == ParticipantType.Other).Select(c => c.PostWorkoutParticipantClean());

                  // The dictionary keys become the JSON property names and are independent of the
                  // URI key constants above.
                  Dictionary<string, object> dict = new Dictionary<string, object>()
                  {
                      { "cohortCount", count },
                      { "currentUser", currentUser },
                      { "trainer", trainer },
                      { "challengers", challengers }
                  };

                  return JsonConvert.SerializeObject(dict);
              }
    }

    /// <summary>
    /// Holds ToIndex, which converts the path into an index for every per-participant getter above.
    /// </summary>
    public static class Extensions
    {
        private const string CohortIndexNotFoundExceptionMessage = "WebView Leaderboard Provider: Cohort Index not found";

        /// <summary>
        /// Accepts exactly one path segment and parses it with int.Parse. For example, "3" gives 3,
        /// "abc" throws FormatException and a value beyond int range throws OverflowException. Zero
        /// segments, or several as in "/1/2", throw KeyNotSupportedException. The result is not
        /// range-checked here, so a negative or too-large number fails later at the list indexer.
        /// </summary>
        public static int ToIndex(this string[] paramsArray)
        {
            if (paramsArray.Length == 1)
            {
                return int.Parse(paramsArray[0]);
            }
                
            throw new KeyNotSupportedException(CohortIndexNotFoundExceptionMessage);
        }   
    }
}
