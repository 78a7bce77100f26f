/*
 * Reports whether the app is alive, MvvmCross setup finished, and ILocalSettings can be resolved.
 */
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Wolf.Core.Services;

namespace Wolf.Android.Ipc
{
    public static class IpcMethodsHelper
    {
        public static bool IsMvxSetup => Setup.AppIsAlive && Setup.MvxSetupComplete.Value && Mvx.TryResolve(out ILocalSettings _);
    }
}
