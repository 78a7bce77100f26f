using System;
using Android.Runtime;
using MvvmCross.Droid.Support.V4;

namespace Shire.Android.ShireMvx.MvxBaseModified
{
    /// <summary>
    /// The MvvmCross fragment activity every screen of the framework derives from: its binding context, its view
    /// model loaded from the request in its intent, and the lifecycle (create, start, resume, pause, stop, destroy)
    /// reported to MvvmCross as its subclasses override it.
    /// </summary>
    public abstract class ShireMvxFragmentActivity : MvxFragmentActivity
    {
        protected ShireMvxFragmentActivity()
        {
        }

        protected ShireMvxFragmentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
