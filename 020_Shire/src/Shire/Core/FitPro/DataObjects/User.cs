/*
 * Maps the User file's profile fields (stride, weight, height, sex, age, resting RMR) between a
 * response and public fields, and builds a write request for them at offset 44.
 */
using System;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public class User : WearableDataObject, IMarkdown, IWearableDataObjectWriter
	{
		public int StrideCm;

		public int WeightKgTenths;

		public int HeightCm;

		public bool IsMale;

		public int Age;

		public int RestingRmr;

		public User()
		{
		}

		public User(FenreVioProCommunication comm)
			: base(comm)
		{
			Parse(comm);
		}

		public static FenreVioProCommunication CreateReadRequest(Index index)
		{
			return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.User)[0], isRead: true, 44, 44);
		}

		public void Parse(FenreVioProCommunication comm)
		{
			StrideCm = comm.GetByteAtIndex(0);
			// Weight is two big-endian bytes in tenths of a kilogram: 0x02 0xBC = 700, which
			// Markdown shows as 70.0 kg.
			WeightKgTenths = comm.GetIntAtIndex(1, 2);
			HeightCm = comm.GetByteAtIndex(3);
			// Only a byte of exactly 1 counts as male; any other value reads as false.
			IsMale = comm.GetByteAtIndex(4) == 1;
			Age = comm.GetByteAtIndex(5);
			RestingRmr = comm.GetIntAtIndex(6, 2);
		}

		public FenreVioProCommunication CreateWriteRequest(Index index)
		{
			// The payload covers bytes 0–5 only, so RestingRmr at bytes 6–7 is never written;
			// bytes 1–2 start as zero and are filled with the weight by ByteUtils.SetInt.
			byte[] requestBytes = new byte[6]
			{
				(byte)StrideCm,
				default(byte),
				default(byte),
				(byte)HeightCm,
				(byte)(IsMale ? 1 : 0),
				(byte)Age
			};
			ByteUtils.SetInt(WeightKgTenths, 1, 2, requestBytes);
			return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.User)[0], isRead: false, 44, requestBytes.Length, requestBytes);
		}

		public string FormattedString()
		{
			return string.Format("strideCm(unused):{0} weightKgTenths:{1} heightCm:{2} isMale:{3} age:{4}", StrideCm, WeightKgTenths, HeightCm, IsMale, Age);
		}

		public string Markdown()
		{
			return "## User Results\n\n* Stride cm: " + StrideCm + "\n* Weight Kg: " + $"{(double)WeightKgTenths / 10.0:N1}" + "\n* Height cm: " + HeightCm + "\n* Is Male: " + IsMale + "\n* Age: " + Age + "\n* RMR: " + RestingRmr;
		}
	}
}
