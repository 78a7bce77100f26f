using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Devices;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Commands;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.Formats;
using Shire.Core.Util.Extensions;

namespace Shire.Core.FitPro.Equipment
{
	/// <summary>
	/// Helpers for FitPro equipment messages, where byte 1 holds the total message length and the
	/// last byte holds a checksum. GetCheckSum and IsValidCommandResponse verify a response.
	/// CleanResponse trims a response to its command length and, when given the expected fields,
	/// rebuilds it keeping only those field bytes. The remaining methods derive a 32-byte hash from
	/// identifying numbers and a bitmask from field ids.
	/// </summary>
	public static class EquipmentUtil
	{
		public const int MaxMsgLength = 64;

		/// <summary>
		/// Adds every byte before the checksum position, wrapping modulo 256. Example: 02 04 10 xx
		/// gives len 4 and a sum of 0x16.
		/// </summary>
		public static byte GetCheckSum(byte[] bytes)
		{
			byte checksum = 0;
			byte len = bytes[1];

			for(int i = 0; i < len - 1; i++)
				checksum += bytes[i];

			return checksum;
		}

		/// <summary>
		/// Each byte starts as its index + 1. When the serial number's bit at that index is set,
		/// the byte is XORed with partNumber shifted right by the index, with its 16-bit halves
		/// swapped for the first 16 indexes. Otherwise it is XORed with the low byte of itself
		/// times (index + modelNumber). Example: index 0 with a clear bit and modelNumber 3 gives 1
		/// ^ 3 = 2.
		/// </summary>
		public static byte[] CalculateSecurityHash(int serialNumber, int partNumber, int modelNumber)
		{
			var hash = new byte[0x20];
			for(byte index = 0; index < 0x20; ++index)
			{
				hash[index] = (byte)(index + 1);
				if(((serialNumber >> index) & 1) == 1)
				{
					if(index < 0x10)
						hash[index] ^= (byte)((partNumber << 0x10 | partNumber >> 0x10) >> index);
					else
						hash[index] ^= (byte)(partNumber >> index);
				}
				else
				{
					hash[index] ^= (byte)(hash[index] * (index + modelNumber));
				}
			}
			return hash;
		}
			
		/// <summary>
		/// Sets bit (id % 8) for each id. Example: ids 1, 9 and 3 give 0x0A.
		/// </summary>
		public static byte GetHeaderDataBitBytesForSection(IEnumerable<int> ids)
		{
			byte result = 0;
			ids.Select(x => x % 8).ForEach(x => result |= (byte)(1 << x));
			return result;
		}

		/// <summary>
		/// Checks run in order: present, at least 3 bytes, non-zero device byte, length at most 64,
		/// matching command id, and then the checksum at index length − 1.
		/// </summary>
		public static bool IsValidCommandResponse(byte[] bytes, Command id, bool expectResponse)
		{
			if (!expectResponse)
				return true;
			
			if (bytes == null)
			{
				fenreVio.Logger.Log.Error("FitPro", string.Format("FitPro invalid command response.  Reason: 'bytes == null'. Command id: {0}", id), null);
				return false;
			}

			if (bytes.Length < 3)
			{
				fenreVio.Logger.Log.Error("FitPro", string.Format("FitPro invalid command response.  Reason: 'bytes.Length < 3'. Command id: {0}, bytes: {1}", id, BitConverter.ToString(bytes)), null);
				return false;
			}

			if (bytes[0] == 0)
			{
				fenreVio.Logger.Log.Error("FitPro", string.Format("FitPro invalid command response.  Reason: 'bytes [0] == 0'. Command id: {0}, bytes[0] == 0",  id), null);
				return false;
			}

			if (bytes[1] > MaxMsgLength)
			{
				fenreVio.Logger.Log.Error("FitPro", string.Format("FitPro invalid command response,  Reason: exceeds MaxMsgLength, {0}.  Command id: {1}, bytes: {2}", MaxMsgLength, id, BitConverter.ToString(bytes)), null);
				return false;
			}

			if (bytes[2] != (int)id)
			{
				fenreVio.Logger.Log.Error("FitPro", string.Format("FitPro invalid command response.  Reason: command ID mismatch. Command id: {0}, bytes: {1}", id, BitConverter.ToString(bytes)), null);
				return false;
			}				

			try {
				if (bytes[bytes[1] - 1] != EquipmentUtil.GetCheckSum(bytes))
				{
					fenreVio.Logger.Log.Error("FitPro", string.Format("FitPro invalid command response. Reason: CheckSum invalid.  Command id: {0}, bytes: {1}", id, BitConverter.ToString(bytes)), null);
					return false;
				}
			}
			catch(IndexOutOfRangeException){
				fenreVio.Logger.Log.Error("FitPro", string.Format(string.Format("Invalid command response.  Index {0} for byte array of length {1}.  Command id: {2}, bytes: {3}", bytes[1]-1, bytes.Length, id, BitConverter.ToString(bytes))), null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Example: commandLength 10 with field sizes 2 and 1 copies indexes 4–6, leaves indexes
		/// 7–8 as zero and copies the checksum at index 9.
		/// </summary>
		public static byte[] CleanResponse(byte[] bytes, List<IBitFieldCommItem> readComms)
		{
			// Responses too short to hold a header and a checksum are returned unchanged.
			if (bytes == null || bytes.Length < 5)
			{
				fenreVio.Logger.Log.Trace("FitPro", string.Format("Response Bytes Length == {0}", bytes?.Length), null);
				return bytes;
			}
			
			var commandLength = bytes.GetFitProCommandLength(); //Get the response command length
			if(commandLength == -1)
			{
				throw new ArgumentException(string.Format("Invalid command length in response: {0}", BitConverter.ToString(bytes)));
			}

			bytes = bytes.Take(commandLength).ToArray();

			if (readComms == null)
				return bytes;
			
			var resultBytes = new byte[commandLength];
			resultBytes[0] = (byte)bytes.GetFitProDevice();
			resultBytes[1] = (byte)commandLength;
			resultBytes[2] = (byte)bytes.GetFitProCommandId();
			resultBytes[3] = (byte)bytes.GetFitProCommandStatus();
				
			var totalByteCounter = 4;
			// Copying stops before the last index, so field sizes can never overwrite the checksum
			// slot.
			for(int index = 0; index < readComms.Count && totalByteCounter < (commandLength-1); index++)
			{
				var length = readComms[index].BitField.GetConverter().Size;

				for(int counter = 0; counter < length && totalByteCounter < (commandLength-1); ++counter, ++totalByteCounter)
				{
					resultBytes[totalByteCounter] = bytes[totalByteCounter];
				}
			}
			resultBytes[commandLength-1] = bytes[commandLength-1];

			return resultBytes;
		}
	}
}
