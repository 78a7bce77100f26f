/*
 * Carries a call name and a string key/value body through the MvvmCross messenger for subclasses
 * to publish; disposing empties the body and drops both references.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Plugins.Messenger;

namespace Wolf.Core.MvxMessages
{
    public abstract class BaseWebViewMethodCallMessage : MvxMessage, IDisposable
    {
        public string MethodCallName { get; private set; }

        public IDictionary<string, string> MethodBody { get; private set; }

        protected BaseWebViewMethodCallMessage(object sender, string methodCallName, IDictionary<string, string> methodBody)
            : base(sender)
        {
            MethodCallName = methodCallName;
            MethodBody = methodBody;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                MethodCallName = null;
                // The body is the same dictionary the constructor received, so clearing it also
                // empties it for anyone else holding it; a null body is skipped.
                MethodBody?.Clear();
                MethodBody = null;
            }
        }
    }
}
