using System;
using Newtonsoft.Json;

namespace BaseLibrary
{
	/// <summary>
	/// 3-state bool
	/// </summary>
	public class Bool
	{
		/// <summary>
		/// Void is first, so default(Facet) is Void, matching the parameterless constructor.
		/// </summary>
		public enum Facet
		{
			/// <summary>
			/// Void
			/// </summary>
			Void,
			/// <summary>
			/// Undefined
			/// </summary>
			Undefined,
			/// <summary>
			/// True
			/// </summary>
			True,
			/// <summary>
			/// False
			/// </summary>
			False
		}

		/// <summary>
		/// True
		/// </summary>
		public static Bool True { get => new Bool(Bool.Facet.True); }

		/// <summary>
		/// False
		/// </summary>
		public static Bool False { get => new Bool(Bool.Facet.False); }

		/// <summary>
		/// Undefined
		/// </summary>
		public static Bool Undefined { get => new Bool(Bool.Facet.Undefined); }

		/// <summary>
		/// Void
		/// </summary>
		public static Bool Void { get => new Bool(Bool.Facet.Void); }

		public static explicit operator Bool(bool value) => new Bool(value);

		/// <summary>
		/// Value
		/// </summary>
		public Bool.Facet Value { get; protected set; }

		/// <summary>
		/// True
		/// </summary>
		public bool Yes { get => Bool.Facet.True == this.Value; }

		/// <summary>
		/// False
		/// </summary>
		public bool No { get => Bool.Facet.False == this.Value; }

		/// <summary>
		/// Undefined
		/// </summary>
		public bool Unknown { get => Bool.Facet.Undefined == this.Value; }

		/// <summary>
		/// Void
		/// </summary>
		public bool Virgin { get => this.Value == Bool.Facet.Void; }

		/// <summary>
		/// Void
		/// </summary>
		public Bool() : this(Bool.Facet.Void) { }

		public Bool(Bool.Facet value)
		{
			this.Value = value;
		}

		public Bool(bool value)
		{
			this.Value = value ? Bool.Facet.True : Bool.Facet.False;
		}

		public override string ToString()
		{
			string output = "";
			switch (this.Value)
			{
				case Bool.Facet.Void: output = "not set"; break;
				case Bool.Facet.Undefined: output = "unknown"; break;
				case Bool.Facet.True: output = "yes"; break;
				case Bool.Facet.False: output = "no"; break;
				// Reached only by casting an integer outside the four facets to Facet.
				default: throw new ArgumentOutOfRangeException();
			}

			return output;
		}
	}
}
