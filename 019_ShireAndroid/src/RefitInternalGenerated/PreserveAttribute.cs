/*
 * Declares an internal, behaviour-free attribute that can be applied to many kinds of code
 * element. It has two public boolean flags, AllMembers and Conditional, and is excluded from code
 * coverage.
 */
using System;
using System.Net.Http;

namespace Shire.Android.RefitInternalGenerated
{
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
	internal sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}
}
