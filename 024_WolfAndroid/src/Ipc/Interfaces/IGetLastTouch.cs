/*
 * Asynchronous contract that returns the DateTime of the last touch.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface IGetLastTouch
    {
        Task<DateTime> GetLastTouchAsync();
    }
}
