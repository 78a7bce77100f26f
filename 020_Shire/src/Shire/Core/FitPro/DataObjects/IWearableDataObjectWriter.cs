/*
 * Builds a FenreVioPro communication for writing at an Index, the same type the adapter's Fetch
 * accepts.
 */
using Shire.Core.FitPro.Communication;
using System;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public interface IWearableDataObjectWriter
    {
        FenreVioProCommunication CreateWriteRequest(Index index);
    }
}
