// Stands in for the Branch Xamarin SDK: the session is initialised with no link pending (nothing opened
// the app through a link here). Identity, logout and events are kept on this side, as the SDK queues them
// for its server; the identity callbacks answer once the call is done, off the caller's thread.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BranchXamarinSDK
{
    public interface IBranchIdentityInterface
    {
        void IdentitySet(Dictionary<string, object> data);
        void LogoutComplete();
        void IdentityRequestError(BranchError error);
    }

    public class BranchError
    {
        public BranchError(int errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public int ErrorCode { get; }
        public string ErrorMessage { get; }
    }

    public class BranchEvent
    {
        readonly Dictionary<string, string> customData = new Dictionary<string, string>();

        public BranchEvent(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; }

        public IReadOnlyDictionary<string, string> CustomData => customData;

        public void AddCustomData(string key, string value)
        {
            customData[key] = value;
        }
    }

    public class Branch
    {
        static readonly Branch instance = new Branch();

        readonly object sync = new object();
        readonly Dictionary<string, string> requestMetadata = new Dictionary<string, string>();
        readonly List<BranchEvent> events = new List<BranchEvent>();

        public static Branch GetInstance() => instance;

        /// <summary>The identity set for the current user (null when logged out).</summary>
        public string Identity { get; private set; }

        public IReadOnlyList<BranchEvent> SentEvents
        {
            get
            {
                lock (sync)
                    return events.ToArray();
            }
        }

        public void SetRequestMetadata(string key, string value)
        {
            lock (sync)
                requestMetadata[key] = value;
        }

        public void SetIdentity(string user, IBranchIdentityInterface callback)
        {
            if (string.IsNullOrEmpty(user))
            {
                Task.Run(() => callback?.IdentityRequestError(new BranchError(-1, "The identity is empty.")));
                return;
            }
            lock (sync)
                Identity = user;
            Task.Run(() => callback?.IdentitySet(new Dictionary<string, object> { ["identity"] = user }));
        }

        public void Logout(IBranchIdentityInterface callback)
        {
            lock (sync)
                Identity = null;
            Task.Run(() => callback?.LogoutComplete());
        }

        public void SendEvent(BranchEvent branchEvent)
        {
            lock (sync)
                events.Add(branchEvent);
        }
    }
}
