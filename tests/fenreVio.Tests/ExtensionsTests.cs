using System;
using System.Runtime.Serialization;
using System.Windows.Input;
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

		class Command : ICommand
		{
			public bool Enabled;
			public int Runs;
			public event EventHandler CanExecuteChanged;
			public bool CanExecute(object parameter) => Enabled;
			public void Execute(object parameter) => Runs++;
		}

		[Fact]
		public void Enum_values_give_the_api_names_of_their_EnumMember()
		{
			Assert.Equal("all-time", Window.AllTime.GetAttribute<EnumMemberAttribute>().Value);
			Assert.Equal("all-time", Window.AllTime.GetEnumMemberAttributeValue());
			Assert.Null(Window.Week.GetAttribute<EnumMemberAttribute>());
		}

		[Fact]
		public void SafeExecute_runs_only_an_executable_command()
		{
			var command = new Command();
			command.SafeExecute();
			((ICommand)null).SafeExecute();
			command.Enabled = true;
			command.SafeExecute();
			Assert.Equal(1, command.Runs);
		}

		[Fact]
		public void Email_and_username_rules()
		{
			Assert.True("ann@example.com".IsValidEmail());
			Assert.False("ann@example".IsValidEmail());
			Assert.True("ann_b".IsValidUsername());
			Assert.False("ann".IsValidUsername());
			Assert.False("ann b".IsValidUsername());
			Assert.Equal("ann0", StringExtensions.UsernameFromEmail("ann@example.com", 4));
			Assert.Equal("a.nn", StringExtensions.UsernameFromEmail("a.n+n@example.com", 4));
		}
	}
}
