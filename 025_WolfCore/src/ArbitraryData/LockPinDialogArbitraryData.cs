/*
 * Mutable options for a lock PIN dialog: a change-PIN flag plus a Type value, both assigned after
 * construction.
 */
using System;
namespace Wolf.Core.ArbitraryData
{
    public class LockPinDialogArbitraryData
    {
        public bool ChangingLockPin
        {
            get; set;
        }

        public Type FromViewModel
        {
            get; set;
        }

        public LockPinDialogArbitraryData()
        {
        }
    }
}
