/*
 * Implements IStoreAdapter with empty members: every call does nothing, GetFormattedPrice returns
 * an empty string, and this class never raises BillingSupportEvent.
 */
using UnityEngine;
using Evdarel.Billing;

namespace Evdarel.Billing.StoreAdapters {
	// dummy class for unity build
	public class GenericAdapter : IStoreAdapter {
		public event System.EventHandler<BillingSupportEventArgs> BillingSupportEvent;
		
		public virtual void OnEnable() {}
		public virtual void OnDisable() {}
		
		public virtual void Start() {}
		
		public virtual void TriggerIAP() {}
		public virtual void TriggerRestore() {}
		
		public virtual string GetFormattedPrice() { return string.Empty;  }
	}
}
