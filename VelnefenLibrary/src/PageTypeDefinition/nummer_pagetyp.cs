using System;
using System.Text;
using System.Collections.Generic;
using BaseLibrary;
using System.IO;
using VelnefenLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
	/// <summary>
	/// A common page to store a number and a unit as ASCii chars.
	/// </summary>
	[Serializable]
	public class nummer_pagetyp : index_pagetyp
	{
		#region Public static Attributes

		/// <summary>
		/// Must stay equal to TypeID, since registration and GetTypeId read different fields.
		/// </summary>
		internal const byte TypeId = 0x38;

		/// <summary>
		/// The <see cref="TypeId"/> value that defines this type.
		/// </summary>
		public static readonly byte TypeID = 0x38;

		#endregion

		#region Public static Constructor

		/// <summary>
		/// Registers this page type with <see cref="Page"/>.
		/// </summary>
		internal readonly static bool RegisteredTypeAndId = Page.RegisterTypeAndId(typeof(nummer_pagetyp), typeof(NumberPage), TypeId);

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the current unit of the page. This must only contain letters or numbers but no symbols or space and should basicaly always be 3 chars or shorter..
		/// </summary>
		public string Unit { get; set; }

		/// <summary>
		/// Gets a human readable string with all page information.
		/// </summary>
		/// <remarks>This property is not beeing serialized as it is read-only!</remarks>
		[XmlIgnore()]
		public override string DebugText
		{
			get
			{
				string res = base.DebugText;
				// The unit is shown only for pages that are not locked as invalid, since a failed
				// Initialize leaves Unit unreliable.
				if (EnumLockLevel.Invalid != CurrentLockLevel)
				{
					// pad text and add newline if necessary
					if (string.IsNullOrEmpty(res))
						res = "";
					else if (res[res.Length - 1] != '\n')
						res += "\n";
					// pad text and add newline if necessary
					if (string.IsNullOrEmpty(res))
						res = "";
					else if (res[res.Length - 1] != '\n')
						res += "\n";
					// add subclass specific content
					res += (("Unit").PadLeft(Page.PaddingDebugAttribute) + " = " + Unit);
				}
				return res;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the class <see cref="nummer_pagetyp"/>.
		/// </summary>
		public nummer_pagetyp()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of the class <see cref="nummer_pagetyp"/> with a given value that will be the page content.
		/// </summary>
		/// <param name="row">The row of the new page.</param>
		/// <param name="column">The column of the new page.</param>
		/// <param name="value">The data to be set.</param>
		/// <param name="identifier">The page identifier to set.</param>
		public nummer_pagetyp(byte row, byte column, int value, string identifier = "")
			: base(row, column, value, identifier)
		{ }

		/// <summary>
		/// Creates a new instance of the class <see cref="nummer_pagetyp"/> and initializes it with another text referece.
		/// </summary>
		public nummer_pagetyp(nummer_pagetyp original)
			: base(original)
		{
			// A null original leaves Unit unset; a null Unit in the original is copied as
			// null.
			if (original != null)
			{
				//Load all
				this.Unit = original.Unit == null ? null : new string(original.Unit.ToCharArray());
			}
		}

		/// <summary>
		/// Creates a new instance of the class <see cref="nummer_pagetyp"/> and initializes its data with the given page data.
		/// </summary>
		/// <param name="data">The original page data that should be loaded.</param>
		public nummer_pagetyp(byte[] data)
			: base(data)
		{
			// Initialize runs after the base constructor has loaded MBusData, and it can only
			// clear IsValid, never set it when the base already failed.
			this.IsValid = Initialize() && IsValid;
		}

		#endregion

		#region Protected Methods

		protected bool Initialize()
		{
			bool res = false;
			try
			{
				//the data is split at ';', column 9 holds the unit as ascii chars
				List<byte[]> units = BaseLibrary.Array.Split(MBusData, (byte)';');
				// Fewer than ten fields, or a null split result, leaves Unit unset and returns
				// false, so the page is marked invalid without an error message.
				if (9 < units?.Count)
				{
					//Quality
					const int QUAL = 9;
					// An empty or null field becomes the literal text "{empty}", which is then
					// passed to FixUnit like any other unit text.
					string quality = (units[QUAL]?.Length > 0 ? System.Text.Encoding.ASCII.GetString(units[QUAL]) : "{empty}");
					System.Diagnostics.Debug.WriteLine($"[{Row}|{Column}] Column[{QUAL}] Hex : [{BaseLibrary.Byte.ToHex(units[QUAL], " ")}]");
					System.Diagnostics.Debug.WriteLine($"[{Row}|{Column}] Column[{QUAL}] Data: '{quality}'");

					// The quality field itself is used as the unit source; its content is not
					// checked, so any data with ten or more fields counts as valid.
					Unit = FixUnit(quality);
					//defaulting to true and not checking the QUAL for now.
					res = true;
				}
			}
			catch(InvalidDataException wex)
			{
				// Both catch blocks do the same thing: lock the page as invalid and record the
				// method name with the message, so DebugText then drops the unit line.
				this.CurrentLockLevel = EnumLockLevel.Invalid;
				string sStackTraceFunction = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name;
				this.LastErrorMessage = sStackTraceFunction + " : " + wex.Message;
			}
			catch (Exception ex)
			{
				this.CurrentLockLevel = EnumLockLevel.Invalid;
				string sStackTraceFunction = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name;
				this.LastErrorMessage = sStackTraceFunction + " : " + ex.Message;
			}
			return res;
		}

		/// <summary>
		/// Extends the preview to fill this class
		/// </summary>
		/// <param name="other">The page to compare with.</param>
		/// <param name="offline">Passed on to the base comparison.</param>
		/// <returns>A readable list of the differences.</returns>
		public override string DebugDiff(Page other, bool offline)
		{
			string res = base.DebugDiff(other, offline);
			// pad text and add newline if necessary
			if (string.IsNullOrEmpty(res))
				res = "";
			else if (res[res.Length - 1] != '\n')
				res += "\n";
			// Any other page type, including null, yields a Type line instead of a unit
			// comparison; with a null other the B name is empty.
			if (other is nummer_pagetyp)
			{
				nummer_pagetyp asOther = (nummer_pagetyp)other;
				// add subclass specific content
				if (!string.Equals(this.Unit?.Trim(), asOther.Unit?.Trim()))
					res += ("Unit").PadLeft(Page.PaddingDebugAttribute) + " : A = '" + (this.Unit) + "' <-> B = '" + (asOther.Unit) + "'\n";
			}
			else
			{
				res += ("Type").PadLeft(Page.PaddingDebugAttribute) + " : A = " + this.GetType().Name + " <-> B = " + other?.GetType().Name + "\n";
			}
			return res;
		}

		#endregion
	}
}
