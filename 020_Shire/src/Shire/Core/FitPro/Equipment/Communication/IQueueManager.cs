/*
 * Runs enqueued ICommItem exchanges in the order they were added, whether passed as a params array
 * or as a sequence. PrimaryDevice can be read or replaced; Shutdown is asynchronous, while Dispose
 * is not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.DataObjects;
using System.Collections.Concurrent;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Equipment.Communication
{
    /// <summary>
    /// put items in the queue, they will be run in order. 
    /// </summary>
    public interface IQueueManager : IDisposable
    {
        DeviceInfo PrimaryDevice { get; set; }
        void Enqueue(params ICommItem[] items);
        void Enqueue(IEnumerable<ICommItem> items);
        Task Shutdown();
    }
}
