/*
 * Collects the billing and shipping addresses for a membership sign-up and keeps them in step with
 * the shared membershipSettings. When the view is shown, the country and state lists are rebuilt
 * with default selections, and then any saved values are laid over them. UpdateNextEnabled
 * recomputes whether Next is allowed from the text fields. Hiding the view or pressing Next writes
 * the fields back, with countries and states stored as codes. Skip resets the settings instead and
 * leaves the sign-up flow.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Api.CyberSource;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.MembershipPlan
{
	public class PaymentBillingInfoViewModel : BaseSignUpViewModel
	{
		#region Commands

		public ICommand NextCommand
		{
			get
			{
				return new MvxCommand(DoNext);
			}
		}

		public ICommand Skip
		{
			get
			{
				return new MvxCommand(DoSkip);
			}
		}

		#endregion

		/// <summary>
		/// The chosen plan from membershipSettings is put into the localized heading.
		/// </summary>
		public string Title
		{
			get
			{
				return string.Format(AppStrings.payment_chose_x_plan, membershipSettings.ChosenMembershipPlan);
			}
		}

		public readonly ObservableCollection<StateModel> States = new ObservableCollection<StateModel>();
		public readonly ObservableCollection<CountryModel> Countries = new ObservableCollection<CountryModel>();

		public readonly INC<string> BillingAddress = new NC<string>();
		public readonly INC<string> BillingCity = new NC<string>();
		public readonly INC<string> BillingPostal = new NC<string>();
		public readonly INC<CountryModel> BillingCountry = new NC<CountryModel>();
		public readonly INC<StateModel> BillingState = new NC<StateModel>();

		/// <summary>
		/// Starts true, so the shipping fields are left out of the Next check until the user
		/// unticks it.
		/// </summary>
		public readonly INC<bool> ShippingSameAsBilling = new NC<bool>(true);
		public readonly INC<string> ShippingAddress = new NC<string>();
		public readonly INC<string> ShippingCity = new NC<string>();
		public readonly INC<string> ShippingPostal = new NC<string>();
		public readonly INC<CountryModel> ShippingCountry = new NC<CountryModel>();
		public readonly INC<StateModel> ShippingState = new NC<StateModel>();

		public readonly INC<bool> NextEnabled = new NC<bool>();

		public PaymentBillingInfoViewModel(ILocalSettings localSettings, IMembershipSettings membershipSettings) : base(localSettings, membershipSettings)
		{
		}

		#region Event Handlers Pt. I - initializing the view

		public override async Task OnViewShown()
		{
			await base.OnViewShown();

			// Lists must be filled before restoring saved settings, because the restore looks up
			// countries and states in these collections.
			PopulateCountryList();
			PopulateStateList();
			PopulateFromMembershipSettings();
		}

		protected override void OnViewHidden()
		{
			base.OnViewHidden();

			PopulateMembershipSettings();
		}

		void PopulateCountryList()
		{
			var index = 0;
			Countries.Clear();

			// The index follows enum order, so each model's index matches its position in
			// Countries.
			foreach (CountryExtensions.Country country in Enum.GetValues(typeof(CountryExtensions.Country)))
			{
				Countries.Add(new CountryModel(index, country));
				index++;
			}

			// United States is the default billing country, and shipping gets the same model
			// instance. A saved country code later replaces this in
			// PopulateFromMembershipSettings.
			BillingCountry.Value = Countries.FirstOrDefault(x => x.Country == CountryExtensions.Country.UnitedStates);
			ShippingCountry.Value = BillingCountry.Value;
		}

		void PopulateStateList()
		{
			var index = 0;
			States.Clear();

			foreach (StateExtensions.States state in Enum.GetValues(typeof(StateExtensions.States)))
			{
				States.Add(new StateModel(index, state));
				index++;
			}

			// The first state in enum order is the default, shared by billing and shipping.
			BillingState.Value = States.FirstOrDefault();
			ShippingState.Value = BillingState.Value;
		}

		#endregion

		#region Event Handlers Pt. III - Dependant Event Handler Calculations

		/// <summary>
		/// The attribute lists the fields this check tracks. Country and state selections are not
		/// among them and play no part in the result.
		/// </summary>
		[DependsOnAttribute(nameof(BillingAddress), nameof(BillingCity), nameof(BillingPostal), nameof(ShippingSameAsBilling), nameof(ShippingAddress), nameof(ShippingCity), nameof(ShippingPostal))]
		void UpdateNextEnabled()
		{
			// Address, city and postal code each need a character that is not whitespace. For
			// example, if ShippingSameAsBilling is false and the shipping city is "  ",
			// NextEnabled becomes false even when billing is complete.
			var addressInfoEntered = !string.IsNullOrWhiteSpace(BillingAddress.Value) &&
									 !string.IsNullOrWhiteSpace(BillingCity.Value) &&
									 !string.IsNullOrWhiteSpace(BillingPostal.Value);

			if (!ShippingSameAsBilling.Value)
			{
				var shippingInfoEntered = !string.IsNullOrWhiteSpace(ShippingAddress.Value) &&
										  !string.IsNullOrWhiteSpace(ShippingCity.Value) &&
										  !string.IsNullOrWhiteSpace(ShippingPostal.Value);

				addressInfoEntered &= shippingInfoEntered;
			}

			NextEnabled.Value = addressInfoEntered;
		}

		#endregion

		#region Other Context Dependant Methods

		void PopulateMembershipSettings()
		{
			// While the box is ticked, the shipping fields are overwritten with the billing
			// values, so the saved shipping address equals the billing one. The restore relies on
			// this to tick the box again.
			if (ShippingSameAsBilling.Value)
			{
				ShippingAddress.Value = BillingAddress.Value;
				ShippingCity.Value = BillingCity.Value;
				ShippingPostal.Value = BillingPostal.Value;
				ShippingCountry.Value = BillingCountry.Value;
				ShippingState.Value = BillingState.Value;
			}

			membershipSettings.BillingAddress = BillingAddress.Value;
			membershipSettings.BillingCity = BillingCity.Value;
			membershipSettings.BillingPostal = BillingPostal.Value;
			// A missing selection is stored as null. The restore skips null codes, so the list
			// defaults stay in place.
			membershipSettings.BillingCountry = BillingCountry.Value?.Country.GetCountryCode();
			membershipSettings.BillingState = BillingState.Value?.State.GetStateCode();

			membershipSettings.ShippingAddress = ShippingAddress.Value;
			membershipSettings.ShippingCity = ShippingCity.Value;
			membershipSettings.ShippingPostal = ShippingPostal.Value;
			membershipSettings.ShippingCountry = ShippingCountry.Value?.Country.GetCountryCode();
			membershipSettings.ShippingState = ShippingState.Value?.State.GetStateCode();
		}

		void PopulateFromMembershipSettings()
		{
			BillingAddress.Value = membershipSettings.BillingAddress;
			BillingCity.Value = membershipSettings.BillingCity;
			BillingPostal.Value = membershipSettings.BillingPostal;

			if (membershipSettings.BillingCountry != null)
			{
				// If no country has a matching code, FirstOrDefault leaves the selection null.
				BillingCountry.Value = Countries.FirstOrDefault(x => x.Country.GetCountryCode().Equals(membershipSettings.BillingCountry));
			}

			if (membershipSettings.BillingState != null)
			{
				BillingState.Value = States.FirstOrDefault(x => x.State.GetStateCode().Equals(membershipSettings.BillingState));
			}

			// Only the street line is compared. A missing saved shipping address, or one equal to
			// the billing address, ticks the box, and the saved shipping city, postal code,
			// country and state are then not loaded.
			ShippingSameAsBilling.Value = membershipSettings.ShippingAddress == null || membershipSettings.ShippingAddress.Equals(BillingAddress.Value);

			if (!ShippingSameAsBilling.Value)
			{
				ShippingAddress.Value = membershipSettings.ShippingAddress;
				ShippingCity.Value = membershipSettings.ShippingCity;
				ShippingPostal.Value = membershipSettings.ShippingPostal;

				if (membershipSettings.ShippingCountry != null)
				{
					ShippingCountry.Value = Countries.FirstOrDefault(x => x.Country.GetCountryCode().Equals(membershipSettings.ShippingCountry));
				}

				if (membershipSettings.ShippingState != null)
				{
					ShippingState.Value = States.FirstOrDefault(x => x.State.GetStateCode().Equals(membershipSettings.ShippingState));
				}
			}
		}

		/// <summary>
		/// The fields are saved before navigating, so the card screen sees the current addresses.
		/// CameFromLoginOrJoin is passed on.
		/// </summary>
		void DoNext()
		{
			PopulateMembershipSettings();
			ShowViewModel<PaymentCardInfoViewModel>(new NavObject { CameFromLoginOrJoin = CameFromLoginOrJoin });
		}

		/// <summary>
		/// Skip clears the settings through Reset rather than saving the typed addresses.
		/// </summary>
		void DoSkip()
		{
			membershipSettings.Reset();
			ShowPairPopupOrDashboard();
		}

		#endregion

		#region Models

		/// <summary>
		/// A spinner entry labelled with the country's name that keeps its enum value for code
		/// lookups.
		/// </summary>
		public class CountryModel : FenrevioSpinnerModel
		{
			public CountryExtensions.Country Country { get; }

			public CountryModel(int index, CountryExtensions.Country country) : base(index, country.GetCountryName())
			{
				Country = country;
			}
		}

		/// <summary>
		/// A spinner entry labelled with the state's code rather than a full name.
		/// </summary>
		public class StateModel : FenrevioSpinnerModel
		{
			public StateExtensions.States State { get; }

			public StateModel(int index, StateExtensions.States state) : base(index, state.GetStateCode())
			{
				State = state;
			}
		}

		#endregion
	}
}
