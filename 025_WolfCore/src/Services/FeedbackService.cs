/*
 * Builds a feedback report and submits it either as a Zendesk ticket or as a Jira issue.
 * SendFeedback checks the text and chooses the destination from the user's employee flag. It then
 * builds a one-line subject and a description made of four sections: the feedback text, the
 * authenticated users, device and console details, and links to uploaded logs. The same useZendesk
 * flag is passed through every section builder, so headers are plain titles for Zendesk and "h2."
 * wiki headings for Jira. Send failures are logged and reported as false. Exceptions while the
 * description is being built are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.DeviceInfo;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Zendesk;
using fenreVio.Api.Zendesk.DataObjects;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using Shire.Core.Services;

namespace Wolf.Core.Services
{
    public class FeedbackService : IFeedbackService
    {
        private const string ProjectName = "Wolf";
        private const string FeedbackProjectId = "12000";
        private const string NewLine = "\n";

        private readonly ILocalSettings localSettings;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IAtlassianApiService atlassianApi;
        private readonly IZendeskApiService zendeskApi;
        private readonly AppVersionService appVersionService;
        private readonly ILogFileService logFileService;

        /// <summary>
        /// Every OS other than Android is reported as iOS.
        /// </summary>
        private string Platform => DeviceInfo.Hardware.OS == OperatingSystemType.Android ? "Android" : "iOS";
        private string OSVersion => DeviceInfo.Hardware.OperatingSystem;
        private string AppVersion => appVersionService.AppVersion;

        public FeedbackService(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IAtlassianApiService atlassianApiService, IZendeskApiService zendeskApiService, AppVersionService appVersionService, ILogFileService logFileService)
        {
            this.localSettings = localSettings;
            this.fenrevioApi = fenrevioApi;
            this.atlassianApi = atlassianApiService;
            this.zendeskApi = zendeskApiService;
            this.appVersionService = appVersionService;
            this.logFileService = logFileService;
        }

        /// <summary>
        /// Returns false for blank text or a failed send, and true once the chosen API call
        /// completes. Cancellation is checked once before any work and once after the description
        /// is built. Failures in the user lookup or the log upload happen outside the try block, so
        /// they propagate to the caller instead of returning false.
        /// </summary>
        public async Task<bool> SendFeedback(string feedbackText, User user = null, CancellationToken cancellationToken = default(CancellationToken), string supplementalCrashLogReport = null)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (string.IsNullOrWhiteSpace(feedbackText))
            {
                return false;
            }

            // A null user gives username "anon", an empty email and name "anon". The name also
            // stays "anon" when FullName is an empty string.
            string userName = user?.Username ?? "anon";
            string email = user?.Email ?? string.Empty;
            string name = "anon";
            if (!string.IsNullOrEmpty(user?.FullName))
            {
                name = user?.FullName;
            }

            // Only a user whose IsEmployee is true goes to Jira. A null user is treated as a
            // non-employee and goes to Zendesk.
            bool useZendesk = !(user?.IsEmployee ?? false);

            string subject = BuildFeedbackSubject(userName, feedbackText);
            string description = await BuildFeedbackDescription(userName, feedbackText, useZendesk, supplementalCrashLogReport);

            // This second check means a cancel that arrives during the awaited description build
            // stops the method before anything is sent.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                if (useZendesk)
                {
                    // The ticket's equipment field takes the connected machine's type.
                    await Request.Create(userName, name, email, localSettings?.Console?.ConsoleInfo?.MachineType.ToString(), subject, description, zendeskApi);
                }
                else
                {
                    // The Jira path receives the cancellation token and tags the issue with the
                    // "Employee" label.
                    await Issue.SendFeedback(atlassianApi, ProjectName, subject, description, "1", new List<string>() { "Employee" }, cancellationToken);
                }
            }
            catch (Exception e)
            {
                var service = useZendesk ? "ZenDesk" : "Jira";
                // GetBaseException logs the innermost exception rather than any wrapper around it.
                Log.Error("Api", $"Error sending feedback through {service}", e.GetBaseException());
                return false;
            }

            return true;
        }

        private string BuildFeedbackSubject(string userName, string feedbackText)
        {
            // Takes at most 32 characters, so a 40-character text is cut and "Hi" is kept whole.
            // With user "runner1" and text "Belt slips\nat speed", the subject is "runner1: Belt
            // slips at speed...". Only "\n" is replaced, and the ellipsis is added even when
            // nothing was cut.
            string feedbackVerbatim = feedbackText.Substring(0, Math.Min(32, feedbackText.Length));
            feedbackVerbatim = feedbackVerbatim.Replace(NewLine, " ");
            return userName + ": " + feedbackVerbatim + "...";
        }

        private string SectionHeader(string title, bool useZendesk)
        {
            // For Jira the title gets the "h2. " heading prefix; for Zendesk the title is used as
            // it is.
            return useZendesk ? title : "h2. " + title;
        }

        private string BuildUserFeedbackSection(string feedbackText, bool useZendesk)
        {
            return SectionHeader("User Feedback", useZendesk) + NewLine + feedbackText + NewLine;
        }

        private async Task<string> BuildUserInformationSection(bool useZendesk)
        {
            string userInformationHeader = SectionHeader("User Information", useZendesk);
            // Lists every authenticated user and marks the one whose Id equals
            // CurrentlyAuthenticatedUserId. When the list is empty, only "No Authenticated Users"
            // is written, with no trailing newline.
            List<User> users = await fenrevioApi.GetAuthenticatedUsers();
            var sb = new StringBuilder();
            sb.Append(userInformationHeader).Append(NewLine);
            if (users.Count > 0)
            {
                foreach (User authUser in users)
                {
                    sb.Append("- ID: ").Append(authUser.Id).Append(NewLine);
                    sb.Append("- Currently Authenticated: ").Append(fenrevioApi.CurrentlyAuthenticatedUserId == authUser.Id).Append(NewLine);
                    sb.Append("- Username: ").Append(authUser.Username).Append(NewLine);
                    sb.Append("- First Name: ").Append(authUser.Firstname).Append(NewLine);
                    sb.Append("- Last Name: ").Append(authUser.Lastname).Append(NewLine);
                    sb.Append("- Email: ").Append(authUser.Email).Append(NewLine);
                    sb.Append("- Gender: ").Append(authUser.Gender).Append(NewLine);
                    sb.Append("- Locale: ").Append(authUser.Locale).Append(NewLine);
                    sb.Append("- Timezone: ").Append(authUser.Timezone).Append(NewLine);
                    sb.Append("- Units: ").Append(authUser.Units).Append(NewLine);
                    sb.Append("- Premium: ").Append(authUser.Premium).Append(NewLine);
                }
            }
            else
            {
                sb.Append("No Authenticated Users");
            }

            return sb.ToString();
        }

        private string BuildSystemInformationSection(bool useZendesk)
        {
            string systemInformationHeader = SectionHeader("System Information", useZendesk);
            var sb = new StringBuilder();
            sb.Append(systemInformationHeader).Append(NewLine);
            sb.Append("- Platform: ").Append(Platform).Append(NewLine);
            sb.Append("- OS Version: ").Append(OSVersion).Append(NewLine);
            sb.Append("- App Version: ").Append(AppVersion).Append(NewLine);
            // Sizes are written as "WIDTHxHEIGHT" from the values stored in local settings.
            sb.Append("- Screen Size: ").Append(localSettings.ScreenWidth).Append("x").Append(localSettings.ScreenHeight).Append(NewLine);
            sb.Append("- Pixel Screen Size: ").Append(localSettings.PixelScreenWidth).Append("x").Append(localSettings.PixelScreenHeight).Append(NewLine);
            sb.Append("- Screen Pixel Density: ").Append(localSettings.ScreenPixelDensity).Append(NewLine);
            sb.Append(NewLine);

            // The console block is written only when console info is available; otherwise a single
            // "Not connected" line is written.
            Pelrenia.Core.Console.IConsoleInfo consoleInfo = localSettings?.Console?.ConsoleInfo;
            if (consoleInfo != null)
            {
                sb.Append("Console Information: ").Append(NewLine);
                sb.Append("- Model: ").Append(consoleInfo.ModelNumber).Append(NewLine);
                // The part number comes from local settings and gets " (spoofed)" appended when a
                // spoofed software number is set.
                sb.Append("- PartNumber: ").Append(localSettings.SoftwareNumber).Append(localSettings.SpoofedSoftwareNumber != null ? " (spoofed)" : "").Append(NewLine);
                sb.Append("- IsClub: ").Append(consoleInfo.IsClubUnit).Append(NewLine);
                sb.Append("- Brainboard Software Version: ").Append(consoleInfo.SoftwareVersion).Append(NewLine);
                sb.Append("- Hardware Version: ").Append(consoleInfo.HardwareVersion).Append(NewLine);
                sb.Append("- Machine Type: ").Append(consoleInfo.MachineType).Append(NewLine);
                sb.Append("- Serial Number: ").Append(consoleInfo.SerialNumber).Append(NewLine);
                sb.Append("- MasterLibVersion: ").Append(consoleInfo.MasterLibraryVersion).Append(NewLine);
                sb.Append("- MasterLibBuild: ").Append(consoleInfo.MasterLibraryBuild).Append(NewLine);
                sb.Append("- System Units: ").Append(consoleInfo.SystemUnits).Append(NewLine);
            }
            else
            {
                sb.Append("Not connected to a console").Append(NewLine);
            }

            return sb.ToString();
        }

        private async Task<string> BuildLogsSection(string userName, bool useZendesk, string supplementalCrashLogReport = null)
        {
            // Builds a log key per user per UTC day, in the pattern
            // "wolf_feedback/{userName}_yyyyMMdd/", so repeated feedback from the same user on the
            // same UTC day uses the same key.
            var date = DateTime.UtcNow.ToString("yyyyMMdd");
            var logName = $"wolf_feedback/{userName}_{date}/";
            // Names one extra log file to pass to the upload, along with any supplemental crash
            // report.
            var additionalLogs = new List<string>
            {
                "FitProBytes.txt"
            };

            var logsSection = await this.logFileService.UploadLogsToS3AndCreateDescription(logName, supplementalCrashLogReport, additionalLogs);
            // Turns literal backslash-n sequences in the returned description into real newlines.
            logsSection = logsSection?.Replace("\\n", NewLine);

            string logsHeader = SectionHeader("Logs", useZendesk);
            var sb = new StringBuilder();
            sb.Append(logsHeader).Append(NewLine);
            if (useZendesk)
            {
                // Strips every ".txt" in the section, not just in URLs; a null upload result
                // stays null.
                logsSection = logsSection?.Replace(".txt", "");
                sb.Append("NOTE: Following URLs are missing .txt extensions due to Zendesk API bug").Append(NewLine);
            }
            // Appending null adds nothing, so a null upload result leaves only the header and, for
            // Zendesk, the note.
            sb.Append(logsSection);

            return sb.ToString();
        }

        private async Task<string> BuildFeedbackDescription(string userName, string feedbackText, bool useZendesk, string supplementalCrashLogReport = null)
        {
            string userFeedbackSection = BuildUserFeedbackSection(feedbackText, useZendesk);
            // The two async sections are started without awaiting, so the user lookup and the log
            // upload run at the same time while the synchronous sections are built.
            Task<string> userInformationSectionTask = BuildUserInformationSection(useZendesk);
            string systemInformationSection = BuildSystemInformationSection(useZendesk);
            Task<string> logsSectionTask = BuildLogsSection(userName, useZendesk, supplementalCrashLogReport);
            
            await Task.WhenAll(userInformationSectionTask, logsSectionTask);

            // Both tasks have already completed after WhenAll, so Result does not block. The
            // sections are joined by blank lines in this order: feedback, users, system, logs.
            return userFeedbackSection + NewLine + NewLine + userInformationSectionTask.Result + NewLine + NewLine + systemInformationSection + NewLine + NewLine + logsSectionTask.Result;
        }
    }
}
