using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// An shuffled order.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/ShuffleOrder", "", "Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker")]
    public partial interface IShuffleOrder : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Returns the first index in the shuffled order, or -1 if no indices exist.
        /// </summary>
        /// <returns>The first index or -1 if empty.</returns>
        int FirstIndex
        {
            // Walk the order by starting here and following GetNextIndex until it returns -1. For
            // example, take Length 3 and order 2, 0, 1. FirstIndex is 2, GetNextIndex then gives
            // 0, then 1, then -1, and LastIndex is 1. FirstIndex is -1 only when no indices exist,
            // so check it before using it as an index.
            [Register("getFirstIndex", "()I", "GetGetFirstIndexHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns the last index in the shuffled order, or -1 if no indices exist.
        /// </summary>
        int LastIndex
        {
            // This mirrors FirstIndex for walking backwards with GetPreviousIndex, and is -1 when
            // empty. With a single element, FirstIndex and LastIndex are the same index.
            [Register("getLastIndex", "()I", "GetGetLastIndexHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns the length of the shuffled order.
        /// </summary>
        /// <returns>The length of the order.</returns>
        int Length
        {
            // Valid indices run from 0 to Length - 1, and Length is 0 when empty. The clone
            // methods return a new order, so read Length from the returned copy. For example,
            // CloneAndInsert(1, 2) on Length 3 gives Length 5. CloneAndRemove(1, 3) on Length 5
            // removes 3 - 1 = 2 elements and gives Length 3. CloneAndClear gives Length 0.
            [Register("getLength", "()I", "GetGetLengthHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns a copy of this <see cref="IShuffleOrder"/> with all elements removed.
        /// </summary>
        /// <returns>A copy with all elements removed.</returns>
        [Register("cloneAndClear", "()Lcom/google/android/exoplayer2/source/ShuffleOrder;", "GetCloneAndClearHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
        IShuffleOrder CloneAndClear();

        /// <summary>
        /// Returns a cloned <see cref="IShuffleOrder"/> with a newly inserted element.
        /// </summary>
        /// <param name="insertionIndex">The index at which the new element is inserted. This index must be inside the bounds of the <see cref="IShuffleOrder"/> instance.</param>
        /// <param name="insertionCount">The number of inserted elements.</param>
        /// <returns>A clone with a newly inserted element.</returns>
        [Register("cloneAndInsert", "(II)Lcom/google/android/exoplayer2/source/ShuffleOrder;", "GetCloneAndInsert_IIHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
        IShuffleOrder CloneAndInsert(int insertionIndex, int insertionCount);

        /// <summary>
        /// Returns a cloned <see cref="IShuffleOrder"/> with an element being removed.
        /// </summary>
        /// <param name="indexFrom">The index of the first element to be removed. This index must be inside the bounds of the <see cref="IShuffleOrder"/> instance.</param>
        /// <param name="indexToExclusive">The exclusive index of the last element to be removed. This index must be inside the bounds of the <see cref="IShuffleOrder"/> instance.</param>
        /// <returns>A clone with specified elements removed.</returns>
        [Register("cloneAndRemove", "(II)Lcom/google/android/exoplayer2/source/ShuffleOrder;", "GetCloneAndRemove_IIHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
        IShuffleOrder CloneAndRemove(int indexFrom, int indexToExclusive);

        /// <summary>
        /// Returns the index of the element after the given index according to the shuffled order.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The index after the specified index, or -1 if no such index exist.</returns>
        [Register("getNextIndex", "(I)I", "GetGetNextIndex_IHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
        int GetNextIndex(int index);

        /// <summary>
        /// Returns the index of the element before the given index according to the shuffled order.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The index before the specified index, or -1 if no such index exist.</returns>
        [Register("getPreviousIndex", "(I)I", "GetGetPreviousIndex_IHandler:Com.Google.Android.Exoplayer2.Source.IShuffleOrderInvoker, fenreVio.ExoPlayer")]
        int GetPreviousIndex(int index);
    }
}
