/*
 * Event data telling listeners whether billing is supported.
 */
using System;

namespace Evdarel.Billing.StoreAdapters
{
	public class BillingSupportEventArgs:EventArgs
	{
		public bool IsSupported { get; set; }
	}
}
