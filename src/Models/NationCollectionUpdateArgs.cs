/*
 * Event data saying whether an alliance's nations were just set up or need a display refresh.
 */
using System;

namespace Models {
	public class NationCollectionUpdateArgs : EventArgs {
		
		public enum UpdateType {
			Setup,
			RefreshDisplay
		}
		
		public NationCollectionUpdateArgs() {
		}
		
		public UpdateType Type {
			get; set;
		}
	}
}
