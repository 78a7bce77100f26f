/*
 * Buffers pending chart changes from a BaseChartMetric: added points, removed points and replaced
 * pairs each go into their own list. A semaphore with a count of one guards these lists.
 * LockUpdates and UnlockUpdates take that same semaphore, so enqueuing and the metric's rebuilds
 * never overlap. The lists are protected for subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Services.Charts;
using Shire.Core.Util;

namespace Shire.Core.Charts
{
    public class BaseDataThreadConsolidator : IDisposable
    {
        protected class ReplaceDataContainer
        {
            public readonly List<Tuple<double, double>> OldData;
            public readonly List<Tuple<double, double>> NewData;
            public ReplaceDataContainer(IList oldData, IList newData)
            {
                // Copying at construction freezes the items, so later changes to the event's lists
                // do not alter the queued replacement. Any item that is not a Tuple<double,
                // double> throws here.
                OldData = new List<Tuple<double, double>>(oldData.Cast<Tuple<double, double>>());
                NewData = new List<Tuple<double, double>>(newData.Cast<Tuple<double, double>>());
            }
        }

        protected BaseChartMetric parent;
        protected readonly List<Tuple<double, double>> AddList;
        protected readonly List<Tuple<double, double>> RemoveList;
        protected readonly List<ReplaceDataContainer> ReplaceList;
        protected readonly SemaphoreSlim dataIntegrityLock;
        protected readonly SemaphoreSlim dataProcessingLock;
        /// <summary>
        /// Resolved when the object is created, so the MvvmCross IoC container must already have a
        /// dispatcher registered or construction fails.
        /// </summary>
        protected readonly IMvxMainThreadDispatcher dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();

        public IChartAxisScaler Scaler { get; set; }

        public BaseDataThreadConsolidator(BaseChartMetric parent)
        {
            this.parent = parent;
            // An initial count of one makes each semaphore act as a mutual-exclusion lock.
            dataIntegrityLock = new SemaphoreSlim(1);
            dataProcessingLock = new SemaphoreSlim(1);
            AddList = new List<Tuple<double, double>>();
            RemoveList = new List<Tuple<double, double>>();
            ReplaceList = new List<ReplaceDataContainer>();
        }

        public virtual void Dispose()
        {
            AddList.Clear();
            RemoveList.Clear();
            ReplaceList.Clear();
            parent = null;
            Scaler = null;
        }

        public async Task LockUpdates()
        {
            // Waits asynchronously, so a rebuild can hold the lock across awaits without blocking
            // its thread. Each call must be paired with UnlockUpdates.
            await dataIntegrityLock.WaitAsync();
        }

        public void UnlockUpdates()
        {
            dataIntegrityLock.Release();
        }

        public void AddData(IList newData)
        {
            // This is a synchronous wait: the thread raising the collection event blocks while a
            // rebuild holds the lock.
            dataIntegrityLock.Wait();
            foreach (var entry in newData)
            {
                // Each entry is cast, so an item that is not a tuple throws InvalidCastException.
                AddList.Add((Tuple<double, double>)entry);
            }
            dataIntegrityLock.Release();
        }

        public void RemoveData(IList oldData)
        {
            dataIntegrityLock.Wait();
            foreach (var entry in oldData)
            {
                RemoveList.Add((Tuple<double, double>)entry);
            }
            dataIntegrityLock.Release();
        }

        public void ReplaceData(IList oldData, IList newData)
        {
            dataIntegrityLock.Wait();
            ReplaceList.Add(new ReplaceDataContainer(oldData, newData));
            dataIntegrityLock.Release();
        }
    }
}
