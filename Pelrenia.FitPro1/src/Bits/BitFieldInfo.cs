/*
 * Attaches a converter and a read-only flag to each BitField member through an attribute, and
 * caches the lookups. BitFieldInfo resolves its converter from ConverterMap once, when the
 * attribute is constructed. The extension methods read that attribute through a shared dictionary,
 * which is filled on first use for each field. Clear empties the dictionary, so the next lookup
 * reads the attribute again. ToFitnessValue maps a field to the FitnessValue member with the same
 * name.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using fenreVio.Extensions;
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits.Converters;
using Pelrenia.FitPro1.Communication;

namespace Pelrenia.FitPro1.Bits
{
    public class BitFieldInfo : Attribute
    {
        public IBitFieldConverter Converter { get;  }
        public Type ConverterType { get; }
        public bool ReadOnly { get; }

        /// <summary>
        /// The converter is resolved here from ConverterMap.Entries, keyed by converter type, once
        /// per attribute instance rather than on every GetConverter call.
        /// </summary>
        public BitFieldInfo(Type converterType, bool readOnly = false)
        {
            this.ConverterType = converterType;
            this.Converter = ConverterMap.Entries[converterType];
            this.ReadOnly = readOnly;
        }
    }

    static class BitFieldExtensions
    {
        /// <summary>
        /// The semaphore guards the shared cache, the lookup included, so a concurrent Clear cannot
        /// make it throw.
        /// </summary>
        static readonly SemaphoreSlim threadLock = new SemaphoreSlim(1);
        static readonly Dictionary<BitField, BitFieldInfo> BitFieldInfoMapping = new Dictionary<BitField, BitFieldInfo>();

        public static IBitFieldConverter GetConverter(this BitField item)
        {
            return GetOrFetch(item).Converter;
        }

        /// <summary>
        /// Any failure during the lookup is logged and the field is reported as read-only, which
        /// keeps it out of ReadWriteDataCmd's write list.
        /// </summary>
        public static bool IsReadOnly(this BitField item)
        {
            try
            {
                return GetOrFetch(item).ReadOnly;
            }
            catch (Exception)
            {
                Log.Error("BitField", $"Failed to retrieve BitField {item}");
            }
            return true;
        }

        public static void Clear()
        {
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
        /// The first request for a field stores whatever GetAttribute returns for it, and later
        /// requests return that stored entry without reading the attribute again until Clear runs.
        /// </summary>
        static BitFieldInfo GetOrFetch(BitField item)
        {
            threadLock.Wait();
            try
            {
                if (!BitFieldInfoMapping.ContainsKey(item))
                {
                    BitFieldInfoMapping[item] = item.GetAttribute<BitFieldInfo>();
                }
                return BitFieldInfoMapping[item];
            }
            finally
            {
                threadLock.Release();
            }
        }

        /// <summary>
        /// Matching is by name, not by number: BitField.X becomes FitnessValue.X when such a member
        /// exists, and otherwise the error is logged and null is returned. IsDefined rejects a
        /// parsed number that is not a FitnessValue member.
        /// </summary>
        public static FitnessValue? ToFitnessValue(this BitField item)
        {
            if (Enum.TryParse<FitnessValue>(item.ToString(), out var result))
            {
                if (Enum.IsDefined(typeof(FitnessValue), result))
                    return result;
            }
            Log.Error("BitField", $"Failed to convert BitField {item}");
            return null;
        }
    }
}
