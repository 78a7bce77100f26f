using System.Collections.Generic;
using System.Threading;
using fenreVio.Api.Support.Logger;
using fenreVio.Api.Support.Threading;
using fenreVio.Data;
using fenreVio.Extensions;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Shire.Core.FitPro.Equipment.Constants;
using Shire.Core.FitPro.Equipment.Converters;

namespace Shire.Core.FitPro.Equipment.Bits
{
    /// <summary>
    /// Extensions for <see cref="BitField"/>
    /// </summary>
    public static class BitFieldExtensions
    {
        /// <summary>
        /// Our lock for our <see cref="BitFieldInfoMapping"/>
        /// </summary>
        private static readonly SemaphoreSlim threadLock = new SemaphoreSlim(1);

        /// <summary>
        /// A collection of all <see cref="BitFieldInfo"/>
        /// </summary>
        private static readonly Dictionary<BitField, BitFieldInfo> BitFieldInfoMapping = new Dictionary<BitField, BitFieldInfo>();

        /// <summary>
        /// Get the <see cref="IBitFieldConverter"/> for the<see cref="BitField"/>
        /// </summary>
        /// <param name="item"><see cref="BitField"/></param>
        /// <returns><see cref="IBitFieldConverter"/></returns>
        public static IBitFieldConverter GetConverter(this BitField item)
        {
            // The attribute is read once per value and then served from the mapping.
            return GetOrFetch(item).Converter;
        }

        /// <summary>
        /// If <see cref="BitField"/> is a read only item
        /// </summary>
        /// <param name="item"><see cref="BitField"/></param>
        /// <returns><see cref="bool"/></returns>
        public static bool IsReadOnly(this BitField item)
        {
            return GetOrFetch(item).ReadOnly;
        }

        /// <summary>
        /// Clear our <see cref="BitFieldInfoMapping"/>
        /// </summary>
        public static void Clear()
        {
            // Takes the same lock as GetOrFetch, so clearing cannot overlap a lookup.
            threadLock.Wait();
            try
            {
                BitFieldInfoMapping.Clear();
            }
            finally
            {
                threadLock.Release();
            }
        }

        /// <summary>
        /// Try and get the <see cref="BitFieldInfo"/>. If not found
        /// get the <see cref="BitFieldInfo"/> from the <see cref="EnumExtensions.GetAttribute{T}"/> and store it.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static BitFieldInfo GetOrFetch(BitField item)
        {
            // Only one thread at a time may read or fill the dictionary, because Dictionary is not
            // thread-safe. This is a blocking wait.
            threadLock.Wait();
            try
            {
                if (!BitFieldInfoMapping.ContainsKey(item))
                {
                    // If the value has no BitFieldInfo attribute, the stored entry may be null,
                    // and callers reading Converter or ReadOnly would then fail.
                    BitFieldInfoMapping[item] = item.GetAttribute<BitFieldInfo>();
                }

                return BitFieldInfoMapping[item];
            }
            finally
            {
                threadLock.Release();
            }
        }
    }
}
