/*
 * Answers an IPC request with a JSON object holding the signed-in user's name, email, billing
 * address, premium status and the current value of every known feature flag. The request payload
 * is ignored. If MvvmCross is not set up, the API service cannot be resolved, or its current user
 * is not a User, the reply carries empty data and an error message. Feature flags are read
 * separately, and an unresolvable flag manager yields an empty list rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Android.Ipc;
using Shire.Core.Services;
using Wolf.Core.Resources;

namespace Wolf.Android.Ipc.Methods
{
    [IpcMethod]
    public class GetUserInfo : BaseIpcMethod
    {
        /// <summary>
        /// Json.NET serializes this shape, so the property names become the JSON keys. Every string
        /// field is filled with an empty string when the user value is null, so each key is always
        /// present.
        /// </summary>
        private class MinimumUserInfo
        {
            public string Email { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string Zip { get; set; }
            public string Address { get; set; }
            public bool IsPremium { get; set; }
            public List<UserInfoFlag> LaunchDarklyFlags { get; set; }
        }

        /// <summary>
        /// One flag entry. The value is always text, whatever the flag's type.
        /// </summary>
        private class UserInfoFlag
        {
            public string Key { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Read once, when the class is first initialized. Later changes to Setup.AppIsAlive are
        /// not seen by this method.
        /// </summary>
        private static readonly bool appIsAlive = Setup.AppIsAlive;

        public GetUserInfo(IpcObject ipcObject) : base(ipcObject) { }

        /// <summary>
        /// True only when the app was not already alive at the moment the type was initialized.
        /// </summary>
        public override bool ShouldKillProcessWhenDone => !appIsAlive;

        /// <summary>
        /// Accepts any payload, because nothing in it is used.
        /// </summary>
        protected override bool DeserializeDataJson(string json)
        {
            return true;
        }

        protected override Task<IpcObject> Execute(IpcObject ipcObject)
        {
            // The checks short-circuit in order, so Mvx is only queried once setup is done, and
            // the pattern match also rejects a null user.
            if (IpcMethodsHelper.IsMvxSetup &&
                Mvx.TryResolve(out IFenrevioApiService apiService) &&
                apiService.CurrentlyAuthenticatedUser is User user)
            {
                var minInfo = new MinimumUserInfo
                {
                    Email = user.Email ?? string.Empty,
                    FirstName = user.Firstname ?? string.Empty,
                    LastName = user.Lastname ?? string.Empty,
                    City = user.Billing?.City ?? string.Empty,
                    State = user.Billing?.State ?? string.Empty,
                    Zip = user.Billing?.Zip ?? string.Empty,
                    Address = user.Billing?.Address ?? string.Empty,
                    IsPremium = user.Premium ?? false,
                    LaunchDarklyFlags = GetFeatureFlags()
                };
                ipcObject.Data = JsonConvert.SerializeObject(minInfo);
            }
            else
            {
                ipcObject.Data = "";
                ipcObject.Error = "No currently authenticated user found";
            }

            // All the work is synchronous, so an already completed task is returned.
            return Task.FromResult(ipcObject);
        }

        /// <summary>
        /// Walks every flag in FeatureFlagsExtensions.AllFlags. The key is the LaunchDarkly key, or
        /// the enum name when that key is null. Booleans become "True" or "False" and ints their
        /// decimal text. Flag types not named in the switch are skipped.
        /// </summary>
        private List<UserInfoFlag> GetFeatureFlags()
        {
            IReadOnlyList<FeatureFlags> flags = FeatureFlagsExtensions.AllFlags;
            var flagsList = new List<UserInfoFlag>();

            if (IpcMethodsHelper.IsMvxSetup &&
                Mvx.TryResolve<IFeatureFlagManager>(out IFeatureFlagManager flagManager))
            {
                var manager = flagManager;
                foreach (FeatureFlags flag in flags)
                {
                    switch (flag.GetFlagType())
                    {
                        case FeatureFlagType.Boolean:
                            flagsList.Add(
                                new UserInfoFlag
                                {
                                    Key = flag.GetLaunchDarklyKey() ?? flag.ToString(),
                                    Value = manager.IsFeatureEnabled(flag).ToString()
                                } );
                            break;
                        case FeatureFlagType.Int:
                            flagsList.Add( new UserInfoFlag
                            {
                                Key = flag.GetLaunchDarklyKey() ?? flag.ToString(),
                                Value = manager.GetInt(flag).ToString()
                            } );
                            break;
                        // String and Json flags share a branch. A JSON value is kept as raw text,
                        // so it ends up escaped as a string inside the serialized reply.
                        case FeatureFlagType.String:
                        case FeatureFlagType.Json:
                            flagsList.Add(new UserInfoFlag
                            {
                                Key = flag.GetLaunchDarklyKey() ?? flag.ToString(),
                                Value = manager.GetString(flag)
                            } );
                            break;
                    }
                }
            }

            return flagsList;
        }
    }
}
