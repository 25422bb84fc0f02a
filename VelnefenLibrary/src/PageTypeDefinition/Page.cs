using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Reflection;

using VelnefenLibrary.DataTypes.PageTypeDefinition;

using VelnefenLibrary;
using BaseLibrary;

/// <summary>
///     Base are all M-Bus data type definitions
/// </summary>
namespace PageTypeDefinition
{
    /// <summary>
    ///     Base class for all M-Bus data types.
    /// </summary>
    [Serializable]
    public abstract class Page : IMBusPage
    {

        // members
        #region members
        // debug helper, that assigns the default value to its argument
        // and prevents inlining
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public static void Nop<T1>(out T1 x) { x = default(T1); }

        /// <summary>
        ///     Callback type used to set debug function already during
        ///     initialization of a hardware page.
        /// </summary>
        /// <param name="text">Text string to be written</param>
        public delegate void WriteDebugHandler(string text);
        /// <summary>
        ///     Callback used to set debug function already during
        ///     initialization of a hardware page.
        /// </summary>
        public static WriteDebugHandler DebugInitialize = null;


        /// <summary>
        ///     Type id, that is used to represent an invalid data type.
        /// </summary>
        internal const byte TypeInvalid = 0;

        /// <summary>
        ///     ASCII code for the ';' character, that is used by all M-Bus
        ///     pages to separate the data fields of the data description.
        /// </summary>
        internal const byte DataDelimiter = (byte)';';

        /// <summary>
        ///     Static storage of the last error message, that occurred.
        /// </summary>
        public static string LastErrorStatic { get; internal set; }

        /// <summary>
        ///     Static storage of the last exception, that was thrown.
        /// </summary>
        public static System.Exception LastExceptionStatic { get; internal set; }

        /// <summary>
        ///     Delegate used to get a page object from the matrix 
        ///     representation of the project.
        /// </summary>
        /// <param name="row">Row of the page to be taken</param>
        /// <param name="column">Column of the page to be taken</param>
        /// <param name="pageList">List of pages to search in</param>
        /// <returns>Page that has been found or NULL.</returns>
        public delegate Page GetPageHandler(byte row, byte column, List<Page> pageList);

        /// <summary>
        ///     Callback delegate that provides a function, that is capable
        ///     of returning a page from its matrix position.
        /// </summary>
        public static Page.GetPageHandler GetPageFunction { get; set; }

        
        /// <summary>
        ///     Specifies how whether data pages are to be send to the M-Bus device.
        ///     This can be either 'all pages (cells)' or just the modified cells.
        /// </summary>
        public static bool WriteModifiedCells { get; set; } = false;


        public static byte IndentDebugAttribute = 2;

        public static byte PaddingDebugAttribute = 20;

        /// <summary>
        ///     Global DebugID counter, counting the number of debug IDs
        ///     issued by this class.
        /// </summary>
        public static uint DebugID_Counter = 1;

        /// <summary>
        ///     Mode used to select the target matrix row, that is designated to receive write commands. 
        /// </summary>
        public static int WriteRow { get; set; } = -1;

        /// <summary>
        ///     Registered page types (type and alias type) by their type id.
        /// </summary>
        public static Dictionary<byte, Tuple<System.Type, System.Type>> PageTypes { get; } = new Dictionary<byte, Tuple<System.Type, System.Type>>();
        #endregion

        // properties
        #region properties

        #region implement 'IMBusPage'

        public Point MatrixUnitCoordinates { get; set; } = Point.Empty;

        /// <summary>
        ///     Bit set, once the page is marked as 'dirty'. This is used to
        ///     detect value changes of pages that need to be written back to
        ///     the M-Bus module.
        /// </summary>
        public bool HasBeenChanged { get; set; } = false;
        #endregion

        /// <summary>
        ///     Text of the last error messsage caught.
        /// </summary>
        [XmlIgnore]
        public string LastErrorMessage { get; protected set; } = "";

        /// <summary>
        ///     Exception caught when failing to initialize a page object.
        /// </summary>
        [XmlIgnore]
        public System.Exception LastException { get; protected set; } = null;

        /// <summary>
        ///     Indicator if the page has been defined correctly.
        /// </summary>
        [XmlIgnore]
        public bool IsValid { get; protected set; } = true;
        #endregion

        /// <summary>
        ///     The abstract value type, that is used to generically access
        ///     M-Bus content based on VelnefenLibrary.Page abstraction.
        /// </summary>
        public abstract System.Type ValueType { get; }

        /// <summary>
        ///     The abstract object value, that is used to to generically access
        ///     M-Bus content based on VelnefenLibrary.Page abstraction.
        /// </summary>
        public abstract object ObjectValue { get; }

        /// <summary>
        ///     The abstract M-Bus data string, that is used to generically access
        ///     M-Bus views based on VelnefenLibrary.Page abstraction. 
        /// </summary>
        public abstract string MBusDataString { get; }

        /// <summary>
        ///     Try to set the value of a page.
        /// </summary>
        /// <param name="data">Page value to be set</param>
        /// <returns>True, if the value has been set, otherwise false</returns>
        public abstract bool SetValue(object data);

        /// <summary>
        ///     Generic abstract method used to convert a generic page object into
        ///     a page specific M-Bus string representation, no matter the page 
        ///     value type.
        /// </summary>
        /// <param name="page">Page object to be converted into a string</param>
        /// <returns>String representing mbus data</returns>
        public abstract string DataToString(Page page);

        /// <summary>
        ///     Return the type id of a page instance. This 
        ///     method *is* required, as turning the .NET object type into an 
        ///     appropriate M-Bus reference id is required in various places.
        /// </summary>
        /// <returns>The unique type id of a certain item page class</returns>
        public abstract byte GetTypeId();


        /// <summary>
        /// Force to Write the values to the Device
        /// </summary>
        public static bool ForceWrite
        {
            get {

                // ForceWrite is just the inverse view of WriteModifiedCells; both share one static
                // flag, so setting either changes the other for all pages.
                return (!WriteModifiedCells);
            }
            set {
                WriteModifiedCells = !value;
            }
        }

        /// <summary>
        ///     Virtual id as used while handling an offline projects page list.
        /// </summary>
        public int VirtualCell_ID { get; set; }

        /// <summary>
        ///     Row id of the cell within the project matrix representation
        /// </summary>
        public byte Row { get; set; }

        /// <summary>
        ///     Column id of the cell within the project matrix representation
        /// </summary>
        public byte Column { get; set; }

        /// <summary>
        ///     Layer id of the page cell [0..255]
        /// </summary>
        public virtual int Layer { get; set; }

        /// <summary>
        ///     It the page is a layer page, if containes *all* it's variations
        ///     including type.
        /// </summary>
        public VelnefenLibrary.LayerPage LayerPage { get; set; }

        /// <summary>
        ///     Identifier string attached to the cell.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        ///     Effective lock level required to change the value of the page 
        ///     represented by this cell.
        /// </summary>
        public EnumLockLevel LockLevel
        {
            // LockLevel and AccessLockLevel are two views of the same AccessLevel byte; reading an
            // unknown code returns Invalid.
            get { return AccessLockLevel; }
            set { AccessLockLevel = value; }
        }

        /// <summary>
        ///     Plain unit string that should be displayed along with the current
        ///     value of this page on re- or reading.
        /// </summary>
        public virtual string Unit { get; set; }

        /// <summary>
        ///     Indicator if the value of this page is readonly
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        ///     Indicator if the value of this page is treated as 'prorected'
        ///     by the device software. This means, the value cannot be neither
        ///     read or changed.
        /// </summary>
        public bool Protected { get; set; }

        /// <summary>
        ///     Indicator if page's content is supposed to be written regardless
        ///     of readonly.
        /// </summary>
        public bool IgnoreWriteProtection { get; set; }

        /// <summary>
        ///     Flag to signal if a page is hardware specific, not permitted,
        ///     or alias is used (e.g. for Aqua-/Caldo-/Thermo-meter).
        /// </summary>
        public bool IsDeviceSpecific { get; set; }


        /// <summary>
        /// Indicator if the value of this page are visible (Display)
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Indicator if the value changed and need to save but not to write M-Bus
        /// </summary>
        public bool DoNotWriteValueToDevice { get; set; }

        /// <summary>
        ///     Sub pages that are linked to this one (e.g. for tree structures).
        /// </summary>
        public List<Page> PageList { get; set; }

        /// <summary>
        ///     Return an array of M-Bus formatted bytes to be sent to a M-Bus DE.
        /// </summary>
        public virtual BaseLibrary.Byte[] MBusWriteData
        {
            get
            {
                // Also the description says that the header contains just LEN, we
                // always have a preceding COL and ROW entries. For the time being,
                // worry less.
                return MBusTelegramData(Row, Column, MBusDataString);
            }
        }

        /// <summary>
        /// Compare source and target page and return the difference in a string to display
        /// Only if the target Page is Valid!
        /// </summary>
        /// <param name="other">Ortginal Data</param>
        /// <returns>String with the Differnace or Empty</returns>
        public virtual string DebugDiff(Page other, bool offline)
        {
            string differences = "";

            string bytes;
            // A null raw data buffer is shown as "NULL" so it can be told apart from an empty one.
            if (null == this.MBusData)
                bytes = "NULL";
            else 
                bytes = System.Text.Encoding.ASCII.GetString(this.MBusData) ?? "";

            string otherBytes;

            if (null == other.MBusData)
                otherBytes = "NULL";
            else
                otherBytes = System.Text.Encoding.ASCII.GetString(other.MBusData) ?? "";

            // Raw data and, at the end, the actual lock level are only compared online, since
            // offline cells have no device data.
            if(false == offline)
            if (bytes.Trim().Equals(otherBytes.Trim()) == false)
            {
                differences += "Raw Data".PadLeft(PaddingDebugAttribute) + " : A = " + bytes + " <-> B = " + otherBytes + "\n";
            }
            if (this.GetType() != other.GetType())
            {
                differences += string.Format("{0} : A = {1} (0x{2:X2}) <-> B = {3}\n", "TypeId".PadLeft(PaddingDebugAttribute), this.GetType().Name, this.PageTypeId, other.GetType());
            }
            if (this.VirtualCell_ID != other.VirtualCell_ID)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "VirtualCell_ID".PadLeft(PaddingDebugAttribute), this.VirtualCell_ID, other.VirtualCell_ID);
            }
            if (this.Row != other.Row)
            {
                differences += string.Format("{0} : A = {1:D2} <-> B = {2:D2}\n", "Row".PadLeft(PaddingDebugAttribute), this.Row, other.Row);
            }
            if (this.Column != other.Column)
            {
                differences += string.Format("{0} : A = {1:D2} <-> B = {2:D2}\n", "Column".PadLeft(PaddingDebugAttribute), this.Column, other.Column);
            }
            if (this.Layer != other.Layer)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "Layer".PadLeft(PaddingDebugAttribute), this.Layer, other.Layer);
            }
            // Identifiers and units are compared after trimming, with null treated as empty; the
            // raw values are printed.
            if ((((this.Identifier == null) ? "" : this.Identifier).Trim().Equals(((other.Identifier == null) ? "" : other.Identifier.Trim())) == false))
            {
                differences += "Identifier".PadLeft(PaddingDebugAttribute) + " : A = '" + this.Identifier + "' <-> B = '" + other.Identifier + "'\n";
            }
            if (this.LockLevel != other.LockLevel)
            {
                differences += string.Format("{0} : A = {1} ({2}) <-> B = {3} ({4})\n", "LockLevel".PadLeft(PaddingDebugAttribute), this.LockLevel, ToString(this.AccessLockLevel), other.LockLevel, ToString(other.AccessLockLevel));
            }
            if ((((this.Unit == null) ? "" : this.Unit).Trim().Equals(((other.Unit == null) ? "" : other.Unit.Trim())) == false))
            {
                differences += "Unit".PadLeft(PaddingDebugAttribute) + " : A = '" + this.Unit + "' <-> B = '" + other.Unit + "'\n";
            }
            if (this.ReadOnly != other.ReadOnly)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "ReadOnly".PadLeft(PaddingDebugAttribute), this.ReadOnly, other.ReadOnly);
            }
            if (this.Protected != other.Protected)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "Protected".PadLeft(PaddingDebugAttribute), this.Protected, other.Protected);
            }
            if (this.IsDeviceSpecific != other.IsDeviceSpecific)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "IsDeviceSpecific".PadLeft(PaddingDebugAttribute), this.IsDeviceSpecific, other.IsDeviceSpecific);
            }
            if (this.Visible != other.Visible)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "Visible".PadLeft(PaddingDebugAttribute), this.Visible, other.Visible);
            }
            if (this.HasBeenChanged != other.HasBeenChanged)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "HasBeenChanged".PadLeft(PaddingDebugAttribute), this.HasBeenChanged, other.HasBeenChanged);
            }
            if (this.DoNotWriteValueToDevice != other.DoNotWriteValueToDevice)
            {
                differences += string.Format("{0} : A = {1} <-> B = {2}\n", "DoNotWriteValueToDevice".PadLeft(PaddingDebugAttribute), this.DoNotWriteValueToDevice, other.DoNotWriteValueToDevice);
            }
            if (false == offline)
            if (this.ActualLockLevel != other.ActualLockLevel)
            {
                differences += string.Format("{0} : A = {1} ({2}) <-> B = {3} ({4})\n", "ActualLockLevel".PadLeft(PaddingDebugAttribute), this.ActualLockLevel, ToString(Page.ToEnumLockLevel(this.ActualLockLevel)), other.ActualLockLevel, ToString(Page.ToEnumLockLevel(other.ActualLockLevel)));
            }

            return differences;
        }

        /// <summary>
        ///     Human readable debug text of a page.
        /// </summary>
        public virtual string DebugText
        {
            get
            {
                string txt = "";

                // An invalid actual lock level shows only the error text, not the cell fields.
                if (EnumLockLevel.Invalid == CurrentLockLevel)
                {
                    txt = "Page is invalid\n";
                    if ((LastErrorMessage != null) && (LastErrorMessage.Length > 0))
                        txt += LastErrorMessage + "\n";
                }
                else
                {
                    string data = "";
                    if (null != this.MBusData)
                        data = System.Text.Encoding.ASCII.GetString(this.MBusData) ?? "";
                    txt  = "Raw Data".PadLeft(PaddingDebugAttribute) + " : " + data + "\n";
                    txt += string.Format("{0} = 0x{1:X2} ({2})\n", "TypeId".PadLeft(PaddingDebugAttribute), this.PageTypeId, this.GetType().Name);
                    txt += string.Format("{0} = {1} ({2})\n", "LockLevel".PadLeft(PaddingDebugAttribute), this.AccessLevel, ToString(this.AccessLockLevel));
                    txt += string.Format("{0} = {1}\n", "ActualLockLevel".PadLeft(PaddingDebugAttribute), this.ActualLockLevel);
                    txt += string.Format("{0} = {1:D2}\n", "Column".PadLeft(PaddingDebugAttribute), Column);
                    txt += string.Format("{0} = {1:D2}\n", "Row".PadLeft(PaddingDebugAttribute), Row);
                    txt += "Identifier".PadLeft(PaddingDebugAttribute) + " = '" + Identifier + "'";
                }
                return txt;
            }
        }

        /// <summary>
        ///     Check, if the page describes a multi layer page.
        /// </summary>
        [XmlIgnore]
        public bool IsMultiLayerPage
        {
            get { return (null != LayerPage); }
        }

        /// <summary>
        ///     Debug ID, that can be used to track management of page
        ///     objects in more detail.
        /// </summary>
        [XmlIgnore]
        public uint DebugID { get; set; }

        /// <summary>
        ///     Raw M-Bus data array, that is converted into page objects.
        /// </summary>
        [XmlIgnore]
        public byte[] MBusData { get; protected set; }

        /// <summary>
        ///     M-Bus type id used to find the update page instance when 
        ///     mapping the M-Bus responses to HW requests.
        /// </summary>
        [XmlIgnore]
        public byte PageTypeId { get; set; }

        /// <summary>
        ///     M-Bus type id used to find the update page instance when 
        ///     mapping the M-Bus responses to HW requests.
        /// </summary>
        [XmlIgnore]
        public byte TypeId
        {
            get { return PageTypeId; }
            set { PageTypeId = value; }
        
        }

        /// <summary>
        ///     Display level of the page, that is read from the M-Bus module.
        /// </summary>
        [XmlIgnore]
        public byte ActualLockLevel { get; set; }

        /// <summary>
        ///     Link to the relevant information page, that defines the lock
        ///     level and display level control bit mask.
        /// </summary>
        [XmlIgnore]
        public info_pagetyp RelatedInfoPage { get; set; }

        /// <summary>
        ///     Effective lock level required to change the access to 
        ///     this page, acting similar to the user level ACL in linux 
        ///     operating systems.
        /// </summary>
        [XmlIgnore]
        public byte AccessLevel { get; set; }

        /// <summary>
        ///     Effective lock level required to change the access to 
        ///     this page as a VelnefenLibrary.Page.EnumLockLevel constant.
        /// </summary>
        [XmlIgnore]
        public EnumLockLevel AccessLockLevel
        {
            get { return ToEnumLockLevel(AccessLevel); }
            set { AccessLevel = (byte)value; }
        }

        /// <summary>
        ///     Effective lock level of the device represented by
        ///     this page as a VelnefenLibrary.Page.EnumLockLevel constant.
        ///     This value is the level assigned to this cell in the DE's
        ///     hardware matrix representation.
        /// </summary>
        [XmlIgnore]
        public EnumLockLevel CurrentLockLevel
        {
            get { return ToEnumLockLevel(ActualLockLevel); }
            set { ActualLockLevel = (byte)value; }
        }

        /// <summary>
        ///     M-Bus data type name
        /// </summary>
        [XmlIgnore]
        public string Name { get { return string.Format("({0:D5}) {1} [{2}]", 
            DebugID, Identifier, this.GetType()); } }

        /// <summary>
        ///     Custom M-Bus class overview
        /// </summary>
        [XmlIgnore]
        public string Overview { get { return string.Format("[{0:D2} | {1:D2}], Layer {2}, '{3}', {4}, M-Bus data = '{5}'",
            Row, Column, Layer, Identifier, GetType().ToString(), MBusDataString);  } }


        // methods
        #region methods
        /// <summary>
        ///     Write the debug message to the console.
        /// </summary>
        /// <param name="text">Text string to be written</param>
        public static void DebugWriteLine(string text)
        {
            Debug.WriteLine(text);
        }


        // factory methods
        #region factories

        /// <summary>
        ///     Create a typed page object from M-Bus data read from the 
        ///     M-Bus DE.
        /// </summary>
        /// <param name="data">Raw M-Bus data</param>
        /// <returns>Typed page representation</returns>
        public static Page Factory(byte[] data)
        {
            Page rc = null;
            try
            {
                // Null or empty data returns null without an exception.
                if ((0 < data?.Length))
                {
                    string errorMessage = "";
                    switch (data[0])
                    {
                        // Type 1 is a raw byte value, while all other ids are ASCII characters;
                        // '7' and 'C' throw, and any unknown id returns null without an error.
                        case 1:
                            rc = new VelnefenLibrary.DataTypes.VelnefenLibrary.GlycolPage(data);
                            break;
                        case (byte)'0':
                            rc = new NoPage(data);
                            break;
                        case (byte)'1':
                            rc = new InfoPage(data);
                            break;
                        case (byte)'2':
                            rc = new UnitListPage(data);
                            break;
                        case (byte)'3':
                            rc = new IndexPage(data);
                            break;
                        case (byte)'4':
                            rc = new CounterPage(data);
                            break;
                        case (byte)'5':
                            rc = new DatePage(data);
                            break;
                        case (byte)'6':
                            rc = new FloatPage(data);
                            break;
                        case (byte)'7':
                            errorMessage = "Page.Factory: Type 0x37 not implemented";
                            break;
                        case (byte)'8':
                            rc = new NumberPage(data);
                            break;
                        case (byte)'9':
                            rc = new TimePage(data);
                            break;
                        case (byte)'A':
                            rc = new TextPage(data);
                            break;
                        case (byte)'B':
                            rc = new ListPage(data);
                            break;
                        case (byte)'C':
                            errorMessage = "Page.Factory: Type 0x43 not implemented";
                            break;
                        case 0x68:
                            // A long frame (0x68) is unwrapped to its payload and dispatched again
                            // by its first byte.
                            rc = Page.Factory(BaseLibrary.Byte.Array(VelnefenLibrary.MBus.GetPayload(data)));
                            break;
                    }

                    if (false == string.IsNullOrEmpty(errorMessage))
                        throw new InvalidDataException(errorMessage);
                }
            }
            catch (InvalidDataException ioe)
            {
                LastExceptionStatic = ioe;
                Debug.WriteLine(ioe.Message);
                // InvalidDataException is rethrown after being recorded, while every other
                // exception is only logged and null is returned.
                throw ioe;
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.WriteLine("\n" + e.ToString() + "\n\nFailed to create M-Bus page object from data, exception message is '" + e.Message + "'.");
            }

            return rc;
        }
        #endregion

        /// <summary>
        ///     Create a text string, that will be sent to the M-Bus module
        ///     from certain page comoponents.
        /// </summary>
        /// <param name="typeId">Type Id of the page</param>
        /// <param name="value">Value to be sent</param>
        /// <returns>String instance reflecting the value to be sent</returns>
        public static string DataToString(byte typeId, object value)
        {
            string str = null;
            try
            {
                string errorMessage = "";
                switch (typeId)
                {
                    // An invalid type id only sets LastErrorStatic and returns null; it does not
                    // throw.
                    case Page.TypeInvalid:
                        LastErrorStatic = string.Format("{0} is invalid (0), so it is impossible convert data '{1}'", "typeId", value);
                        break;
                    case 1:
                        str = VelnefenLibrary.DataTypes.PageTypeDefinition.glycol_pagetyp.DataToString(value);
                        break;
                    case (byte)'0':
                        str = no_pagetyp.DataToString(value);
                        break;
                    case (byte)'1':
                        str = info_pagetyp.DataToString(value);
                        break;
                    case (byte)'2':
                        str = list_pagetyp.DataToString(value);
                        break;
                    case (byte)'3':
                        str = index_pagetyp.DataToString(value);
                        break;
                    case (byte)'4':
                        str = counter_pagetyp.DataToString(value);
                        break;
                    case (byte)'5':
                        str = datum_pagetyp.DataToString(value);
                        break;
                    case (byte)'6':
                        str = float_pagetyp.DataToString(value);
                        break;
                    case (byte)'7':
                        errorMessage = "M-Bus Data String for type 0x37 not implemented";
                        break;
                    case (byte)'8':
                        // Type '8' is serialized with the index page conversion, not a dedicated
                        // number conversion.
                        str = index_pagetyp.DataToString(value);
                        break;
                    case (byte)'9':
                        str = zeit_pagetyp.DataToString(value);
                        break;
                    case (byte)'A':
                        str = text_pagetyp.DataToString(value);
                        break;
                    case (byte)'B':
                        str = list_pagetyp.DataToString(value);
                        break;
                    case (byte)'C':
                        errorMessage = "M-Bus Data String for type 0x43 not implemented";
                        break;
                }

                if (false == string.IsNullOrEmpty(errorMessage))
                    throw new InvalidDataException(errorMessage);
            }
            catch (InvalidDataException ioe)
            {
                // mark a possible error and re-thrw
                LastExceptionStatic = ioe;
                Debug.WriteLine(ioe.Message);
                throw ioe;
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.WriteLine("\n" + e.ToString() + "\n\nFailed to create M-Bus data string, exception message is '" + e.Message + "'.");
            }

            return str;
        }

        /// <summary>
        ///     Convert an abstraction, BaseLibrary.Page into an M-Bus telegram data 
        ///     array. 
        /// </summary>
        /// <param name="page">Page to be converted into data M-Bus telegram data</param>
        /// <returns>M-Bus datagram data of the page</returns>
        public static BaseLibrary.Byte[] MBusTelegramData(Page page)
        {
            return (null != page ? MBusTelegramData(page.Row, page.Column, page.MBusDataString) : null);
        }

        /// <summary>
        ///     Convert a page's text representation string into an M-BUs
        ///     telegram byte array, that can be send to an M-Bus DE.
        /// </summary>
        /// <param name="text">Page text to be converted</param>
        /// <returns>Byte array representing the page's M-Bus data</returns>
        public static BaseLibrary.Byte[] MBusTelegramData(string text)
        {
            BaseLibrary.Byte[] rc = null;
            // Null or empty text yields null, not an empty array, so callers must handle null.
            if (!string.IsNullOrEmpty(text))
            {
                BaseLibrary.Byte[] dataStream = BaseLibrary.Byte.Array(text, false);
                if (null != dataStream)
                {
                    // Same layout as the row/column overload but without the column and row
                    // prefix: "6;02" gives {4, '6', ';', '0', '2'}.
                    rc = new BaseLibrary.Byte[1 + dataStream.Length];
                    rc[0] = new BaseLibrary.Byte(text.Length);
                    for(int dst = 1, src = 0; dst < rc.Length; dst++, src++)
                    {
                        rc[dst] = dataStream[src];
                    }
                }
            }

            return rc;
        }

        /// <summary>
        ///     Convert a generic page data string into the M-Bus telegram data
        ///     representation, that will finally be send to the M-Bus DE.
        /// </summary>
        /// <param name="row">Page row that contains the string id</param>
        /// <param name="column">Page row that contains the string id</param>
        /// <param name="text">Page text string</param>
        /// <returns>M-Bus telegram data array</returns>
        public static BaseLibrary.Byte[] MBusTelegramData(byte row, byte column, string text)
        {
            BaseLibrary.Byte[] rc = null;
            if (!string.IsNullOrEmpty(text))
            {
                BaseLibrary.Byte[] dataStream = BaseLibrary.Byte.Array(text, false);
                if (null != dataStream)
                {
                    // Layout is column, row, text length, then the text bytes: row 5, column 12,
                    // text "6;02" gives {12, 5, 4, '6', ';', '0', '2'}.
                    rc = new BaseLibrary.Byte[3 + dataStream.Length];
                    rc[0] = new BaseLibrary.Byte(column);
                    rc[1] = new BaseLibrary.Byte(row);
                    // The length byte is the character count of text, which only matches the data
                    // byte count when every character maps to a single byte.
                    rc[2] = new BaseLibrary.Byte(text.Length);
                    for (int dst = 3, src = 0; dst < rc.Length; dst++, src++)
                    {
                        rc[dst] = dataStream[src];
                    }
                }
            }
            return rc;
        }

        /// <summary>
        ///     Convert byte based lock level into the equivalent 
        /// </summary>
        /// <param name="value">Lock level as a byte value</param>
        /// <returns>Lock level as a enumeration value</returns>
        public static EnumLockLevel ToEnumLockLevel(int value)
        {
            EnumLockLevel rc;
            // The byte codes do not follow the enum order: 3 is Service and 4 is User. Any other
            // value, including 5 and above, maps to Invalid.
            switch(value)
            {
                case 0x0:
                    rc = EnumLockLevel.ReadOnly;
                    break;
                case 0x1:
                    rc = EnumLockLevel.Production;
                    break;
                case 0x2:
                    rc = EnumLockLevel.Program;
                    break;
                case 0x4:
                    rc = EnumLockLevel.User;
                    break;
                case 0x3:
                    rc = EnumLockLevel.Service;
                    break;
                default:
                    rc = EnumLockLevel.Invalid;
                    break;
            }

            return rc;
        }

        /// <summary>
        ///     Convert a lock level value into a human readable text string
        /// </summary>
        /// <param name="level">Lock level to be converted</param>
        /// <returns>Text string that reflects the lock level</returns>
        public static string ToString(EnumLockLevel level)
        {
            string rc = "";

            switch (level)
            {
                case EnumLockLevel.ReadOnly:
                    rc = "ReadOnly";
                    break;
                case EnumLockLevel.Production:
                    rc = "Production";
                    break;
                case EnumLockLevel.Program:
                    rc = "Program";
                    break;
                case EnumLockLevel.User:
                    rc = "User";
                    break;
                case EnumLockLevel.Service:
                    rc = "Service";
                    break;
                default:
                    rc = "Invalid";
                    break;
            }

            return rc;
        }

        /// <summary>
        ///     Get the unit of the page (including implicit units).
        /// </summary>
        /// <param name="pagesToBeSearched">Page list to be search for dependent page</param>
        /// <returns>String description of the implicit unit</returns>
        public string GetUnit(List<Page> pagesToBeSearched)
        {
            string unit, errorMessage;
            unit = Page.GetUnit(this, pagesToBeSearched, 0, out errorMessage);
            LastErrorMessage = errorMessage;
            return unit;
        }

        /// <summary>
        ///     Get the unit of a page (including implicit units).
        /// </summary>
        /// <param name="page">Page oject to find the unit of</param>
        /// <param name="pagesToBeSearched">Page list to be search for dependent page</param>
        /// <param name="level">Recursion level of the call</param>
        /// <param name="errorMessage">Error message, that may occur while searching for the unit</param>
        /// <returns>String description of the implicit unit</returns>
        public static string GetUnit(Page page, List<Page> pagesToBeSearched, int level, out string errorMessage)
        {
            string returnValue = (null != page ? page.Unit : null);
            List<Page> pagesToBeSearched2 = pagesToBeSearched;

            // Each call clears the static error state, so a nested call also clears what an outer
            // call recorded earlier.
            LastExceptionStatic = null;
            LastErrorStatic = "";
            errorMessage = "";
            try
            {
                // An explicit unit coordinate takes precedence over the list page rules below;
                // Point.Empty (0,0) means no linked unit, so cell [0,0] can never be the unit
                // source.
                if ((null != page) && !page.MatrixUnitCoordinates.Equals(Point.Empty))
                {
                    byte row = (byte)page.MatrixUnitCoordinates.Y;
                    byte column = (byte)page.MatrixUnitCoordinates.X;
                    if (null != GetPageFunction)
                    {
                        // Through GetPageFunction the recursion level is reset to 0, whereas the
                        // GetCell path raises it; this decides whether case 4 applies to the
                        // target list page.
                        Page requestedPage = GetPageFunction(row, column, pagesToBeSearched2);
                        returnValue = GetUnit(requestedPage, pagesToBeSearched2, 0, out errorMessage);
                    }
                    else
                    {
                        Page requestedPage = GetCell(row, column, -1, pagesToBeSearched2, out errorMessage);
                        // There is no depth limit, so two cells that name each other as unit
                        // source recurse until the stack overflows.
                        returnValue = GetUnit(requestedPage, pagesToBeSearched2, ++level, out errorMessage);
                    }
                }
                else if (page is list_pagetyp)
                {
                    list_pagetyp typedPage = (list_pagetyp)page;
                    if (typedPage.AdditionalInfo != null && (0 < typedPage.AdditionalInfo.Length))
                    {
                        int row, column;
                        // case 1 : unit from page relefrence, we already have a reference to the target page, 
                        //          we need to search for the calulated page reference (e.g. "[row,column]" = "[5,12]") 
                        //          and take its unit value (e.g. "Unit": "°C") as the one linked to the source page.
                        if (Page.Reference(typedPage.AdditionalInfo, out row, out column))
                        {
                            if (null != GetPageFunction)
                            {
                                Page requestedPage = GetPageFunction((byte)row, (byte)column, pagesToBeSearched2);
                                returnValue = GetUnit(requestedPage, pagesToBeSearched2, ++level, out errorMessage);
                            }
                            else
                            {
                                Page requestedPage = GetCell(row, column, -1, pagesToBeSearched2, out errorMessage);
                                returnValue = GetUnit(requestedPage, pagesToBeSearched2, ++level, out errorMessage);
                            }
                        }
                        // case 2 : unit string extraction, we need to extract a sub string from the related page, 
                        //          it needs to be substracted from the source page's value depending on a 
                        //          very short reference, such as "{10,2}".
                        else if (Page.SubString(typedPage.AdditionalInfo, out row, out column))
                        {
                            // Here row and column hold the start index and length, e.g. "{10,2}"
                            // takes two characters from index 10 of the value text; an
                            // out-of-range pair throws and is caught below.
                            returnValue = typedPage.ValueText.Substring(row, column).Replace(" ", "");
                        }
                        // case 3 : If we neither have a reference to the target page, nor we requite partial 
                        //          string extaction, we take the additional info text as the unit.
                        else
                        {
                            returnValue = typedPage.AdditionalInfo;

                        }
                    }
                    // case 4 : Without an explicit reference the list page's value text is only
                    //          taken as unit, if it has been reached through a reference
                    //          (level > 0); any numbers and blanks are removed from it.
                    else if (0 < level)
                    {
                        returnValue = FixUnit(typedPage.ValueText);

                        // Additionally gozap any number from the string left behind...
                        Regex reg = new Regex(@"[0-9\. ]");
                        // Digits, dots and blanks are removed after FixUnit, e.g. "10 m 3" becomes
                        // "10m³" and then "m³".
                        returnValue = reg.Replace(returnValue, "");

                    }
                }
            }
            catch (System.Exception e)
            {
                string methodName = (new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
                // A null page cannot reach this handler, because every path that could throw first
                // dereferences page.
                LastErrorStatic = errorMessage = string.Format("{0}({1}, ..) Page[{2}, {3}] : {4}",
                     methodName, page?.Identifier, page.Row, page.Column, e.Message);
            }

            // clean up the string, if there is a value -
            // this reflects shortcomings in the HW matric data string, that seems to contain
            // invalid, but short/unified strings.
            if (!string.IsNullOrEmpty(returnValue))
            {
                // The result always passes through FixUnit again, so an already converted unit
                // must stay unchanged when converted a second time.
                returnValue = Page.FixUnit(returnValue);
            }
            return returnValue;
        }


        // matrix position conversion helpers
        #region location conversion

        /// <summary>
        ///     Get a page object from a matrix representation.
        /// </summary>
        /// <param name="row">Row id to search for</param>
        /// <param name="column">Column id to search for</param>
        /// <param name="layer">Layer id to search for (may be set to '-1'
        ///     in order to ignore the layer information)</param>
        /// <param name="pageList">List of pages to be searched for the page</param>
        /// <param name="errorMessage">Error message that may occur during search</param>
        /// <returns>Page object that has been found, as well as its sub pages</returns>
        public static Page GetCell(int row, int column, int layer, List<Page> pageList, out string errorMessage)
        {
            Page rc = null;
            errorMessage = "";
            try
            {
                // A null pageList throws here and is caught, returning null with the error message
                // filled in.
                foreach (Page p in pageList)
                {
                    rc = Page.GetCell(p, row, column, layer, out errorMessage);
                    if (null != rc)
                        return rc;
                }
            }
            catch (System.Exception e)
            {
                string methodName = (new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
                LastErrorStatic = errorMessage = string.Format("{0}({1}, {2}, {3}) : {4}",
                    methodName, row, column, layer, e.Message);
            }
            return rc;
        }

        /// <summary>
        ///     Get a page object, that is part of a page object hierarchy, from 
        ///     a matrix representation.
        /// </summary>
        /// <param name="page">Page object to be searched</param>
        /// <param name="row">Row id to search for</param>
        /// <param name="column">Column id to search for</param>
        /// <param name="layer">Layer id to search for (may be set to '-1'
        ///     in order to ignore the layer information)</param>
        /// <param name="errorMessage">Error message that may occur during search</param>
        /// <returns>Page object that has been found, as well as its sub pages</returns>
        public static Page GetCell(Page page, int row, int column, int layer, out string errorMessage)
        {
            Page rc = null;
            errorMessage = "";
            try
            {
                if(null != page)
                {
                    // case 1 : direct match is ok, no check for layer id, if
                    //          this has been flagged 'invalid'
                    if (page.Row == row && page.Column == column && (layer < 0 || layer == page.Layer))
                    {
                        rc = page;
                        return rc;
                    }

                    // case 2 : if the page is a list page object, it has the right to 
                    //          summarize multiple pages in a "selected sub pages" list,
                    //          which is just an extension to the *fix< page list structure
                    //          supported by all (list "pages' inheritor objects).
                    else if (page is list_pagetyp)
                    {
                        list_pagetyp listPage = (list_pagetyp)page;
                        List<Page> selectedSubPages = listPage.SelectedSubPages;
                        // The count test is always true, so any non-null selected list is
                        // searched.
                        if ((selectedSubPages != null) && (0 <= selectedSubPages?.Count))
                        {
                            foreach (Page subPage in selectedSubPages)
                            {
                                rc = Page.GetCell(subPage, row, column, layer, out errorMessage);
                                if (null != rc)
                                    return rc;
                            }
                        }
                    }

                    // case 3 : if the page still has a sub page list assigned
                    //          (this is the default case for all fix selection
                    //          lists), this needs to be searched, as well.
                    if (null != page.PageList)
                    {
                        foreach (Page p in page.PageList)
                        {
                            rc = Page.GetCell(p, row, column, layer, out errorMessage);
                            if (null != rc)
                                return rc;
                        }
                    }

                    // case 4 : If this is an information page object, then it might
                    //          need an additional search on its multi layer page if
                    //          existing.
                    if (page is info_pagetyp)
                    {
                        info_pagetyp infoPage = (info_pagetyp)page;
                        if (null != infoPage.LayerPage)
                        {
                            if (null != infoPage.LayerPage.PageList)
                            {
                                foreach (Page p in infoPage.LayerPage.PageList)
                                {
                                    rc = Page.GetCell(p, row, column, layer, out errorMessage);
                                    if (null != rc)
                                        return rc;
                                }
                            }
                        }
                    }

                }
            }
            catch (System.Exception e)
            {
                string methodName = (new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
                // A null page cannot get here, because a null page skips the whole try block.
                LastErrorStatic = errorMessage = string.Format("{0}(Page[{1}, {2}], {3}, {4}, {5}) : {6}",
                    methodName, page.Row, page.Column, row, column, layer, e.Message);
                // This overwrites the shorter message just stored in errorMessage; LastErrorStatic
                // keeps the short form.
                errorMessage = string.Format("Error - bool GetCell({1}, {2})\n{0}\n", e.ToString(), row, column);
            }

            return rc;
        }

        /// <summary>
        ///     Read a pair of bytes from a "Reference" string, in the form:
        ///     
        ///     ...blah, blah, "Value": "[row, column]" ..
        ///     
        /// </summary>
        /// <param name="pageLocation">Page location string</param>
        /// <param name="row">Variable to receive interpreted page row</param>
        /// <param name="column">Variable to receive interpreted page column</param>
        /// <returns>True, if the reference has been detected and read, otherwise false</returns>
        public static bool Reference(string pageLocation, out int row, out int column)
        {
            bool rc = false;
            row = 0;
            column = 0;
            try
            {
                // A null pageLocation throws here and is caught, so the method returns false
                // instead of propagating the exception.
                if (pageLocation.Contains("[") && pageLocation.Contains("]"))
                {
                    // Brackets become blanks and the rest is split on ',' or '/', so "[5,12]" and
                    // "[5/12]" both give row 5, column 12; int.Parse ignores the surrounding
                    // blanks.
                    string s = pageLocation.Replace('[', ' ').Replace(']', ' ');
                    string[] items = s.Split(new char[] { ',', '/' });

                    // Text before '[' stays in items[0] and makes the parse throw, so in that case
                    // the method returns false and records LastErrorStatic.
                    row = int.Parse(items[0]);
                    column = int.Parse(items[1]);

                    rc = true;
                }
            }
            catch (System.Exception e)
            {
                string methodName = (new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
                LastErrorStatic = string.Format("{0}({1}, {2}, {3}) : {4}",
                         methodName, pageLocation, row, column, e.Message);
            }

            return rc;
        }

        /// <summary>
        ///     Read a pair of bytes from a "sub string" reference, in the form:
        ///     
        ///     ...blah, blah, "<-": "{20,1}" ..
        ///     
        /// </summary>
        /// <param name="pageLocation">Page location string</param>
        /// <param name="first">Variable to receive the index of the first character</param>
        /// <param name="length">Variable to receive the length of the sub string</param>
        /// <returns>True, if the reference has been detected and read, otherwise false</returns>
        public static bool SubString(string pageLocation, out int first, out int length)
        {
            bool rc = false;
            first = 0;
            length = 0;
            try
            {
                if (pageLocation != null && pageLocation.Contains("{") && pageLocation.Contains("}"))
                {
                    string s = pageLocation.Replace('{', ' ').Replace('}', ' ');
                    string[] items = s.Split(new char[] { ',', '/' });

                    // Fewer than two fields throw IndexOutOfRange, which is caught and returns
                    // false.
                    rc = int.TryParse(items[0], out first) && int.TryParse(items[1], out length);
                }
            }
            catch (System.Exception e)
            {
                string methodName = (new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
                LastErrorStatic = methodName + "(" + pageLocation + ") : " + e.Message;
            }

            return rc;
        }

        /// <summary>
        ///     Fix the unit string to the expected output string (as required for the CSV
        ///     (csv) or JSON (json) export file format.
        /// </summary>
        /// <param name="text">Unit string to be converted</param>
        /// <returns>Converted unit string</returns>
        public static string FixUnit(string text)
        {
            // The order matters: multi-letter patterns such as "K W h" must run before "K W", and
            // the final " T" and " L" rules would otherwise break the longer forms.
            Regex reg;
            reg = new Regex("m 3"); text = reg.Replace(text, "m³");
            reg = new Regex("G A L"); text = reg.Replace(text, "gal");
            reg = new Regex("S E K"); text = reg.Replace(text, "s");
            // ".? C" matches any single character (or none) followed by " C", so a mis-encoded
            // degree sign becomes "°C"; the same applies to "°F".
            reg = new Regex(".? C"); text = reg.Replace(text, "°C");
            reg = new Regex(".? F"); text = reg.Replace(text, "°F");
            reg = new Regex("K G"); text = reg.Replace(text, "kg");
            reg = new Regex("H z"); text = reg.Replace(text, "Hz");
            reg = new Regex("L/S"); text = reg.Replace(text, "l/s");
            reg = new Regex("L/m"); text = reg.Replace(text, "l/min");
            reg = new Regex("L/h"); text = reg.Replace(text, "l/h");
            reg = new Regex("G A/h"); text = reg.Replace(text, "gal/h");

            reg = new Regex("K B T"); text = reg.Replace(text, "kBTU");
            reg = new Regex("M B T"); text = reg.Replace(text, "MBTU");

            reg = new Regex("K W h"); text = reg.Replace(text, "kWh");
            reg = new Regex("M W h"); text = reg.Replace(text, "MWh");
            reg = new Regex("M J"); text = reg.Replace(text, "MJ");
            reg = new Regex("G J"); text = reg.Replace(text, "GJ");

            reg = new Regex("K W"); text = reg.Replace(text, "kW");
            reg = new Regex("M W"); text = reg.Replace(text, "MW");
            reg = new Regex("M J"); text = reg.Replace(text, "MJ");

            reg = new Regex("K B"); text = reg.Replace(text, "kB");
            reg = new Regex("M B"); text = reg.Replace(text, "MB");

            // These last rules replace every blank before T or L, also inside text that has
            // nothing to do with units.
            reg = new Regex(" T"); text = reg.Replace(text, "t");
            reg = new Regex(" L"); text = reg.Replace(text, "l");

            return text;
        }

        #endregion

        /// <summary>
        ///     Register a new page type id and all related data type handling
        /// </summary>
        /// <param name="t">Type to be registered</param>
        /// <param name="alias">Alias type of the registered type</param>
        /// <param name="id">Type id to register the type for</param>
        /// <returns>True, if the type has been registered, otherwise false</returns>
        internal static bool RegisterTypeAndId(System.Type t, System.Type alias, byte id)
        {
            bool rc = false;
            // The first registration of an id wins; later ones are ignored and only logged.
            if (!PageTypes.ContainsKey(id))
            {
                PageTypes.Add(id, new Tuple<System.Type, System.Type>(t, alias));
                rc = true;
            }

            Debug.WriteLine(t.Module.Name + " " + t.FullName 
                + " has " + (rc ? "successfully" : "NOT") + " been registered.");
            return rc;
        }

        /// <summary>
        ///     Get all registered page types including their alias types.
        /// </summary>
        /// <returns>List of registered types</returns>
        public static List<System.Type> GetAvailablePageTypes()
        {
            List<System.Type> returnValue = null;

            // Force type constructors, so that any of the references is made available
            // In effect this is used by the UI source code to get a reference
            // to the specialized class libs.
            if (0 == PageTypes?.Count)
            {
                Page[] lists = new Page[]{
                    new counter_pagetyp(),
                    new datum_pagetyp(),
                    new float_pagetyp(),
                    new index_pagetyp(),
                    new info_pagetyp(),
                    new layer_pagetyp(),
                    new list_pagetyp(),
                    new no_pagetyp(),
                    new nummer_pagetyp(),
                    new text_pagetyp(),
                    new unit_list_pagetyp(),
                    new zeit_pagetyp()
                };
            }

            if (null != PageTypes)
            {
                returnValue = new List<System.Type>(); 
                foreach(Tuple<System.Type,System.Type> t in PageTypes.Values)
                {
                    returnValue.Add(t.Item1);
                    // Both the type and its alias are added, so the result may hold null entries
                    // or duplicates.
                    returnValue.Add(t.Item2);
                }
            }

            return returnValue;
        }

        /// <summary>
        ///     Check, if a type should be written to the hardware.
        /// </summary>
        /// <param name="page">Page to be checked</param>
        /// <returns>True, if the page shall be written to the hardware, otherwise false</returns>
        public static bool Check(Page page)
        {
            bool rc = false;
            if (null != page)
            {
                // A page is written when it is dirty or writing is forced, and only if it lies in
                // WriteRow; a negative WriteRow selects every row.
                rc = ((page.HasBeenChanged || ForceWrite) && (WriteRow < 0 || WriteRow == page.Row));
            }

            return rc;
        }

        /// <summary>
        ///     Merge a page object into a list of pages by placing it at it's
        ///     row/column/layer position.
        /// </summary>
        /// <param name="source">Source page object to be placed</param>
        /// <param name="targetPages">Target page list to be placed into</param>
        /// <returns>Target page list including merged page object</returns>
        public static List<Page> Merge(Page source, List<Page> targetPages)
        {
            var uniquePages = targetPages;
            bool merge = true;
            // Matches are found by row, column and layer; a match merges the source's sub pages
            // recursively instead of adding a duplicate.
            foreach (Page p in targetPages)
            {
                if (p.Row == source.Row && p.Column == source.Column && p.Layer == source.Layer)
                {
                    merge = false;

                    // A null source.PageList merges nothing; the matching p.PageList must be
                    // non-null when sub pages exist, because the recursive call iterates it.
                    foreach(Page s in source.PageList ?? new List<Page>())
                    {
                        p.PageList = Page.Merge(s, p.PageList);
                    }

                    break;
                }
            }

            if (merge)
            {
                // This adds to the caller's list itself and then returns a new list in sorted
                // order, so the caller must use the returned list.
                uniquePages.Add(source);

                // Sort key is layer, then row, then column, e.g. layer 1, row 5, column 12 gives
                // 1005012; this assumes rows and columns stay below 1000.
                uniquePages = uniquePages.OrderBy(element => element.Layer * 1000000 + element.Row * 1000 + element.Column).ToList();
            }

            return uniquePages;
        }
        #endregion

        /// <summary>
        ///     Create a page (static) type instance from another wth default values
        /// </summary>
        public Page()
        {
            LastException = null;
            LastErrorMessage = "";
            // Every instance, copies included, gets a fresh DebugID from the static counter, which
            // is not thread-safe.
            DebugID = DebugID_Counter++;
            // A virtual call in the constructor runs the derived GetTypeId before that type's
            // constructor has run.
            this.PageTypeId = GetTypeId();
        }

        /// <summary>
        ///     Create a page (static) type instance a set of values that
        ///     shall define the base line
        /// </summary>
        /// <param name="row">Row id of the hardware cell</param>
        /// <param name="column">Column id of the hardware cell</param>
        /// <param name="identifier">Identifier of the cell</param>
        /// <param name="layer">Layer id [0..255] of the cell</param>
        public Page(byte row, byte column, string identifier = "", int layer = 0, byte lockLevel = 0, int virtualCell_ID = -1, bool readOnly = false, bool visible = true,
            bool isProtected = false, bool isDeviceSpecific = false, string unit = "", bool doNotWriteValueToDevice = false, LayerPage layerPage = null, List<Page> pageList = null, bool hasBeenChanged = true)
            : this(row, column, identifier, Point.Empty, layer, lockLevel, virtualCell_ID, readOnly, visible, isProtected, isDeviceSpecific, unit,
                    doNotWriteValueToDevice, layerPage, pageList, hasBeenChanged)
        {
        }

        /// <summary>
        ///     Create a page (static) type instance a set of values that
        ///     shall define the base line
        /// </summary>
        /// <param name="row">Row id of the hardware cell</param>
        /// <param name="column">Column id of the hardware cell</param>
        /// <param name="identifier">Identifier of the cell</param>
        /// <param name="layer">Layer id [0..255] of the cell</param>
        public Page(byte row, byte column, string identifier, Point matrixUnitCoordinates, int layer = 0, byte lockLevel = 0, int virtualCell_ID = -1, bool readOnly = false, bool visible = true,
            bool isProtected = false, bool isDeviceSpecific = false, string unit = "", bool doNotWriteValueToDevice = false, LayerPage layerPage = null, List<Page> pageList = null, bool hasBeenChanged = true)
            : this()
        {
            Initialize(row, column, identifier, matrixUnitCoordinates, layer, lockLevel, virtualCell_ID, readOnly, visible, isProtected, isDeviceSpecific, unit, doNotWriteValueToDevice, layerPage, pageList, hasBeenChanged);
        }

        /// <summary>
        ///     Initialize a page from a set of cell values.
        /// </summary>
        /// <param name="row">Row id of the hardware cell</param>
        /// <param name="column">Column id of the hardware cell</param>
        /// <param name="identifier">Identifier of the cell</param>
		/// <param name="matrixUnitCoordinates">Logical position of the unit that's related to this page (implicit unit).</param>
        /// <param name="layer">Layer id [0..255] of the cell</param>
        protected void Initialize(byte row, byte column, string identifier, Point matrixUnitCoordinates, int layer, byte lockLevel, int virtualCell_ID, bool readOnly, bool visible,
            bool isProtected, bool isDeviceSpecific, string unit, bool doNotWriteValueToDevice, LayerPage layerPage, List<Page> pageList, bool hasBeenChanged)
        {
            Row = row;
            Column = column;
            Identifier = identifier;
            this.MatrixUnitCoordinates = matrixUnitCoordinates;

            Layer = layer;

            this.AccessLevel = lockLevel;
            VirtualCell_ID = virtualCell_ID;
            ReadOnly = readOnly;
            Visible = visible;

            Protected = isProtected;
            IsDeviceSpecific = isDeviceSpecific;
            Unit = unit;
            DoNotWriteValueToDevice = doNotWriteValueToDevice;

            LayerPage = layerPage;
            PageList = pageList;

            HasBeenChanged = hasBeenChanged;
        }

        /// <summary>
        ///     Create a copy of another page instance
        /// </summary>
        /// <param name="original">Original page to be copied</param>
        public Page(Page original) : this()
        {
            if (null == original)
            {
                IsValid = false;
            }
            else
            {
                VirtualCell_ID = original.VirtualCell_ID;
                Row = original.Row;
                Column = original.Column;
                Layer = original.Layer;
                LayerPage = original.LayerPage;
                Identifier = string.IsNullOrEmpty(original.Identifier) ? "" : new string(original.Identifier.ToCharArray());
                LockLevel = original.LockLevel;
                Unit = string.IsNullOrEmpty(original.Unit) ? "" : new string(original.Unit.ToCharArray());
                MatrixUnitCoordinates = original.MatrixUnitCoordinates;
                ReadOnly = original.ReadOnly;
                Protected = original.Protected;
                IsDeviceSpecific = original.IsDeviceSpecific;
                Visible = original.Visible;
                HasBeenChanged = original.HasBeenChanged;
                DoNotWriteValueToDevice = original.DoNotWriteValueToDevice;
                // The copy gets its own list, but the sub page objects inside it are shared with
                // the original.
                PageList = new List<Page>();

                if (null != original.PageList)
                {
                    foreach (Page p in original.PageList)
                    {
                        PageList.Add(p);
                    }
                }

                IsValid = original.IsValid;

                // Raw data is copied deeply; if the original has none, MBusData stays null.
                if (0 < original.MBusData?.Length)
                {
                    MBusData = new byte[original.MBusData.Length];
                    Buffer.BlockCopy(original.MBusData, 0, MBusData, 0, original.MBusData.Length);
                }

                PageTypeId = original.PageTypeId;
                TypeId = original.TypeId;
                ActualLockLevel = original.ActualLockLevel;
                RelatedInfoPage = original.RelatedInfoPage;
            }
        }

        /// <summary>
        ///     Initialize a page object using a M-Bus telegram data set
        /// </summary>
        /// <param name="data">M-Bus telegram data</param>
        public Page(byte[] data) : this()
        {
            // The lock level starts as Invalid and stays that way unless Initialize reads field 2,
            // so DebugText reports "Page is invalid" for any telegram too short to parse.
            CurrentLockLevel = EnumLockLevel.Invalid;
            Initialize(data);
        }

        /// <summary>
        ///     Initialize a page object using a M-Bus telegram data set
        /// </summary>
        /// <param name="mbusData">M-Bus telegram data</param>
        protected bool Initialize(byte[] mbusData)
        {
            bool rc = false;
            try
            {
                if (0 < mbusData?.Length)
                {

                    // A long frame (first byte LONG_FRAME) is unwrapped to its payload first, so
                    // the stored MBusData and all field offsets refer to the bare ';'-separated
                    // cell text, never to the frame header.
                    byte[] actualMBusData = (VelnefenLibrary.MBus.LONG_FRAME == mbusData[0])
                       ? BaseLibrary.Byte.Array(VelnefenLibrary.MBus.GetPayload(mbusData)) : mbusData;
                    List<byte[]> list = BaseLibrary.Array.Split(actualMBusData, DataDelimiter);
                    string txt = "";
                    int i = 0;

                    MBusData = actualMBusData;

                    // Count is never negative, so this block always runs; with an empty split
                    // result list[0] would throw and be caught below, marking the page invalid.
                    if(0 <= list.Count)
                    {
                        byte[] actualBuffer = list[i=0];

                        // collect M-Bus data bytes and type id
                        txt = System.Text.Encoding.ASCII.GetString(actualBuffer);
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", Row, Column, i, BaseLibrary.Byte.ToHex(actualBuffer, " ")));
                        // The type id is the first byte of field 0, an ASCII character such as
                        // '6'; an empty first field yields TypeInvalid (0).
                        PageTypeId = (0 < list[0].Length) ? actualBuffer[0] : TypeInvalid;
                        if (PageTypes.ContainsKey(PageTypeId))
                        {
                            txt = ((null != PageTypes[PageTypeId].Item2)
                                ? PageTypes[PageTypeId].Item2.Name
                                : ((null != PageTypes[PageTypeId].Item1) ? PageTypes[PageTypeId].Item1.Name : "Invalid"));
                        }
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3}", Row, Column, i, txt));
                    }

                    // Fields 1 to 4 are only read when at least five fields exist; with fewer the
                    // page keeps the Invalid lock level set by the constructor and the method
                    // returns false without an error message.
                    if (5 <= list.Count)
                    {
                        byte val;
                        byte[] actualBuffer = list[i=1];

                        txt = System.Text.Encoding.ASCII.GetString(actualBuffer);
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", Row, Column, i, BaseLibrary.Byte.ToHex(actualBuffer, " ")));
                        // Lock levels, column and row are two-digit hex text, e.g. "0C" parses to
                        // 12; a value above FF or non-hex text throws and marks the page invalid.
                        if (byte.TryParse(txt, System.Globalization.NumberStyles.HexNumber, null, out val))
                        {
                            DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} ('{4}')", Row, Column, i, val, txt));
                            AccessLevel = val;
                        }
                        else
                        {
                            throw new InvalidDataException(GetType().Name + " : Failed to parse " + "LockLevel" + " value.");
                        }


                        actualBuffer = list[i=2];
                        txt = System.Text.Encoding.ASCII.GetString(actualBuffer);
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", Row, Column, i, BaseLibrary.Byte.ToHex(actualBuffer, " ")));
                        if (byte.TryParse(txt, System.Globalization.NumberStyles.HexNumber, null, out val))
                        {
                            DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} ('{4}')", Row, Column, i, val, txt));
                            ActualLockLevel = val;
                        }
                        else
                        {
                            throw new InvalidDataException(GetType().Name + " : Failed to parse " + "ActualLockLevel" + " value.");
                        }

                        actualBuffer = list[i=3];
                        txt = System.Text.Encoding.ASCII.GetString(actualBuffer);
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", Row, Column, i, BaseLibrary.Byte.ToHex(actualBuffer, " ")));
                        if (byte.TryParse(txt, System.Globalization.NumberStyles.HexNumber, null, out val))
                        {
                            DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} ('{4}')", Row, Column, i, val, txt));
                            // Field 3 is the column and field 4 the row, the reverse of the order
                            // in which MBusTelegramData writes them, so the two must not be
                            // swapped when either side changes.
                            Column = val;
                        }
                        else
                        {
                            throw new InvalidDataException(GetType().Name + " : Failed to parse " + "column" + " value.");
                        }

                        actualBuffer = list[i=4];
                        txt = System.Text.Encoding.ASCII.GetString(actualBuffer);
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", Row, Column, i, BaseLibrary.Byte.ToHex(actualBuffer, " ")));
                        if (byte.TryParse(txt, System.Globalization.NumberStyles.HexNumber, null, out val))
                        {
                            DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} ('{4}')", Row, Column, i, val, txt));
                            Row = val;
                        }
                        else
                        {
                            throw new InvalidDataException(GetType().Name + " : Failed to parse " + "row" + " value.");
                        }

                        if (6 <= list.Count)
                        {
                            actualBuffer = list[i=5];
                            txt = System.Text.Encoding.ASCII.GetString(actualBuffer);
                            DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", Row, Column, i, BaseLibrary.Byte.ToHex(actualBuffer, " ")));
                            DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3}", Row, Column, i, txt));
                            // The identifier field is optional; a sixth field is taken verbatim,
                            // including any padding.
                            Identifier = txt;
                        }
                        rc = true;
                    }
                }
                else
                {
                    CurrentLockLevel = EnumLockLevel.Invalid;
                    LastErrorMessage = string.Format("M-Bus telegram does not contain enough data ({0} bytes).", mbusData?.Length);
                }
            }
            catch (InvalidDataException ioe)
            {
                // Parse failures are recorded on the instance and not rethrown, so the caller must
                // check CurrentLockLevel or the return value to detect a bad telegram.
                CurrentLockLevel = EnumLockLevel.Invalid;
                LastErrorMessage = "Exception caught, message = '" + ioe.Message + "'";
            }
            catch (System.Exception e)
            {
                CurrentLockLevel = EnumLockLevel.Invalid;
                LastException = e;
                LastErrorMessage = "Page : Unknown error while initializing M-Bus page, exception is '" + e.Message + "'";
            }

            return rc;
        }


        /// <summary>
        ///     Set the layer for the page.
        /// </summary>
        /// <param name="layer">Layer bit mask</param>
        public virtual void SetLayer(int layer)
        {
            Layer = layer;
            // A layer change always marks the page dirty, so Check will select it for writing.
            HasBeenChanged = true;
        }

        /// <summary>
        ///     Set the protection flag of this page.
        /// </summary>
        /// <param name="isProtected">Indicator if the page is protected</param>
        public virtual void SetProtected(bool isProtected)
        {
            Protected = isProtected;
        }

        /// <summary>
        ///     Set the dirty flag of this page from another one.
        /// </summary>
        /// <param name="other">Sour page object taken from</param>
        public virtual void SetHasBeenChanged(Page other)
        {
            // A null source leaves the dirty flag unchanged.
            if(null != other)
            HasBeenChanged = other.HasBeenChanged;
        }

        /// <summary>
        ///     Take the value from another page object.
        /// </summary>
        /// <param name="other">Other page object to be read</param>
        /// <returns>True, if the value modification was sucessful, otherwise false</returns>
        public virtual bool takeValueFrom(Page other)
        {
            throw new System.NotImplementedException(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ": Check, if this is still required.");
        }


        /// <summary>
        ///     Apply another page objects value to the own page,
        ///     if the modification is valid. This may involve data 
        ///     translation depending on the data type and sanity range.
        /// </summary>
        /// <param name="other">Other page object to be read</param>
        /// <param name="setDirtyFlag">Indicator if the written value shall be marked as 'dirty'</param>
        /// <returns>True, if the value modification was accepted, otherwise false</returns>
        public virtual bool copyValueFrom(Page other, bool setDirtyFlag = false)
        {
            throw new System.NotImplementedException(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ": Check, if this is still required.");
        }

        /// <summary>
        ///     Compare the values of two pages to determine
        ///     of they hold the same value.
        /// </summary>
        /// <param name="other">Other page object to scompare with</param>
        public virtual bool hasSameValue(Page other)
        {
            throw new System.NotImplementedException(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ": Check, if this is still required.");
        }

        /// <summary>
        ///     Check, if two page objects are the same.
        /// </summary>
        /// <param name="other">Other page object</param>
        /// <returns>True, if the page objects reference the same page, otherwise false.</returns>
        public virtual bool SamePosition(Page other)
        {
            bool rc = false;
            if (other != null)
            {
                // Only row and column are compared; unlike Equals, layer is ignored.
                rc = (other.Row == Row) && (other.Column == Column);
            }
            return rc;
        }

        /// <summary>
        ///     Compare two objects (Page.Equals(object))
        /// </summary>
        public override bool Equals(object obj)
        {
            bool rc = false;
            if (obj is Page)
            { 
                Page p = (Page)obj;
                // Equality ignores type and value; only row, column and layer are compared.
                rc = (Row == p.Row) && (Column == p.Column) && (Layer == p.Layer);
            }
            return rc;
        }

        /// <summary>
        ///     Create a hash code for this object.
        /// </summary>
        /// <returns>Hash code integer</returns>
        public override int GetHashCode()
        {
            // The hash comes from row, column and layer, the same fields Equals compares.
            return (Row << 16) ^ (Column << 8) ^ Layer;
        }


        /// <summary>
        /// Return the related *info page*, that defines
        /// some rmeta data required to inteprete eg. the 
        /// 0x37 'Lock/Display Level' format.
        /// </summary>
        /// <returns>False, if the feature is not supported, otherwise true</returns>
        public virtual bool SetInfoPage()
        {
            return false;
        }

        /// <summary>
        /// Return the related *info page*, that defines
        /// some rmeta data required to inteprete eg. the 
        /// 0x37 'Lock/Display Level' format.
        /// </summary>
        /// <returns>False, if the feature is not supported, otherwise true</returns>
        public virtual bool SetInfoPage(info_pagetyp infoPage)
        {
            // Without sub pages this returns true at once; otherwise it returns true only if every
            // sub page accepts, and it stops at the first refusal.
            bool rc = (null == PageList);
            RelatedInfoPage = infoPage;

            if (!rc)
            {
                var result = true;
                foreach (Page p in PageList)
                {
                    // The base parameterless SetInfoPage returns false, but here the overload with
                    // the info page is called, which sub pages may override.
                    var value = result && p.SetInfoPage(infoPage);
                    result = value;
                    if (!value)
                        break;
                }
                rc = result;
            }

            return rc;
        }



        /// <summary>
        /// Return the Unit linked to the unit of the page depending on its location 
        /// or internal representation
        /// </summary>
        /// <param name="arlSerachList">List of pages to be sarched for the linked unit</param>
        /// <param name="intLevel">Level of the search operation, that is made public to allow a reset</param>
        /// <returns>String description, that may be displayed along with the pages data</returns>
        public virtual string getLinkedMatrixUnit(List<Page> arlSerachList, int intLevel)
        {
            throw new System.NotImplementedException(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ": Check, if this is still required.");
        }
    }
}
