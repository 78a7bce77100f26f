/*
 * A spinner item for an optional subscription type, captioned with the enum's name.
 */
using static fenreVio.Api.DataObjects.User;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    public class SubscriptionTypeSpinnerModel : FenrevioSpinnerModel
    {
        public SubscriptionTypes? SubscriptionType { get; private set; }

        public SubscriptionTypeSpinnerModel(int index, SubscriptionTypes? subscriptionType) : base(index, "")
        {
            SubscriptionType = subscriptionType;
            // A null type gives an empty caption, because a nullable without a value returns an
            // empty string from ToString.
            Caption = SubscriptionType.ToString();
        }
    }
}
