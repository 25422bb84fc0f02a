/*
 * Represents a list page, registered under type id 50 together with UnitListPage, whose entries
 * are readout strings made of a number and a unit; Index selects the current entry. Unit and Value
 * are both derived from IdentifierList[Index]: Unit strips digits and hyphens, and Value keeps
 * only the digits and parses them. Initialize fills IdentifierList from field 7 of MBusData,
 * splitting it at byte 162 and passing each entry through FixUnit, then reads field 8 as the index
 * and clamps it into the list. The page's object value and data string are the index itself, and
 * AssignLayerToAllSubPages pushes this page's layer into its sub lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using BaseLibrary;
using VelnefenLibrary;
using IxmeRen;

namespace PageTypeDefinition
{
    /// <summary>
    /// <para>Page, containing a unit list with type identifier 50.
    /// <para/>See also <seealso cref="unit_list_pagetyp"/>
    [Serializable]
    public class unit_list_pagetyp : list_pagetyp
    {
        #region Private Fields
        #endregion

        #region Internal Fields

        /// <summary>
        /// Copied into TypeID below and passed directly to the registration call.
        /// </summary>
        internal const byte TypeId = 50;

        #endregion

        #region Accessors
        /// <summary>
        /// Extracts the unit part of the readout.
        /// </summary>
        public override string Unit
        {
            // Example: with IdentifierList { "10 kWh", "20 MWh" } and Index 1, removing digits and
            // hyphens from "20 MWh" and trimming gives "MWh". An Index at or past the end of the
            // list, or a null list, gives an empty string.
            get
            {
                string unit = "";

                if ((null != IdentifierList) && ((Index < IdentifierList?.Length)))
                {
                    unit = Regex.Replace(IdentifierList[Index], "[\\d-]", string.Empty).Trim();
                }

                return unit;
            }
        }

        /// <summary>
        /// Extracts the numeric readout value.
        /// </summary>
        public int Value
        {
            // Keeps only the digits of the selected entry, so "20 MWh" gives 20. An entry with no
            // digits, a number too large for int, or an Index past the end all give 0.
            get
            {
                string numberPart = "";

                if ((Index < IdentifierList?.Length))
                {
                    numberPart = Regex.Replace(IdentifierList[Index], "[^0-9]", string.Empty).Trim();
                }

                return int.TryParse(numberPart, out int result) ? result : 0;
            }

            // Assignment stores nothing, because the number is always read back from the selected
            // entry; setting it only clears IsValid.
            set
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// Reports int because the page's object value is Index, not the number from Value.
        /// </summary>
        [XmlIgnore]
        public override Type ValueType
        {
            get => typeof(int);
        }

        [XmlIgnore]
        public override object ObjectValue
        {
            get => Index;
        }

        /// <summary>
        /// Formats Index through DataToString, the same value that ObjectValue returns.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString
        {
            get => DataToString(Index);
        }

        [XmlIgnore]
        public override string DebugText
        {
            // The Unit line is added only while the lock level is not Invalid and at least one sub
            // list exists; a null SubLists counts as none. The line ends in a newline so that
            // derived output can follow it.
            get
            {
                string st = base.DebugText;

                if ((EnumLockLevel.Invalid != CurrentLockLevel) && (null != SubLists) && (0 < SubLists.Count))
                {
                    if (string.IsNullOrEmpty(st))
                    {
                        st = "";
                    }
                    else
                    {
                        if ('\n' != st[st.Length - 1])
                        {
                            st += '\n';
                        }
                    }
                    st += "Unit".PadLeft(PaddingDebugAttribute) + " = " + Unit + "\n";
                }

                return st;
            }
        }

        #endregion

        #region Public and Private Methods

        #region Constructors

        public unit_list_pagetyp()
        {
        }

        /// <summary>
        /// Unit is assigned after the base constructor has run. Since this class overrides only the
        /// getter, the assignment uses the setter that the base class declares for Unit.
        /// </summary>
        public unit_list_pagetyp(byte row, byte column, int value, string unit, string identifier = "")
            : base(row, column, value, identifier)
        {
            Unit = unit;
        }

        public unit_list_pagetyp(unit_list_pagetyp original)
            : base(original)
        { }

        public unit_list_pagetyp(byte[] data)
            : base(data)
        { }

        #endregion

        #region Initialization & Debugging

        /// <summary>
        /// Parses MBusData into IdentifierList and Index and returns true only when the index field
        /// parses. With fewer than nine fields, or a null split result, it returns false and
        /// changes nothing.
        /// </summary>
        protected bool Initialize()
        {
            bool retVal = false;
            bool result = true;

            try
            {
                List<byte[]> splitAccumData = BaseLibrary.Array.Split(MBusData, DataDelimiter);

                if (8 < splitAccumData?.Count)
                {
                    string valueString = "";
                    int pos;

                    // Indices

                    byte[] rawData = splitAccumData[pos = 7];

                    // Field 7 holds all entries in one run of bytes separated by byte 162; each
                    // piece is decoded as ASCII and goes through FixUnit before it is stored.
                    List<byte[]> listString = rawData?.Split(162);

                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{pos}] : [{BaseLibrary.Byte.ToHex(rawData, " ")}]");

                    // An empty split result leaves IdentifierList as it was before this call.
                    if (0 < listString?.Count)
                    {
                        string[] identifierList = new string[listString.Count];

                        for (pos = 0; pos < listString.Count; pos++)
                        {
                            identifierList[pos] = FixUnit(System.Text.Encoding.ASCII.GetString(listString[pos]));
                        }

                        IdentifierList = identifierList;
                    }

                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{pos}] : {string.Join(", ", IdentifierList)}");

                    // Value as string

                    rawData = splitAccumData[pos = 8];

                    // An empty field becomes the text "{empty}", which is logged and then handed
                    // to the parser unchanged.
                    valueString = (0 < rawData?.Length) ? System.Text.Encoding.ASCII.GetString(rawData).Trim() : "{empty}";

                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{pos}] : [{BaseLibrary.Byte.ToHex(rawData, " ")}]");

                    // The parser is given the range 0 to int.MaxValue, and a parsed value is then
                    // clamped into the list. With three entries, a value of 5 becomes Index 2.
                    if (Parse.TryParse(valueString, 0, int.MaxValue, out int value))
                    {
                        DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{pos}] : {value} ('{valueString}')");

                        Index = value;

                        if (0 > Index)
                        {
                            Index = 0;
                        }
                        if (IdentifierList.Length <= Index)
                        {
                            Index = IdentifierList.Length - 1;
                        }
                    }
                    else
                    {
                        // A failed parse returns false, copies the parser's static error text and
                        // resets Index to the first entry.
                        result = false;
                        LastErrorMessage = Parse.LastErrorMessageStatic;
                        Index = 0;
                    }

                    retVal = result;
                }
            }
            catch (InvalidDataException ex)
            {
                // Any exception marks the page Invalid and records "Initialize : " followed by the
                // exception text, since frame 0 of the new stack trace is this method; retVal
                // stays false.
                CurrentLockLevel = EnumLockLevel.Invalid;
                string methodName = new StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = methodName + " : " + ex.Message;
            }
            catch (Exception ex)
            {
                CurrentLockLevel = EnumLockLevel.Invalid;
                string methodName = new StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = methodName + " : " + ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// After the base differences, adds a Unit line when both are unit list pages whose trimmed
        /// units differ, or a Type line when other is of another type or null.
        /// </summary>
        public override string DebugDiff(Page other, bool offline)
        {
            string st = base.DebugDiff(other, offline);

            if (string.IsNullOrEmpty(st))
            {
                st = "";
            }
            else
            {
                if ('\n' != st[st.Length - 1])
                {
                    st += '\n';
                }
            }

            if (other is unit_list_pagetyp)
            {
                unit_list_pagetyp otherPage = (unit_list_pagetyp)other;

                if (!this.Unit.Trim().Equals(otherPage.Unit.Trim()))
                {
                    st += "Unit".PadLeft(PaddingDebugAttribute) + " : A = '" + Unit + "' <-> B = '" + otherPage.Unit + "'\n";
                }
            }
            else
            {
                st += "Type".PadLeft(PaddingDebugAttribute) + " : A = " + GetType().Name + " <-> B = " + other?.GetType().Name + "\n";
            }

            return st;
        }

        /// <summary>
        /// Walks every sub list and sets each sub page's layer to this page's Layer; sub lists
        /// without a page collection are skipped.
        /// </summary>
        public void AssignLayerToAllSubPages()
        {
            foreach (SubListEntry subList in SubLists)
            {
                if (null != subList.SubPages)
                {
                    foreach (Page page in subList.SubPages)
                    {
                        page.SetLayer(Layer);

                        // Each nested list page gets its own AssignLayerToAllSubPages call after
                        // its layer is set, so the layer can be passed further down the tree.
                        if (page is list_pagetyp)
                        {
                            (page as list_pagetyp).AssignLayerToAllSubPages();
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Static Sections

        public static readonly byte TypeID = TypeId;
        /// <summary>
        /// Calls RegisterTypeAndId for this class and UnitListPage during static initialization,
        /// passing the constant, which equals TypeID.
        /// </summary>
        internal static readonly bool RegisteredTypeAndId = RegisterTypeAndId(typeof(unit_list_pagetyp),
                                                                              typeof(UnitListPage),
                                                                              TypeId);

        #endregion
    }
}
