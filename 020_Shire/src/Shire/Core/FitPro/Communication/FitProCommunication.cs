/*
 * Builds one device request as a list of FitProCommunicationGroup packets and reads values back
 * from their responses. A caller constructs it from file coordinates or from raw payload bytes. It
 * then calls CreateRequest to stamp the start time and fill Groups, and later calls
 * ReceiveComplete or ReceiveFailed, which set Duration and finish TCS for awaiters. Reads are
 * split into packets of at most 64 bytes, while writes and raw payloads go as one packet. Data
 * objects then parse the merged, cleaned response through GetByteAtIndex and the integer readers
 * built on it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.Communication
{
	public class FitProCommunication : FenreVioProCommunication, IMarkdown
	{
		public enum FormatType
		{
			Usb,
			Ble
		}

		public const int BytesPerRequestLimit = 64;

		private const int DefaultPacketSize = 44;

		private const int DefaultBleTimeoutSeconds = 2;

		private const int DefaultUsbTimeoutSeconds = 1;

		private readonly int fileIndex;

		private readonly int startIndex;

		private readonly int requestLength;

		private readonly bool isRead;

		private readonly bool isRawBytes;

		private DateTime startTime;

		private byte[] requestBytes;

		private FormatType _format = FormatType.Ble;

		/// <summary>
		/// Completed only once: TrySetResult and TrySetException ignore later calls, so a response
		/// arriving after a timeout leaves the failure in place.
		/// </summary>
		public TaskCompletionSource<FenreVioProCommunication> TCS { get; } = new TaskCompletionSource<FenreVioProCommunication>();

		public int ShouldRetryCount { get; set; } = 3;

		public TimeSpan Duration { get; set; }

		public TimeSpan ReadDelay { get; set; }

		private TimeSpan _additionalDelay { get; set; }

		public TimeSpan AdditionalDelay
		{
			get
			{
				if (_additionalDelay == default(TimeSpan))
				{
					_additionalDelay = TimeSpan.Zero;
				}
				return _additionalDelay;
			}
			set
			{
				_additionalDelay = value;
			}
		}

		private TimeSpan _timeout { get; set; }

		public TimeSpan Timeout
		{
			get
			{
				// Resolved on first read and cached: 2 s for BLE, 1 s otherwise, so a later Format
				// change does not alter it. AdditionalDelay is added on each read, e.g. BLE plus
				// 500 ms gives 2.5 s.
				if (_timeout == default(TimeSpan))
				{
					_timeout = TimeSpan.FromSeconds((double)((Format == FormatType.Ble) ? 2 : 1));
				}
				return _timeout + AdditionalDelay;
			}
			set
			{
				_timeout = value;
			}
		}

		public List<FitProCommunicationGroup> Groups { get; set; } = new List<FitProCommunicationGroup>();

		public FormatType Format
		{
			get
			{
				return _format;
			}
			set
			{
				if (value != _format)
				{
					_format = value;
					// Only raw-byte requests carry the four leading bytes from the raw
					// constructor; leaving BLE strips them, and returning to BLE does not restore
					// them.
					if (_format != FormatType.Ble && isRawBytes)
					{
						requestBytes = RemoveBleBytes(requestBytes);
					}
				}
			}
		}

		public byte[] ResponseBytes => ByteUtils.MergeByteList(Groups.Select((FitProCommunicationGroup x) => x.ResponseBytes));

		private byte[] _cleanResponseBytes { get; set; }

		public byte[] ResponseBytesClean
		{
			get
			{
				// Merged once and cached, so read it only after every group has its response.
				if (_cleanResponseBytes != null)
				{
					return _cleanResponseBytes;
				}
				_cleanResponseBytes = ByteUtils.MergeByteList(Groups.Select((FitProCommunicationGroup x) => x.ResponseBytesClean));
				return _cleanResponseBytes;
			}
		}

		public byte[] FormattedBytes
		{
			get
			{
				switch (Format)
				{
				default:
					return ResponseBytes;
				case FormatType.Ble:
					return ResponseBytesClean;
				}
			}
		}

		public FitProCommunication(int fileIndex = 0, bool isRead = true, int startIndex = 44, int requestLength = 44, byte[] requestBytes = null)
		{
			this.fileIndex = fileIndex;
			this.isRead = isRead;
			this.startIndex = startIndex;
			this.requestLength = requestLength;
			this.requestBytes = requestBytes;
			if (fileIndex == -1)
			{
				throw new Exception("can't get a file with no index");
			}
		}

		public FitProCommunication(byte[] requestBytes = null)
		{
			// The payload length must fit in a byte: a 300-byte payload gives 44, and only its
			// first 44 bytes are copied.
			byte b = (byte)(requestBytes?.Length ?? 0);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// Three fixed bytes and the length byte form the header that RemoveBleBytes
				// strips.
				memoryStream.WriteByte(2);
				memoryStream.WriteByte(4);
				memoryStream.WriteByte(2);
				memoryStream.WriteByte(b);
				if (requestBytes != null)
				{
					memoryStream.Write(requestBytes, 0, b);
				}
				this.requestBytes = memoryStream.ToArray();
			}
			isRawBytes = true;
		}

		private byte[] RemoveBleBytes(byte[] source)
		{
			byte[] array = new byte[source.Length - 4];
			Array.Copy(source, 4, array, 0, array.Length);
			return array;
		}

		public void CreateRequest()
		{
			// Duration is measured from here. Groups is never cleared, so a second call adds every
			// packet again.
			startTime = DateTime.Now;
			if (isRawBytes)
			{
				CreateRawRequest();
			}
			else if (isRead)
			{
				CreateReadRequest();
			}
			else
			{
				CreateWriteRequest();
			}
		}

		protected void CreateRawRequest()
		{
			FitProCommunicationGroup item = new FitProCommunicationGroup(requestBytes);
			Groups.Add(item);
		}

		protected void CreateWriteRequest()
		{
			FitProCommunicationGroup item = new FitProCommunicationGroup(isRead, fileIndex, startIndex, requestLength, requestBytes);
			Groups.Add(item);
		}

		protected void CreateReadRequest()
		{
			// Example: startIndex 0 and requestLength 662 give ceil(662/64) = 11 packets at
			// offsets 0, 64, …, 640; ten ask for 64 bytes and the last for 662 − 640 = 22. A
			// length of 0 builds no packets.
			int num = requestLength;
			int num2 = (int)Math.Ceiling((double)requestLength / BytesPerRequestLimit);
			int num3 = startIndex;
			for (int i = 0; i < num2; i++)
			{
				int num4 = num3 + BytesPerRequestLimit;
				int length = Math.Min(num, BytesPerRequestLimit);
				FitProCommunicationGroup item = new FitProCommunicationGroup(isRead, fileIndex, num3, length);
				Groups.Add(item);
				// Each later packet starts 64 bytes after the previous one, so offsets stay
				// contiguous from startIndex.
				num3 = num4;
				num -= BytesPerRequestLimit;
			}
		}

		public virtual void ReceiveComplete()
		{
			Duration = DateTime.Now - startTime;
			TCS.TrySetResult(this);
		}

		public virtual void ReceiveFailed()
		{
			Duration = DateTime.Now - startTime;
			TCS.TrySetException(new Exception("timed out"));
		}

		public byte GetByteAtIndex(int index)
		{
			return ResponseBytesClean[index];
		}

		public int GetIntAtIndex(int index, int length)
		{
			// Big-endian, capped at four bytes (the size of int): bytes 0x01 0x02 with length 2
			// give 1×256 + 2 = 258.
			length = Math.Min(length, Marshal.SizeOf(typeof(int)));
			int num = 0;
			for (int i = 0; i < length; i++)
			{
				int num2 = GetByteAtIndex(index + i);
				for (int j = 0; j < length - i - 1; j++)
				{
					num2 *= 256;
				}
				num += num2;
			}
			return num;
		}

		public int GetSignedIntAtIndex(int index, int length)
		{
			// Two's complement: above 2^(8·length)/2 − 1 the value wraps negative. With length 3
			// the limit is 8,388,607, and 0xFFFFFE = 16,777,214 becomes 16,777,214 − 16,777,216 =
			// −2.
			long num = (long)Math.Pow(2.0, length * 8) / 2 - 1;
			int intAtIndex = GetIntAtIndex(index, length);
			if (intAtIndex > num)
			{
				intAtIndex = (int)(intAtIndex - (long)Math.Pow(2.0, length * 8));
			}
			return intAtIndex;
		}

		public string Markdown()
		{
			return Groups.Aggregate("### Communications:\n\nDuration (ms): " + Duration.TotalMilliseconds, (string current, FitProCommunicationGroup group) => current + group.Markdown());
		}
	}
}
