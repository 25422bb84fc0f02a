using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using VelnefenLibrary;

namespace PageTypeDefinition
{
	/// <summary>
	/// Definition of a "NoPage". Basically an empty space. Never contains any usefull data.
	/// </summary>
	[Serializable]
	public class no_pagetyp : Page
	{
		#region Public Static Attributes

		/// <summary>
		/// The internal constant and the public TypeID hold the same value and must stay equal,
		/// because registration uses TypeId while GetTypeId returns TypeID.
		/// </summary>
		internal const byte TypeId = 0x30;

		/// <summary>
		/// The <see cref="TypeId"/> value that defines this type.
		/// </summary>
		public static readonly byte TypeID = 0x30;

		#endregion

		#region Public Static Constructor

		/// <summary>
		/// Registers this page type with <see cref="Page"/>.
		/// </summary>
		internal readonly static bool RegisteredTypeAndId = Page.RegisterTypeAndId(typeof(no_pagetyp), typeof(NoPage), TypeId);

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns always null as a NoPage contains no data.
		/// </summary>
		/// <remarks>This property is not beeing serialized as it is read-only!</remarks>
		[XmlIgnore()]
		public override Type ValueType
		{
			// A null ValueType and ObjectValue tell callers that this page carries no value at
			// all.
			get { return null; }
		}

		/// <summary>
		/// Returns always null as a NoPage contains no data.
		/// </summary>
		/// <remarks>This property is not beeing serialized as it is read-only!</remarks>
		[XmlIgnore()]
		public override object ObjectValue
		{
			get { return null; }
		}

		/// <summary>
		/// Returns always an empty string as a NoPage contains no data.
		/// </summary>
		/// <remarks>This property is not beeing serialized as it is read-only!</remarks>
		[XmlIgnore()]
		public override string MBusDataString
		{
			get { return ""; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the class <see cref="no_pagetyp"/>.
		/// </summary>
		public no_pagetyp() : base() { }

		/// <summary>
		/// Creates a new instance of the class <see cref="no_pagetyp"/>, and initializes it with another page reference.
		/// </summary>
		public no_pagetyp(no_pagetyp original) : base(original) { }

		/// <summary>
		/// Creates a new instance of the class <see cref="no_pagetyp"/> and initializes its data with the given page data.
		/// </summary>
		/// <param name="data">The original page data that should be loaded.</param>
		public no_pagetyp(byte[] data) : base(data) { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the given value to the Nopage. Obviously does nothing apart from returning in True indicating sucess.
		/// </summary>
		/// <param name="value">The value to be set (is ignored)</param>
		/// <returns>Always true indicating sucess</returns>
		public override bool SetValue(object value)
		{
			// Returning true lets generic code set values on every page without a special case for
			// this empty one.
			return true;
		}

		/// <summary>
		/// Returns the page data as a readable string.
		/// </summary>
		/// <returns>An empty string</returns>
		public override string DataToString(Page page)
		{
			// The page argument is ignored; the text is always empty, whatever page is passed.
			return "";
		}

		/// <summary>
		/// Returns the type id of this page.
		/// </summary>
		/// <returns>The <see cref="TypeID"/> of this page type</returns>
		public override byte GetTypeId()
		{
			return TypeID;
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Allways returns an empty string.
		/// </summary>
		public static string DataToString(object value)
		{
			return "";
		}

		#endregion
	}
}
