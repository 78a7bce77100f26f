/*
 * Checks the enum attribute lookups and the string rules for e-mails and usernames.
 */
using System;
using System.Runtime.Serialization;
using fenreVio.Extensions;
using Xunit;

namespace fenreVio.Tests
{
	public class ExtensionsTests
	{
		enum Window
		{
			[EnumMember(Value = "all-time")] AllTime,
			Week
		}

		[Fact]
		public void Enum_values_give_the_api_names_of_their_EnumMember()
		{
			Assert.Equal("all-time", Window.AllTime.GetAttribute<EnumMemberAttribute>().Value);
			Assert.Equal("all-time", Window.AllTime.GetEnumMemberAttributeValue());
			// A member without EnumMember gives null rather than throwing.
			Assert.Null(Window.Week.GetAttribute<EnumMemberAttribute>());
		}

		[Fact]
		public void Email_and_username_rules()
		{
			Assert.True("ann@example.com".IsValidEmail());
			Assert.False("ann@example".IsValidEmail());
			Assert.True("ann_b".IsValidUsername());
			// Three characters and a space both fail the username rule, while ann_b passes.
			Assert.False("ann".IsValidUsername());
			Assert.False("ann b".IsValidUsername());
			// With 4, the three-letter ann is padded to ann0; in the second case the plus is
			// dropped and the dot kept.
			Assert.Equal("ann0", StringExtensions.UsernameFromEmail("ann@example.com", 4));
			Assert.Equal("a.nn", StringExtensions.UsernameFromEmail("a.n+n@example.com", 4));
		}
	}
}
