/*
 * Pairs a display name with a Guid. Equality and hashing use only the Id and the exact runtime
 * type, so two instances with the same Id and type but different names are equal.
 */
using System;
using fenreVio.Logger;
using Newtonsoft.Json;

namespace Shire.Core.Ble.KnownTypes
{
	public class NamedGuid
	{
		public string Name { get; private set; }

		public Guid Id { get; private set; }

		public NamedGuid(string name, Guid id)
		{
			Name = name;
			Id = id;
		}

		public override int GetHashCode()
		{
			// Hashes the type's full name together with the Id, which matches the type and Id
			// checks in Equals.
			return $"{GetType().FullName}: {Id}".GetHashCode();
		}

		public override bool Equals(object? obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (obj == this)
			{
				return true;
			}
			// The exact type check means a subclass instance never equals a base instance, even
			// when the Ids match.
			if (GetType() != obj.GetType())
			{
				return false;
			}
			NamedGuid other = obj as NamedGuid;
			if (other == null)
			{
				return false;
			}
			return other.Id == Id;
		}

		public override string ToString()
		{
			return $"[{GetType().Name} {"Id"}: {Id}, {"Name"}: {Name ?? "<null>"}]";
		}

		public bool IsUnknown()
		{
			return Id == Guid.Empty;
		}
	}
}
