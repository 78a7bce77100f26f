using System;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>On a built-in: the pre-login Join refuses a taken e-mail and takes a new one on to the user details, where
    /// a password too short is refused and good details make the free account; then its plan screen -> billing address -> card (a Discover card, sent as one); the card payment
    /// gateway's stand-in answers unpaid, so the payment error shows and nothing opens behind the wall.</summary>
    public class PayTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public PayTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void OnABuiltInTheFreeAccountsCardIsDeclinedAndNothingOpensBehindTheWall()
        {
            var output = HostRun.OutputWith(null, api.Url, new[] { "--built-in", "MTKArgon" }, "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button",
                "wait 2", "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                "text input_email owner@example.com", "click register_button", "waitfor: PreLoginPagerView is being resumed",
                "click registration_join_button", "wait 2", "text emailEditText runner@example.com", "click nextButton",
                "waitfor: host: toast This email is already in use.", "text emailEditText new-runner@example.com", "click nextButton",
                "waitfor: \"childViewModel\":\"Wolf.Core.ViewModels.Prelogin.Join.JoinUserDetailsViewModel\"", "wait 1",
                // the details with a password too short, then a good one: the new account is made and signed in
                "text passwordEditText short", "text firstNameEditText Nora", "text lastNameEditText Newrunner", "click birthdayEditText", "wait 1",
                "text custom 1990-05-01", "click button1", "wait 1", "screen", "click nextButton", "text passwordEditText long-enough-1",
                "click nextButton", "waitfor: MembershipPlanView is being resumed", "click tv_next",
                "waitfor: PaymentBillingInfoView is being resumed",
                // the city left out, then given; a card number that fails its check, then a good one
                "text frag_join_payment_billing_address 12 Elm Street", "text frag_join_payment_billing_postal 84321", "click tv_next",
                "text frag_join_payment_billing_city Logan", "click tv_next", "waitfor: PaymentCardInfoView is being resumed", "wait 1", "screen",
                "text frag_join_payment_card_number 4111 1111 1111 1112", "text frag_join_payment_card_security_code 123", "click tv_next",
                "text frag_join_payment_card_number 6011111111111117",
                // a promo code for a quarter off, then one that makes the month free: the charge line tells each
                "click frag_join_payment_promo_code_text", "text frag_join_payment_promo_code SPRING25", "wait 5", "screen",
                "text frag_join_payment_promo_code FREEMONTH", "wait 5", "screen", "click tv_next",
                "waitfor: host: toast There was a problem with your payment.", "wait 2", "quit");

            var taken = output.IndexOf("host: toast This email is already in use.", StringComparison.Ordinal);
            Assert.True(taken > 0, "Join did not refuse the taken e-mail");
            Assert.True(output.IndexOf("\"ParameterValues\":{\"Email\":\"new-runner@example.com\"", taken, StringComparison.Ordinal) > 0,
                "Join's Continue did not take the new e-mail on to the user details");
            var details = output.IndexOf("fragment Wolf.Android.Views.Prelogin.Join.JoinUserDetailsView shown", taken, StringComparison.Ordinal);
            Assert.True(details > 0, "the user details were not shown");
            Assert.True(output.IndexOf("passwordEditText  JoinLoginEditTextView  shown  \"short\" error \"The password is too short.\"", details, StringComparison.Ordinal) > 0,
                "the short password's error did not show");
            Assert.True(output.IndexOf("birthdayEditText  JoinLoginEditTextView  shown  \"05/01/1990\"", details, StringComparison.Ordinal) > 0, "the birthday picked did not show");
            Assert.True(output.IndexOf("host: click: nextButton is not enabled", details, StringComparison.Ordinal) > 0, "Continue took a password too short");
            var created = api.Store.UserByLogin("new-runner@example.com");
            Assert.True(created != null, "the account was not created");
            Assert.Equal(("Nora", "Newrunner", "1990-05-01", "long-enough-1"), ((string)created["firstname"], (string)created["lastname"], (string)created["birthday"], (string)created["password"]));
            Assert.True(output.IndexOf($"Finished adding user to authenticated users list [id: {(string)created["id"]}]", details, StringComparison.Ordinal) > 0, "the new account was not signed in");
            var billing = output.IndexOf("host: start Wolf.Android.Views.MembershipPlan.PaymentBillingInfoView", StringComparison.Ordinal);
            Assert.True(billing > 0, "the plan's Next did not open the billing screen");
            var card = output.IndexOf("host: start Wolf.Android.Views.MembershipPlan.PaymentCardInfoView", billing, StringComparison.Ordinal);
            Assert.True(card > 0, "the billing screen's Next did not open the card screen");
            Assert.True(output.IndexOf("host: click: tv_next is not enabled", billing, StringComparison.Ordinal) < card, "Next took the billing screen without a city");
            // the charge line, from its template's slots: the plan, then a quarter off, then free with the activation code
            var charge = "frag_join_payment_card_feetop_text  FenrevioTextView  shown  ";
            var plain = output.IndexOf(charge + "\"+ You will be charged ¤15 (¤15.00 per month)\"", card, StringComparison.Ordinal);
            var quarterOff = output.IndexOf(charge + "\"+ You will be charged ¤15 ¤11.24 (¤11.24 per month)\"", card, StringComparison.Ordinal);
            Assert.True(plain > 0 && quarterOff > plain && output.IndexOf(charge + "\"+ ¤15 ¤0 with your activation code\"", quarterOff, StringComparison.Ordinal) > 0,
                "the card screen's charge line did not tell the plan's cost and each promo code's");
            Assert.True(output.IndexOf("host: click: tv_next is not enabled", card, StringComparison.Ordinal) > card, "Next took a card number that fails its check");
            var declined = output.IndexOf("CyberSource response not successful, ReasonCode = 203", card, StringComparison.Ordinal);
            Assert.True(declined > 0, "the payment did not reach the gateway's stand-in");
            lock (api.Store.Gate)
                Assert.Equal("004", Assert.Single(api.Store.CardTypes)); // the Discover card goes as a Discover's, not as a Visa's (001)
            Assert.True(output.IndexOf("host: toast There was a problem with your payment.", declined, StringComparison.Ordinal) > 0, "the payment error did not show");
            Assert.Equal(2, output.Split("host: toast There was a problem with your payment.").Length); // shown once
            Assert.True(output.IndexOf("host: start", card + 1, StringComparison.Ordinal) < 0, "a screen opened behind the wall");
            Assert.DoesNotContain("the app crashed", output);
        }
    }
}
