/*
 * Wraps counter_pagetyp with constructors that forward either a meter reading, high-resolution
 * rest, unit, digit count and identifier, or raw page bytes.
 */
using System;

using PageTypeDefinition;

namespace VelnefenLibrary {

	public class CounterPage:counter_pagetyp {
		public CounterPage() {
		}

		public CounterPage(byte row, byte column, float meterReading, UInt32 highResolutionRest, string unit, byte afterPointDigits, string identifier = "")  : base(row, column, meterReading, highResolutionRest, unit, afterPointDigits, identifier)  {
		}

		public CounterPage(Byte[] data)  : base(data) {
		}
	}
}
