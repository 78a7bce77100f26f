using System;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Core.ViewModels.Login;

namespace Wolf.Core.ViewModels.MembershipPlan
{
  public class BaseSignUpViewModel: BaseViewModel
  {
    public class NavObject
    {
      public bool CameFromLoginOrJoin { get; set; }
    }

    protected const string Tag = "Membership";

    protected bool CameFromLoginOrJoin;
    protected readonly IMembershipSettings membershipSettings;

    public BaseSignUpViewModel(ILocalSettings localSettings, IMembershipSettings membershipSettings)
      : base(localSettings)
    {
      this.membershipSettings = membershipSettings;
    }

    public virtual async Task Init(NavObject nav = null)
    {
      // A missing nav object is treated as not coming from login or join.
      CameFromLoginOrJoin = nav?.CameFromLoginOrJoin ?? false;
    }

    protected void ShowPairPopupOrDashboard()
    {
      // The pairing flow is offered only right after login or join and only when no console is
      // stored, and not on a built-in (its console is its own; it has no BLE pairing); otherwise the dashboard is shown.
      if (localSettings.Console == null && CameFromLoginOrJoin && !localSettings.IsBuiltIn)
      {
        ShowViewModel<FirstBleContainerViewModel>();
        return;
      }

      NavigateToDashboardViewModel();
    }
  }
}
