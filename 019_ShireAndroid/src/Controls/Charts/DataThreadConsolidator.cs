/*
 * Applies queued chart changes from the base class to a LineDataSet on the main thread. Each batch
 * takes dataProcessingLock so batches never overlap. It holds dataIntegrityLock only while copying
 * and clearing a queue, so producers can keep queueing while the copy is drawn. Entries removed
 * during replacement go into a pool and are reused for the new points.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Shire.Core.Charts;
using MikePhil.Charting.Data;
using fenreVio.Logger;

namespace Shire.Android.Controls.Charts
{
    public class DataThreadConsolidator : BaseDataThreadConsolidator
    {
        /// <summary>
        /// Set to null by Dispose, which the replace step checks for.
        /// </summary>
        private ConcurrentBag<Entry> entryObjectPool = new ConcurrentBag<Entry>();
        public DataThreadConsolidator(ChartMetric parent) : base(parent)
        {

        }

        public async Task ApplyDataChanges(LineDataSet set)
        {
            if (set == null)
            {
                return;
            }

            // Removals run first, then additions, then replacements. An empty queue skips its
            // step.
            if (RemoveList.Count > 0)
            {
                await ProcessRemoveData(set).ConfigureAwait(false);
            }

            if (AddList.Count > 0)
            {
                await ProcessAddData(set).ConfigureAwait(false);
            }

            if (ReplaceList.Count > 0)
            {
                await ProcessReplaceData(set).ConfigureAwait(false);
            }
        }

        private async Task ProcessAddData(LineDataSet set)
        {
            await dataProcessingLock.WaitAsync().ConfigureAwait(false);
            await dataIntegrityLock.WaitAsync().ConfigureAwait(false);

            // Copying and then clearing under the integrity lock hands this batch its own list.
            // Anything queued afterwards waits for the next call.
            var addList = new System.Collections.Generic.List<Tuple<double, double>>(AddList);
            AddList.Clear();

            dataIntegrityLock.Release();

            var tcs = new TaskCompletionSource<bool>();

            // The set is changed only inside this main-thread action. Awaiting tcs keeps the
            // processing lock held until the action has finished.
            dispatcher.RequestMainThreadAction(() =>
            {
                foreach (var addData in addList)
                {
                    parent.AdjustXAxisMaxValue(addData.Item1);
                    // X is truncated to int, so 3.7 becomes 3. Y is scaled when a Scaler exists
                    // and left raw otherwise.
                    set.AddEntryOrdered(new Entry((int)addData.Item1, (float)(Scaler?.ScaleValue(addData.Item2) ?? addData.Item2)));
                }

                tcs.SetResult(true);
            });

            await tcs.Task;

            dataProcessingLock.Release();
        }

        private async Task ProcessRemoveData(LineDataSet set)
        {
            await dataProcessingLock.WaitAsync().ConfigureAwait(false);
            await dataIntegrityLock.WaitAsync().ConfigureAwait(false);

            var processList = new System.Collections.Generic.List<Tuple<double, double>>(RemoveList);
            RemoveList.Clear();

            dataIntegrityLock.Release();


            var tcs = new TaskCompletionSource<bool>();

            dispatcher.RequestMainThreadAction(() =>
            {
                foreach (var removeData in processList)
                {
                    // Removal matches the x truncated the same way as on add, so a point queued at
                    // 3.7 removes the entry at 3.
                    set.RemoveEntryByXValue((float)(int)removeData.Item1);
                }

                tcs.SetResult(true);
            });

            await tcs.Task;

            dataProcessingLock.Release();
        }

        private async Task ProcessReplaceData(LineDataSet set)
        {
            await dataProcessingLock.WaitAsync().ConfigureAwait(false);
            await dataIntegrityLock.WaitAsync().ConfigureAwait(false);

            var replace = new System.Collections.Generic.List<ReplaceDataContainer>(ReplaceList);
            ReplaceList.Clear();

            dataIntegrityLock.Release();

            var tcs = new TaskCompletionSource<bool>();

            dispatcher.RequestMainThreadAction(() =>
            {
                // After Dispose the pool is null, so the queued replacements are dropped. The task
                // still completes so the awaiting code can go on.
                if (entryObjectPool == null)
                {
                    tcs.SetResult(true);
                    return;
                }

                foreach (var container in replace)
                {
                    foreach (var oldData in container.OldData)
                    {
                        // Looks up the old entry at its truncated x. It is removed from the set
                        // and kept in the pool for reuse.
                        var entry = set.GetEntryForXValue((float)(int)oldData.Item1, float.NaN) as Entry;
                        set.RemoveEntry(entry);
                        entryObjectPool.Add(entry);
                    }

                    foreach (var newData in container.NewData)
                    {
                        // Widens the x-axis before the point is added, as in the add step.
                        parent.AdjustXAxisMaxValue(newData.Item1);

                        Entry entry;
                        // Reuses a pooled entry when one is free, for example one just removed for
                        // this container. Otherwise it allocates a new Entry.
                        if (entryObjectPool.TryTake(out entry))
                        {
                            entry.SetX((float)(int)newData.Item1);
                            entry.SetY((float)(Scaler?.ScaleValue(newData.Item2) ?? newData.Item2));
                            set.AddEntryOrdered(entry);
                        }
                        else
                        {
                            set.AddEntryOrdered(new Entry((int)newData.Item1, (float)(Scaler?.ScaleValue(newData.Item2) ?? newData.Item2)));
                        }
                    }
                }

                tcs.SetResult(true);
            });

            await tcs.Task;

            dataProcessingLock.Release();
        }

        public override void Dispose()
        {
            entryObjectPool.Clear();
            entryObjectPool = null;
            base.Dispose();
        }
    }
}
