/*
 * Event data carrying the app's unlock state: unlocked, locked, checking, billing unsupported or
 * unknown.
 */
using System;
namespace Evdarel.Billing
{
    public class IAPUnlockStateUpdateEventArgs : EventArgs
    {
        public enum AppUnlockState
        {
            UNLOCKED = 0,
            LOCKED,
            CHECKING,
            BILLING_UNSUPPORTED,
            UNKNOWN
        };

        public AppUnlockState State { get; set; }
    }


}
