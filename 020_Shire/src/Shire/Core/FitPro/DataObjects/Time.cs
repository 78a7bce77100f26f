/*
 * Holds a device clock value as six byte-sized fields and converts it to and from the Time file.
 * Parse reads the response, CreateWriteRequest builds a six-byte write at offset 44, and the
 * remaining methods format the value for display.
 */
using System;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public class Time : WearableDataObject, IMarkdown, IWearableDataObjectWriter
	{
		public int Day;
		public int Month;
		public int Year;
		public int Hour;
		public int Minute;
		public int Second;

		public Time()
		{
		}

		public Time(DateTime date)
		{
			Day = date.Day;
			Month = date.Month;
			// Year is stored as an offset from 2000 so it fits in one byte; 2024 becomes 24, and
			// the formatters add 2000 back.
			Year = date.Year - 2000;
			Hour = date.Hour;
			Minute = date.Minute;
			Second = date.Second;
		}

		public Time(FenreVioProCommunication comm)
			: base(comm)
		{
			Parse(comm);
		}

		public static FenreVioProCommunication CreateReadRequest(Index index)
		{
			return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Time)[0], isRead: true, 44, 44);
		}

		public void Parse(FenreVioProCommunication comm)
		{
			// Byte order is year, month, day, hour, minute, second; CreateWriteRequest must keep
			// the same order.
			Year = comm.GetByteAtIndex(0);
			Month = comm.GetByteAtIndex(1);
			Day = comm.GetByteAtIndex(2);
			Hour = comm.GetByteAtIndex(3);
			Minute = comm.GetByteAtIndex(4);
			Second = comm.GetByteAtIndex(5);
		}

		public FenreVioProCommunication CreateWriteRequest(Index index)
		{
			byte[] requestBytes = new byte[6]
			{
				(byte)Year,
				(byte)Month,
				(byte)Day,
				(byte)Hour,
				(byte)Minute,
				(byte)Second
			};
			return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.Time)[0], isRead: false, 44, requestBytes.Length, requestBytes);
		}

		public string FormattedString()
		{
			return $"{Month:D2}/{Day:D2}/{2000 + Year:D4} {Hour:D2}:{Minute:D2}:{Second:D2}";
		}

		public string Markdown()
		{
			return "### Time Results\n\n* Date: " + Day + "\n* Month: " + Month + "\n* Year: " + (2000 + Year) + "\n* Hour: " + Hour + "\n* Minute: " + Minute + "\n* Second: " + Second;
		}
	}
}
