/*
 * Base descriptor whose Name is looked up in KnownDescriptors by the Id that each subclass
 * supplies.
 */
using System;
using System.Linq;
using Shire.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Connection;

namespace Shire.Core.Ble.Connection
{
	public abstract class DescriptorBase : IDescriptor
	{
		public abstract Guid Id { get; }

		public string Name { get { return KnownDescriptors.Lookup(Id).Name; } }
	}
}
