/*
 * Declares an empty Unity component for billing, with no behaviour of its own.
 */
using UnityEngine;
using Evdarel.Billing;
using Evdarel.Billing.StoreAdapters;

namespace Evdarel.Billing
{
	public class IAPBillingManager : MonoBehaviour { }

}
