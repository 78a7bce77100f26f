// Stands in for Raygun4Net's client (Xamarin.Android). Each message the client sends is posted as JSON to the
// crash-report service's entries address (ApiEndpoint: https://api.raygun.com/entries, or the environment
// variable RAYGUN_ENDPOINT) with the app's key in X-ApiKey; a message the service did not take (no network,
// refused) is kept as a JSON file in the app's folder (LocalApplicationData/Raygun, one file a message) and sent,
// oldest first, when a client is made (the app's next start) or the service takes a message again. Before a message goes, CustomGroupingKey and SendingMessage are raised as the
// library does; a handler may set the grouping key, change the message or cancel it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        public RaygunClient(string apiKey)
        {
            ApiKey = apiKey;
        }

        /// <summary>The client made by Initialize.</summary>
        public static RaygunClient Current { get; private set; }

        public static RaygunClient Initialize(string apiKey)
        {
            Current = new RaygunClient(apiKey);
            Task.Run(Current.SendStoredMessages);
            return Current;
        }

        /// <summary>Where each sent message is written.</summary>
        public static string MessageFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Raygun");

        public string ApiKey { get; }

        public string ApplicationVersion { get; set; }

        public RaygunIdentifierMessage UserInfo { get; set; }

        /// <summary>The activity real-user monitoring follows (pulse events are not sent here).</summary>
        public Android.App.Activity PulseActivity { get; private set; }

        public event EventHandler<RaygunSendingMessageEventArgs> SendingMessage;

        public event EventHandler<RaygunCustomGroupingKeyEventArgs> CustomGroupingKey;

        public void AttachPulse(Android.App.Activity mainActivity)
        {
            PulseActivity = mainActivity;
        }

        public void Send(Exception exception, IList<string> tags = null, IDictionary userCustomData = null)
        {
            var message = BuildMessage(exception, tags, userCustomData);

            var grouping = new RaygunCustomGroupingKeyEventArgs(exception, message);
            CustomGroupingKey?.Invoke(this, grouping);
            if (!string.IsNullOrEmpty(grouping.CustomGroupingKey))
                message.Details.GroupingKey = grouping.CustomGroupingKey;

            var sending = new RaygunSendingMessageEventArgs(message);
            SendingMessage?.Invoke(this, sending);
            if (sending.Cancel)
                return;

            var json = JsonConvert.SerializeObject(message, Formatting.Indented);
            if (Post(json))
            {
                SendStoredMessages();
                return;
            }
            lock (StoreGate)
            {
                Directory.CreateDirectory(MessageFolder);
                var file = Path.Combine(MessageFolder, $"{message.OccurredOn:yyyyMMddTHHmmssfff}-{Guid.NewGuid():N}.json");
                File.WriteAllText(file, json);
            }
        }

        static readonly object StoreGate = new object();

        /// <summary>The kept messages, oldest first, until the service refuses one; each one it takes is deleted.</summary>
        void SendStoredMessages()
        {
            lock (StoreGate)
            {
                if (!Directory.Exists(MessageFolder))
                    return;
                foreach (var file in Directory.GetFiles(MessageFolder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (!Post(File.ReadAllText(file)))
                        return;
                    File.Delete(file);
                }
            }
        }

        bool Post(string json)
        {
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, ApiEndpoint) { Content = new StringContent(json, Encoding.UTF8, "application/json") })
                {
                    request.Headers.Add("X-ApiKey", ApiKey ?? "");
                    using (var response = Http.SendAsync(request).GetAwaiter().GetResult())
                        return response.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException)
            {
            }
            catch (TaskCanceledException)
            {
            }
            return false;
        }

        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>The service's address for new entries.</summary>
        public static string ApiEndpoint { get; set; } = Environment.GetEnvironmentVariable("RAYGUN_ENDPOINT") ?? "https://api.raygun.com/entries";

        public void SendInBackground(Exception exception, IList<string> tags = null, IDictionary userCustomData = null)
        {
            Task.Run(() => Send(exception, tags, userCustomData));
        }

        RaygunMessage BuildMessage(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            return new RaygunMessage
            {
                OccurredOn = DateTime.UtcNow,
                Details = new RaygunMessageDetails
                {
                    MachineName = Environment.MachineName,
                    Version = ApplicationVersion,
                    Error = RaygunErrorMessage.From(exception),
                    Tags = tags?.ToList(),
                    UserCustomData = userCustomData,
                    User = UserInfo,
                },
            };
        }
    }

    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
    }

    public class RaygunMessage
    {
        public DateTime OccurredOn { get; set; }
        public RaygunMessageDetails Details { get; set; }
    }

    public class RaygunMessageDetails
    {
        public string MachineName { get; set; }
        public string GroupingKey { get; set; }
        public string Version { get; set; }
        public RaygunErrorMessage Error { get; set; }
        public IList<string> Tags { get; set; }
        public IDictionary UserCustomData { get; set; }
        public RaygunIdentifierMessage User { get; set; }
    }

    public class RaygunErrorMessage
    {
        public RaygunErrorMessage InnerError { get; set; }
        public string ClassName { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }

        public static RaygunErrorMessage From(Exception exception)
        {
            if (exception == null)
                return null;
            return new RaygunErrorMessage
            {
                ClassName = exception.GetType().FullName,
                Message = $"{exception.GetType().Name}: {exception.Message}",
                StackTrace = exception.StackTrace,
                InnerError = From(exception.InnerException),
            };
        }
    }

    public class RaygunSendingMessageEventArgs : EventArgs
    {
        public RaygunSendingMessageEventArgs(RaygunMessage message)
        {
            Message = message;
        }

        public RaygunMessage Message { get; }

        /// <summary>Set by a handler to keep the message from being sent.</summary>
        public bool Cancel { get; set; }
    }

    public class RaygunCustomGroupingKeyEventArgs : EventArgs
    {
        public RaygunCustomGroupingKeyEventArgs(Exception exception, RaygunMessage message)
        {
            Exception = exception;
            Message = message;
        }

        public Exception Exception { get; }
        public RaygunMessage Message { get; }

        /// <summary>Set by a handler to group this message with others under the key.</summary>
        public string CustomGroupingKey { get; set; }
    }
}
