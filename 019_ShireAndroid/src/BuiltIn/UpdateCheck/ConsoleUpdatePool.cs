/*
 * Reports which update pool a console belongs to by starting LDClient for a user keyed on the
 * update's GUID. The user carries the pool, OS version and software number as custom attributes.
 * Each Send builds a new config and user and waits until the client's initialization future
 * completes.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Com.Launchdarkly.Android;
using Java.Util.Concurrent;
using Shire.Core.BuiltIn.UpdateCheck;

namespace Shire.Android.BuiltIn.UpdateCheck
{
    public class ConsoleUpdatePool : IConsoleUpdatePool
    {
        private const string prodLdMobileKey = "YOUR_PROD_LAUNCHDARKLY_MOBILE_KEY";
        private const string testLdMobileKey = "YOUR_TEST_LAUNCHDARKLY_MOBILE_KEY";

        private const string UpdatePoolAttributeKey = "updatePool";
        private const string OSVersionAttributeKey = "osVersion";
        private const string SoftwareNumberAttributeKey = "softwareNumber";

        private global::Android.App.Application application;

        public ConsoleUpdatePool(global::Android.App.Application application)
        {
            this.application = application;
        }

        public async Task Send(UpdateInfo updateInfo, string osVersion = "", int softwareNumber = -1, bool testEnvironment = false)
        {
            // The testEnvironment flag only picks which mobile key the config uses.
            string ldMobileKey = testEnvironment ? testLdMobileKey : prodLdMobileKey;

            var ldConfig = new LDConfig.Builder()
                .SetMobileKey(ldMobileKey)
                .Build();

            // The "D" format gives the GUID as 32 hex digits in hyphen-separated groups.
            var ldUser = new LDUser.Builder(updateInfo.Guid.ToString("D"))
                .Custom(UpdatePoolAttributeKey, updateInfo.Pool.ToString())
                .Custom(OSVersionAttributeKey, osVersion)
                .Custom(SoftwareNumberAttributeKey, $"{softwareNumber}")
                .Build();

            var task = LDClient.Init(application, ldConfig, ldUser);
            await task.GetAsync();
        }
    }
}
