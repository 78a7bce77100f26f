/*
 * Exception that carries only a message, declared for IPC code.
 */
using System;

namespace Shire.Android.Ipc
{
    public class IpcException : Exception
    {
        public IpcException(string msg) : base(msg)
        { }
    }
}
