/*
 * Holds one NationStateMemento, replaced as a whole through its setter.
 */
using UnityEngine;

namespace Models {
	public class NationStateMemory {
		public NationStateMemory() {
			
		}
		public NationStateMemento Memento {
			get; set;
		}
		
		
	}
}
