/*
 * Base for parsed device records, remembering the communication each was built from through a weak
 * reference so the record does not keep it alive.
 */
using System;
using Shire.Core.FitPro.Communication;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
	public class WearableDataObject
	{
		/// <summary>
		/// Where a wearable file's data start: after its 44-byte file header.
		/// </summary>
		protected const int Offset = 44;

		private WeakReference _weakComm;

		public FenreVioProCommunication Comm
		{
			get
			{
				// Null when never set or once the communication has been collected.
				if (_weakComm == null || _weakComm.Target == null)
				{
					return null;
				}
				return _weakComm.Target as FenreVioProCommunication;
			}
			set
			{
				_weakComm = new WeakReference(value);
			}
		}

		public WearableDataObject()
		{
		}

		public WearableDataObject(FenreVioProCommunication comm)
		{
			Comm = comm;
		}
	}
}
