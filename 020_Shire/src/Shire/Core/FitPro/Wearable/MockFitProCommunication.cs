/*
 * Answers the communication contract with fixed data: every byte read returns 1 and every integer
 * read returns 10, whatever the index. The request and receive callbacks do nothing. Durations
 * start at one second with three retries, and the byte-array properties have no setter, so they
 * stay null.
 */
using System;
using System.Collections.Generic;
using Shire.Core.FitPro.Communication;
using System.Threading.Tasks;
using Pelrenia.FitPro1.Communication;
using Pelrenia.Core.Connection;

namespace Shire.Core.FitPro.Wearable
{
	public class MockFitProCommunication : FenreVioProCommunication
	{
		public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(1);

		public int ShouldRetryCount { get; set; } = 3;

		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(1);

		public void CreateRequest()
		{
			
		}

		public void ReceiveComplete()
		{
			
		}

		public void ReceiveFailed()
		{
			
		}

		public byte GetByteAtIndex(int index)
		{
			return 1;
		}

		/// <summary>
		/// Both the index and length arguments are ignored.
		/// </summary>
		public int GetIntAtIndex(int index,int length)
		{
			return 10;
		}

		public int GetSignedIntAtIndex(int index,int length)
		{
			return 10;
		}

		public string Markdown()
		{
			return "###Communications: mocked";
		}
		public TimeSpan AdditionalDelay { set; get; }
		public TimeSpan ReadDelay { set; get; }
		public List<FitProCommunicationGroup> Groups { set; get; }
		public TaskCompletionSource<FenreVioProCommunication> TCS { set; get; }
		public byte[] ResponseBytes { get; }
		public byte[] ResponseBytesClean { get; }
		public byte[] FormattedBytes { get; }
		public ConnectionType Format { set; get; }
	}
}
