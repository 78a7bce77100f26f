/*
 * Asynchronously reports the time of the last observed touch.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Interfaces
{
	public interface ILastTouch
	{
        Task<DateTime> GetLastTouchAysnc();
    }
}
