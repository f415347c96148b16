/*
 * Holds a key-and-index pair for custom dimensions and a helper that returns every value of an
 * enum type as a typed sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydaNix{
	public struct CustomDimMet {
		public string Key;
		public int Index;       //Index for the custom dimensions (scoped)

		public CustomDimMet(string k, int i)
        {
			this.Key = k;
			this.Index = i;
		}
	}

	public static class EnumUtil{
		public static IEnumerable<T> GetValues<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>();
		}
	}
}
