using System;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.MembershipPlan;

namespace Wolf.Android.Util
{
    /// <summary>
    /// Lists the payment subview models in order: card, billing, then profile. Each call returns a
    /// new array.
    /// </summary>
    public class PaymentSubviews : IPaymentSubviews
    {
		public Type[] GetSubviewTypes() =>
			new Type[]
					   {
							typeof(PaymentCardInfoViewModel),
							typeof(PaymentBillingInfoViewModel),
							typeof(PaymentProfileInfoViewModel),
					   };
	}
}
