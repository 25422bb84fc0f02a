/*
 * Defines a page with no value of its own, registered under type id 49. It reports string as its
 * value type and exposes its Identifier as the object value. It writes no data, since
 * MBusDataString and both DataToString methods return an empty string. Its constructors only
 * forward to the base class. SetValue accepts anything without storing it.
 */
using VelnefenLibrary;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    // TypeID = 49
    [Serializable]
    public class info_pagetyp : Page
    {
        /// <summary>
        /// Shared by the registration call and GetTypeId.
        /// </summary>
        internal const byte TypeId = 49;
        public static readonly byte TypeID = TypeId;

        /// <summary>
        /// Register the page on startup
        /// </summary>
        internal static readonly bool RegisteredTypeAndId = RegisterTypeAndId(typeof(info_pagetyp), typeof(InfoPage), 49);


        // Overrides

        [XmlIgnore]
        public override Type ValueType      { get => typeof(string); }

        /// <summary>
        /// The identifier text is the only value this page exposes.
        /// </summary>
        [XmlIgnore]
        public override object ObjectValue  { get => Identifier; }

        /// <summary>
        /// Empty, so this page contributes no data text.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString { get => ""; }


        // Constructors

        public info_pagetyp() : base()
        {
        }

        /// <summary>
        /// Every argument goes unchanged to the base. The defaults equal the fixed arguments that
        /// index_pagetyp passes to the same base constructor.
        /// </summary>
        public info_pagetyp(byte row,
                            byte column,
                            string identifier = "",
                            int layer = 0,
                            byte lockLevel = 0,
                            int virtualCell_ID = -1,
                            bool readOnly = false,
                            bool visible = true,
                            bool isProtected = false,
                            bool isDeviceSpecific = false,
                            string unit = "",
                            bool doNotWriteValueToDevice = false,
                            LayerPage layerPage = null,
                            List<Page> pageList = null,
                            bool hasBeenChanged = true)
            : base(row, column, identifier, layer, lockLevel, virtualCell_ID, readOnly, visible, isProtected, isDeviceSpecific, unit, doNotWriteValueToDevice, layerPage, pageList, hasBeenChanged)
        {
        }

        /// <summary>
        /// Copy a page
        /// </summary>
        /// <param name="original">The original to copy from</param>
        public info_pagetyp(info_pagetyp original) : base(original)
        {
            if (original != null)
            {
            }
        }

        /// <summary>
        /// Initialize a page from binary data
        /// </summary>
        /// <param name="data">The data to initialize from</param>
        public info_pagetyp(byte[] data) : base(data)
        {
        }


        // Functions

        public override bool SetValue(object value)
        {
            // Returns true for any argument, including null. Nothing is stored and HasBeenChanged
            // is not touched.
            return true;
        }


        public override bool SetInfoPage()
        {
            // Calls the base overload with this instance as the info page argument.
            return base.SetInfoPage(this);
        }


        public override string DataToString(Page page)
        {
            // Returns an empty string for any page, where index_pagetyp returns null for a wrong
            // type.
            return "";
        }


        public override byte GetTypeId()
        {
            return TypeID;
        }


        public static string DataToString(object value)
        {
            return "";
        }
    }
}
