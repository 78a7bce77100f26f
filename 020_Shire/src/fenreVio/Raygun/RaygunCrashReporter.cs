using System;
using System.Collections;
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.CrashReporter;
using fenreVio.Files;
using fenreVio.Logger.Files;
using Shire.Core.Analytics;

namespace fenreVio.Raygun
{
    /// <summary>
    /// The crash reporter that sends its reports through the Raygun client: the client is initialised with the
    /// API environment's Raygun id (again when the environment changes), the signed-in user is bound to it, and
    /// each report goes out in the background with the branch and version it was made on.
    /// </summary>
    public class RaygunCrashReporter : BaseCrashReporter
    {
        readonly IRaygunClient raygun;
        protected readonly ICoreAnalytics analytics;
        readonly string branchId;
        readonly string version;
        IDisposable whenEnvironmentChangedSub;

        public RaygunCrashReporter(IRaygunClient raygun, IFenrevioApiService fenrevioApiService, ILogFileService logFileService, IFileService fileService, bool isDebugMode)
            : this(raygun, fenrevioApiService, logFileService, fileService, null, null, null, isDebugMode)
        {
        }

        public RaygunCrashReporter(IRaygunClient raygun, IFenrevioApiService fenrevioApiService, ILogFileService logFileService, IFileService fileService,
                                   ICoreAnalytics analytics, string branchId, string version, bool isDebugMode)
            : base(fenrevioApiService, logFileService, fileService, isDebugMode)
        {
            this.raygun = raygun;
            this.analytics = analytics;
            this.branchId = branchId;
            this.version = version;
            raygun.Initialize(fenrevioApiService.Environment?.RaygunId);
            whenEnvironmentChangedSub = fenrevioApiService.WhenApiEnvironmentChanged?.Subscribe(environment => raygun.Initialize(environment?.RaygunId));
            Initialize();
        }

        protected override void OnUserChanged(User user)
        {
            raygun.UpdateUserInfo(user.Username, user.FullName, user.Email);
        }

        protected override void SendInBackground(Exception exception, IList<string> tags, IDictionary customData)
        {
            if (branchId != null && !customData.Contains("branchId"))
                customData["branchId"] = branchId;
            if (version != null && !customData.Contains("version"))
                customData["version"] = version;
            raygun.SendInBackground(exception, tags, customData);
        }

        public override void Dispose()
        {
            whenEnvironmentChangedSub?.Dispose();
            base.Dispose();
        }
    }
}
