/*
 * Frames a FitPro request as a run of small packets and strips the framing from the packets that
 * come back. Wearable requests start from a 10-byte file read or write header built by
 * InitMessage, while console requests use the caller's bytes unchanged. CreateMessages puts a
 * 4-byte size message first, then cuts the payload into 20-byte packets that each carry up to 18
 * data bytes. ResponsePackets collects the received packets, and ResponseBytesClean removes the
 * leading header, the per-packet headers and the trailing padding, using overhead counts fixed by
 * whichever constructor was used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shire.Core.Ble.Utils;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.Util.Extensions;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Commands;
using fenreVio.Logger;
using MoreLinq;

namespace Shire.Core.FitPro.Communication
{
	public class FitProCommunicationGroup : IMarkdown
	{
		/// <summary>
		/// InitMessage writes these counts into byte 3 of the header, and the wearable adapter
		/// finishes a group when it holds the read count.
		/// </summary>
		public const int DefaultReadNumResponsePackets = 6;
		public const int DefaultWriteNumResponsePackets = 11;

		private const int MaxTotalMessageSize = 0x4A; //74
		private const int MsgPayloadStartIndex = 2;
		private const byte MsgPayloadSize = 18;
		private const int MsgSizeIndex = 1;

		private const byte SerialSizeManagerInitialMsg = 0xfe;
		private const byte SerialSizeManagerMsgCmp = 0xff;

		private const byte FileAccessRead = 2;
		private const byte FileAccessWrite = 1;

		private const byte ManagedMessageSize = 20;

		private const int MsgNumberIndex = 0;

		private const byte InfoMessagePayloadSize = 2;

		private const int NumBytesOverheadWearable = 9;
		private const int NumBytesOverheadConsole = 4;

		private const int NumTailingBytesOverheadWearable = 17;
		/// <summary>
		/// -1 is a sentinel: for console groups the trailing count is worked out from the size byte
		/// of the last packet.
		/// </summary>
		private const int NumTailingBytesOverheadConsole = -1;

		private const int NumPacketsToSkip = 1;
		private const int NumBytesPerPacket = 18;

		private const int InitMsgSize = 10;

		private readonly int numUpfrontOverheadBytes;
		private readonly int numTailingOverheadBytes;

		public int Retries { get; set; }

		public byte[] OriginalBytes { get; private set; }

		public List<byte[]> RequestBytes { get; set; }

		public List<byte[]> ResponsePackets { get; set; } = new List<byte[]>();

		/// <summary>
		/// Concatenates the packets in the order they are stored, with their 2-byte headers still
		/// included.
		/// </summary>
		public byte[] ResponseBytes { 
			get
			{
				return ByteUtils.MergeByteList(ResponsePackets);
			}
		}

		/// <summary>
		/// Example for a wearable group: 22 + 9 = 31 leading bytes are removed, the first packet
		/// header is removed at index 9, each later one 18 bytes after that, and the last 17 bytes
		/// are dropped.
		/// </summary>
		public byte[] ResponseBytesClean
		{
			get
			{
				var responseBytesList = ResponseBytes.ToList();

				// First remove the header
				responseBytesList.RemoveRange(0, 22 + numUpfrontOverheadBytes);

				// Then check to remove any trailing bytes
				for(int index = NumBytesPerPacket - numUpfrontOverheadBytes;
				    index < responseBytesList.Count;
				    index += NumBytesPerPacket)					
				{
					// After the previous removal shifts the data left, the next 2-byte number and
					// size header sits exactly 18 bytes further on.
					responseBytesList.RemoveRange(index, 2);
				}

				int count = numTailingOverheadBytes;

				// Need to find size that's not full bytes if number of overheads not known
				if(numTailingOverheadBytes == NumTailingBytesOverheadConsole)
				{
					// Drops the unused padding of the last packet. For example, a size byte of 5
					// removes 13 bytes.
					count = NumBytesPerPacket - Convert.ToInt32(ResponsePackets.Last()[MsgSizeIndex]);
				}

				responseBytesList.RemoveRange(responseBytesList.Count - count, count);

				return responseBytesList.ToArray();
			}
		}

		/// <summary>
		/// Wearable form: wraps a file-access header, plus the data to write, in packets.
		/// </summary>
		public FitProCommunicationGroup(bool isRead, int fileIndex, int startIndex, int requestLength, byte[] origBytes = null)
		{
			OriginalBytes = origBytes;

			numUpfrontOverheadBytes = NumBytesOverheadWearable;
			numTailingOverheadBytes = NumTailingBytesOverheadWearable;

			var init = InitMessage(isRead, fileIndex, startIndex, requestLength, origBytes);

			RequestBytes = CreateMessages(init);
		}

		/// <summary>
		/// Console form: packets wrap origBytes directly, and a null value yields only the size
		/// message.
		/// </summary>
		public FitProCommunicationGroup(byte[] origBytes = null)
		{
			OriginalBytes = origBytes;

			numUpfrontOverheadBytes = NumBytesOverheadConsole;
			numTailingOverheadBytes = NumTailingBytesOverheadConsole;

			RequestBytes = CreateMessages(origBytes);
		}

		/// <summary>
		/// Clears stale packets so that the next attempt's responses are not merged with the old
		/// ones.
		/// </summary>
		public void ResetForRetry()
		{
			ResponsePackets.Clear();
			Retries += 1;
		}

		/// <summary>
		/// Bytes 5–8 hold startIndex in little-endian order, and byte 9 holds length truncated to a
		/// byte. For a write, origBytes is copied after the 10-byte header, so it must not be
		/// longer than length or BlockCopy throws.
		/// </summary>
		protected static byte[] InitMessage(bool isRead, int fileIndex, int startIndex, int length, byte[] origBytes = null)
		{
			var fileAccessType = isRead ? FileAccessRead : FileAccessWrite;

			var numResponses = isRead ? DefaultReadNumResponsePackets : DefaultWriteNumResponsePackets;
			var fileInitMsgBytes = new byte[isRead ? InitMsgSize : InitMsgSize + length];
			fileInitMsgBytes[0] = FileAccessRead;
			fileInitMsgBytes[1] = fileAccessType;
			fileInitMsgBytes[2] = 2;
			fileInitMsgBytes[3] = (byte)numResponses;
			fileInitMsgBytes[4] = (byte)(fileIndex);
			/* start index */
			fileInitMsgBytes[5] = (byte)((startIndex) % 256);
			fileInitMsgBytes[6] = (byte)((startIndex >> 8) % 256);
			fileInitMsgBytes[7] = (byte)((startIndex >> 16) % 256);
			fileInitMsgBytes[8] = (byte)((startIndex >> 24) % 256);
			/* end start index */
			fileInitMsgBytes[9] = (byte)length;

			if(!isRead && origBytes != null)
			{
				Buffer.BlockCopy(origBytes, 0, fileInitMsgBytes, InitMsgSize, origBytes.Length);
			}

			return fileInitMsgBytes;
		}

		/// <summary>
		/// Example: 40 bytes give the size message FE 02 28 04, followed by packets carrying 18, 18
		/// and 4 bytes with number bytes 0, 1 and 0xFF.
		/// </summary>
		protected static List<byte[]> CreateMessages(byte[] orig)
		{
			var messages = new List<byte[]> { CreateInitMessage(orig ?? new byte[0]) };

			if(orig == null || orig.Length == 0)
			{
				return messages;
			}

			var numMessages = TotalMessageCount(orig);
			var i = 0;
			int j;
			for(j = 0; i < numMessages; ++i)
			{
				var newArray = new byte[ManagedMessageSize];
				if(orig.Length - j >= NumBytesPerPacket)
				{
					newArray[1] = NumBytesPerPacket;
				}
				else
				{
					newArray[1] = (byte)(orig.Length - j);
				}
				newArray[0] = (byte)i;
				Buffer.BlockCopy(orig, j, newArray, MsgPayloadStartIndex, newArray[1]);
				j += newArray[1];
				// The final packet replaces its sequence number with 0xFF, even when it is the
				// only packet.
				if(j >= orig.Length)
				{
					newArray[0] = SerialSizeManagerMsgCmp;
				}
				messages.Add(newArray);
			}

			return messages;
		}

		protected static byte[] CreateInitMessage(byte[] orig)
		{
			int numMessages = TotalMessageCount(orig);

			return new byte[4]
			{
				SerialSizeManagerInitialMsg,
				InfoMessagePayloadSize,
				(byte)orig.Length,
				(byte)(numMessages + 1)
			};
		}

		/// <summary>
		/// Returns 1 for 18 bytes or fewer, including empty input. Otherwise it returns the number
		/// of 18-byte chunks, rounded up.
		/// </summary>
		protected static int TotalMessageCount(byte[] orig)
		{
			return orig.Length > NumBytesPerPacket ? (int)Math.Ceiling(orig.Length / 18.0) : 1;
		}

		/// <summary>
		/// Lists every sent packet and then every received packet as dash-separated hex inside a
		/// sub tag.
		/// </summary>
		public string Markdown()
		{
			var requests = RequestBytes.Aggregate("\n\n<sub>", (current, b) => current + ("\n\n**Sent:** " + BitConverter.ToString(b)));
			requests = ResponsePackets.Aggregate(requests, (current, b) => current + ("\n\n**Rcvd:** " + BitConverter.ToString(b)));
			requests += "</sub>";
			return requests;
		}
	}
}
