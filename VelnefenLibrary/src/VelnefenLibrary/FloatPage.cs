/*
 * Wraps float_pagetyp, forwarding either a position, value, optional unit and identifier, or raw
 * page bytes, to the base constructors.
 */
using System;

using PageTypeDefinition;

namespace VelnefenLibrary {
	public class FloatPage:float_pagetyp {
		public FloatPage() {
		}

		public FloatPage(byte row, byte column, float value, string unit = "", string identifier = "")  : base(row, column, value, unit, identifier)  {
		}

		public FloatPage(Byte[] data)  : base(data) {
		}
	}
}
