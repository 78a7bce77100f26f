/*
 * Reads three version strings from the Version file response, which stores them one after another,
 * each ended by a zero byte.
 */
using System;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public class Version : WearableDataObject, IMarkdown
	{
		public string CsemLibraryVersion;

		public string IconLibraryVersion;

		public string Act2ReleaseVersion;

		public Version()
		{
		}

		public Version(FenreVioProCommunication comm)
			: base(comm)
		{
			Parse(comm);
		}

		public static FenreVioProCommunication CreateReadRequest(Index index)
		{
			return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Version)[0], isRead: true, 44, 44);
		}

		public void Parse(FenreVioProCommunication comm)
		{
			string[] array = new string[3]
			{
				"",
				"",
				""
			};
			int num = 0;
			// Scans at most 64 bytes, moving to the next string at each zero and stopping at the
			// third; each byte becomes one char. Example: '1.2', 0, 'A', 0, 'r5', 0 gives '1.2',
			// 'A' and 'r5'.
			for (int i = 0; i < 64; i++)
			{
				byte byteAtIndex = comm.GetByteAtIndex(i);
				if (byteAtIndex == 0)
				{
					num++;
					if (num < 3)
					{
						continue;
					}
					break;
				}
				array[num] += (char)byteAtIndex;
			}
			CsemLibraryVersion = array[0];
			IconLibraryVersion = array[1];
			Act2ReleaseVersion = array[2];
		}

		public string Markdown()
		{
			return "## Version Results\n\n* CSEM: " + CsemLibraryVersion + "\n* ICON: " + IconLibraryVersion + "\n* Release:" + Act2ReleaseVersion;
		}
	}
}
