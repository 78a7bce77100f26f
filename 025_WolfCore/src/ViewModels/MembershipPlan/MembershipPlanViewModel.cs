/*
 * Offers a yearly and a monthly plan and records the selected store item in
 * membershipSettings.ChosenStoreItem. Init loads the store items, then clears IsLoading and
 * selects monthly even when loading fails. OnViewShown reselects yearly when the stored Months is
 * 12. Next goes to billing, Skip resets membership before leaving, and Back depends on whether the
 * screen was reached from login or join.
 */
using System;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Refit;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Login;

namespace Wolf.Core.ViewModels.MembershipPlan
{
  public class MembershipPlanViewModel: BaseSignUpViewModel
  {
    readonly IFenrevioApiService fenreVioApi;

    StoreItem yearlyItem;
    StoreItem monthlyItem;

    /// <summary>
    /// Expression-bodied, so each read creates a new command.
    /// </summary>
    public MvxCommand YearlyPlanGetStartedCommand => new MvxCommand(DoYearlyPlanGetStarted);
    public MvxCommand MonthlyPlanGetStartedCommand => new MvxCommand(DoMonthlyPlanGetStarted);
    public MvxCommand SkipCommand => new MvxCommand(DoSkip);
    public MvxCommand NextCommand => new MvxCommand(DoNext);
    public MvxCommand GoBack => new MvxCommand(DetermineBackLocation);

    public readonly INC<bool> YearlyPlanSelected = new NC<bool>();
    public readonly INC<bool> MonthlyPlanSelected = new NC<bool>();
    public readonly INC<float> YearlyPlanPrice = new NC<float>();
    public readonly INC<float> MonthlyPlanPrice = new NC<float>();
    public readonly INC<string> YearlyPlanName = new NC<string>();
    public readonly INC<string> MonthlyPlanName = new NC<string>();
    public readonly INC<bool> IsLoading = new NC<bool>(true);
    public readonly INC<bool> FailedLoad = new NC<bool>();

    /// <summary>
    /// The yearly price is shown per month, rounded up: 59.99 / 12 = 4.999 becomes 5. The monthly
    /// price is rounded to the nearest whole number: 9.99 becomes 10. A missing item gives 0.
    /// </summary>
    int yearlyPlanPricePerMonth => (int)Math.Ceiling((yearlyItem?.Price ?? 0) / 12);
    int monthlyPlanPricePerMonth => (int)Math.Round(monthlyItem?.Price ?? 0);

    public MembershipPlanViewModel(ILocalSettings localSettings, IFenrevioApiService fenreVioApi, IMembershipSettings membershipSettings)
      : base (localSettings, membershipSettings)
    {
      this.fenreVioApi = fenreVioApi;
    }

    public override async Task Init(NavObject nav)
    {
      await base.Init(nav);
      try
      {
        await PopulatePrices();
      }
      catch (Exception e)
      {
        Log.Error(Tag, $"Error retrieving store items", e.GetBaseException());
        FailedLoad.Value = true;
      }
      finally
      {
        IsLoading.Value = false;
        // Runs after a failed load too; monthlyItem is then null, and so is ChosenStoreItem.
        DoMonthlyPlanGetStarted();
      }
    }

    public override async Task OnViewShown()
    {
      // A null membershipSettings falls through to monthly. The selection runs before the base
      // call.
      if (membershipSettings?.Months == 12)
      {
        DoYearlyPlanGetStarted();
      }
      else
      {
        DoMonthlyPlanGetStarted();
      }

      await base.OnViewShown();
    }

    async Task PopulatePrices()
    {
      var storeItems = await membershipSettings.GetStoreItems();
      // Index 0 is taken as yearly and index 1 as monthly; fewer than two items throws, and Init
      // then sets FailedLoad.
      yearlyItem = storeItems[0];
      monthlyItem = storeItems[1];

      YearlyPlanPrice.Value = yearlyPlanPricePerMonth;
      MonthlyPlanPrice.Value = monthlyPlanPricePerMonth;
      YearlyPlanName.Value = yearlyItem.Name;
      MonthlyPlanName.Value = monthlyItem.Name;
    }

    void DoYearlyPlanGetStarted()
    {
      // The other flag is cleared before this one is set, so the two flags are never true
      // together.
      MonthlyPlanSelected.Value = false;
      YearlyPlanSelected.Value = true;
      membershipSettings.ChosenStoreItem = yearlyItem;
    }

    void DoMonthlyPlanGetStarted()
    {
      YearlyPlanSelected.Value = false;
      MonthlyPlanSelected.Value = true;
      membershipSettings.ChosenStoreItem = monthlyItem;
    }

    void DoNext()
    {
      ShowViewModel<PaymentBillingInfoViewModel>(new NavObject{CameFromLoginOrJoin = CameFromLoginOrJoin});
    }

    void DoSkip()
    {
      // Clears the chosen plan before leaving the sign-up flow.
      membershipSettings.Reset();
      ShowPairPopupOrDashboard();
    }

    void DetermineBackLocation()
    {
      if (CameFromLoginOrJoin)
      {
        ShowPairPopupOrDashboard();
      }
      else
      {
        // Reached from elsewhere, Back closes this screen.
        CloseViewModel.SafeExecute();
      }
    }
  }
}
