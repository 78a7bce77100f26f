/*
 * Packs and unpacks feature ids as two bytes, with the low byte first.
 */
using System;

namespace Pelrenia.FitPro2.Core.Features
{
  internal static class FeatureIdHelper
  {
    public static FeatureId FromBytes(byte msb, byte lsb)
    {
      // The msb argument fills the low byte: FromBytes(0x34, 0x12) gives 0x1234.
      int id = msb | (lsb << 8);
      return (FeatureId)id;
    }

    public static byte[] ToBytes(this FeatureId featureId)
    {
      var intVal = BitConverter.GetBytes((Int32)featureId);
      return new[]
      {
        intVal[0],
        intVal[1]
      };
    }
  }
}
