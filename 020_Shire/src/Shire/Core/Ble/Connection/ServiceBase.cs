/*
 * Base BLE service: subclasses fetch characteristics natively, and GetCharacteristics keeps the
 * latest list so that Dispose can release it. Name comes from KnownServices by Id.
 */
using System;
using System.Collections.Generic;
using Shire.Core.Ble.KnownTypes;
using System.Threading.Tasks;
using System.Linq;
using MoreLinq;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Connection;

namespace Shire.Core.Ble.Connection
{
	public abstract class ServiceBase : IService
	{
		public abstract Guid Id { get; }
		public IDevice Device { get; }

		public string Name { get { return KnownServices.Lookup(Id).Name; } }
		
		public abstract bool IsPrimary { get; }

		List<ICharacteristic> characteristics;

		protected ServiceBase(IDevice device)
		{
			Device = device;
		}

		public virtual void Dispose()
		{
			// Before GetCharacteristics has completed there is nothing to release; after that,
			// only the most recently fetched list is disposed.
			if (characteristics == null)
			{
				return;
			}
			characteristics.ForEach(x => x.Dispose());
		}

		protected abstract Task<List<ICharacteristic>> GetCharacteristicsNative();

		public async Task<List<ICharacteristic>> GetCharacteristics()
		{
			var items = await GetCharacteristicsNative();
			characteristics = items;
			return items;
		}
	}
}
