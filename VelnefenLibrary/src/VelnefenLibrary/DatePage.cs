/*
 * Wraps datum_pagetyp, forwarding either a position, DateTime and identifier, or raw page bytes,
 * to the base constructors.
 */
using System;

using PageTypeDefinition;

namespace VelnefenLibrary {

	public class DatePage:datum_pagetyp {
		public DatePage() {
		}

		public DatePage(byte row, byte column, DateTime value, string identifier = "")  : base(row, column, value, identifier)  {
		}

		public DatePage(Byte[] data)  : base(data) {
		}
	}
}
