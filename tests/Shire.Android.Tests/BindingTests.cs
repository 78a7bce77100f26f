/*
 * Checks that an MvvmCross one-way binding to a bindable field updates its view target once when
 * the field changes, and not again when the model then raises a change for all properties.
 */
using System.ComponentModel;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using Xunit;

namespace Shire.Android.Tests
{
	public class BindingTests
	{
		sealed class Model : INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler PropertyChanged;
			public readonly INC<bool> Connected = new NC<bool>();
			public void RaiseAll() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(""));
		}

		sealed class View : IMvxBindingContextOwner
		{
			public IMvxBindingContext BindingContext { get; set; }
			public int Shown;
			bool message;
			/// <summary>
			/// Shown counts each set to true, so a second update of the target would make it 2.
			/// </summary>
			public bool Message { get => message; set { message = value; if (value) Shown++; } }
		}

		[Fact]
		public void A_bindable_field_updates_its_target_once_per_change_of_its_own()
		{
			var model = new Model();
			var view = new View { BindingContext = new MvxBindingContext(model) };
			var set = view.CreateBindingSet<View, Model>();
			set.Bind(view).For(v => v.Message).To(m => m.Connected).OneWay();
			set.Apply();

			model.Connected.Value = true;
			model.RaiseAll(); // "all properties changed": a field is not a property
			Assert.Equal(1, view.Shown);
		}
	}
}
