/*
 * Registers an empty set of package mappings with TypeManager, and resolves a Java type name
 * through a mapping table to a managed Type.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Interop {
	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[0],
					new Converter<string,Type>[0]
			);
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			// Unmapped names return null without calling Type.GetType.
			if (type == null)
				return null;
			return Type.GetType (type);
		}
	}
}
