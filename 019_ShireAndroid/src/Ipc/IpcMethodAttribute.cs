using System;

namespace Shire.Android.Ipc
{
    /// <summary>
    /// Marks a BaseIpcMethod that the IpcService runs for the IpcObject of the same name as the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class IpcMethodAttribute : Attribute
    {
    }
}
