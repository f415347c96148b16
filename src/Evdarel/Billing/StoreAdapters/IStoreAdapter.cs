/*
 * Store billing adapter contract: lifecycle hooks, purchase and restore triggers, a formatted
 * price, and a billing-support event.
 */
using System;

namespace Evdarel.Billing.StoreAdapters {

    public interface IStoreAdapter {

        event EventHandler<BillingSupportEventArgs> BillingSupportEvent;

        void OnEnable();
        void OnDisable();
        void Start();
        void TriggerIAP();
        void TriggerRestore();

        string GetFormattedPrice();
    }
}
