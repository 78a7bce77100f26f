/*
 * Two-way bridge with JavaScript. Call sends a method name, with or without string parameters, and
 * CallJavascript is the delegate set for sending script. Expose registers named native handlers:
 * untyped, parameterless, typed with a new()-able class, or async. HandleMessage takes incoming
 * text, and messages received before the view model is shown are kept as delayed calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services
{
    public interface IJavascriptBridge : IDisposable
    {
        string LogTag { get; set; }
        Action<string> CallJavascript { set; }

        List<DelayedMethodCall> NativeMessagesReceivedBeforeViewModelShown { get; }

        void Call(string methodName, IDictionary<string, string> parameters);
        void Call(string methodName);
        void Expose(string methodName, Action<IDictionary<string, string>> methodBody);
        void Expose(string methodName, Action methodBody);
        void Expose<T>(string methodName, Action<T> methodBody) where T : class, new();
        void ExposeTask(string methodName, Func<IDictionary<string, string>, Task> methodBody);

        void HandleMessage(string message);
    }
}
