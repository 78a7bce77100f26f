/*
 * Holds fixed settings for the payment gateway: a merchant identifier, subscription profile
 * strings, key arrays for test and production, and the two endpoint URLs with the production host
 * name.
 */
namespace Shire.Core.Api.CyberSource {
    public static class AccountConstants    {
        public const string FenrevioMerchantId = "<MERCHANT_ID>";        public const string Frequency = "on-demand";        public const string SubscriptionPaymentMethod = "credit card";        public const string SubscriptionTitle = "On-Demand Profile";

        /// <summary>
        /// Both arrays have four entries in the same layout, and each ends with the same short
        /// numeric string.
        /// </summary>
        public static readonly string[] TestTransactionKeys = new [] { "cprs@Hj7@tK5M`GIWFd3YuGIP2Bkoeiu4e[k6ejfNFDpmT1EHxJtHsrmhES1NV.i@Q5FNfw0FIF8xU8NT8Cow4S1P4qtNTqhv6m4uj8mPKro6EoUY5", "J`x[5DvqmnUSz2F;rxgPxlTlKhp7cJ[NmQokKQfQIKU2vWPOxRhuVRz0{Nd@s:ho;6O1vrLNA`d5w0mkRWs2qg2EZ@7q@2hMsDzljD`W46t1uVgoW1", "D4`wYZ`@Mw`sAq:2w6w(TqhgU@N20{4Mu@QKSaVb3R[w(gJlNF6G5GUehQV4jbjvbS(F,Yl[Nef[nDEM{II1Y0RaGJurHqeTm,;JtR[47s7K{Pq{Kt", "99"};        public static readonly string[] TransactionKeys = new [] { "HQeh9pvdu.nxdchhl.26UfBm62T1iVSLeJE`pSmX`3s{k4H9Nv`{ePdgbGQuX4.lDWqqIhOo{R0WlPPttYpRLbwb*J{RmMy1Vw56TLSoU@l7`jdl`5", ":TUHpem5cq7N)xOsZk0xV-:Nx2hEeOcAuIgVd-lLOH0N1U4cttjG23DxtjUlULlA05teQh3-F{Qjx;wcJw)vIHFgigz-k1C5hozWmJR1JZ`7LC[AfJ", "BJ:HseBGhwB[pStMVm4E3Klk:5WTz3WvLVhAzRqLUBU4,K:0TUaugPtUIkgBgYVAR{f171SDmj3lOq0SAN;rvfOjN;Mq6MkdZpOu0@F7BR4e;M1(TB", "99" };
        /// <summary>
        /// The two URLs differ only in host. ProductionHost repeats the production URL's host on
        /// its own.
        /// </summary>
        public const string TestUrl = "https://ics2wstesta.ic3.com/commerce/1.x/transactionProcessor";        public const string ProductionUrl = "https://ics2wsa.ic3.com/commerce/1.x/transactionProcessor";        public const string ProductionHost = "ics2wsa.ic3.com";    }}
