using VelnefenLibrary;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    /// <summary>
    /// The List-Page of VELNEFEN with an index to there on special list-entry
    /// </summary>
    [Serializable]
    public class list_pagetyp : Page
    {
        /// <summary>
        /// Type id 66 is repeated literally in the registration call below; keep both in sync.
        /// </summary>
        public const byte TypeId = 66;
        public static readonly byte TypeID = TypeId;

        /// <summary>
        /// Register the page on startup
        /// </summary>
        internal static readonly bool RegisteredTypeAndId = RegisterTypeAndId(typeof(list_pagetyp), typeof(ListPage), 66);

        /// <summary>
        /// Each entry has its own TargetPages array this is so that every subpages can be rebuilt with the correct
        /// permission level going on.
        /// Is called derective since the entry car also be used for simple text information as well
        /// </summary>
        public class SubListEntry
        {
            /// <summary>
            /// Create as string list
            /// </summary>
            public SubListEntry() : this("Sub-Page Identifier")
            { }


            /// <summary>
            /// Create as string list
            /// </summary>
            /// <param name="name">The list entry</param>
            public SubListEntry(string name)
            {
                // Every entry starts selectable with an empty, non-null sub-page list.
                Identifier      = name;
                SubPages        = new List<Page>();
                IsSelectable    = true;
            }


            /// <summary>
            /// The identifier string for the list-entry
            /// </summary>
            public string Identifier { get; set; }


            /// <summary>
            /// Sub-pages associated to this list-entry
            /// </summary>
            public List<Page> SubPages { get; set; }


            
            public string AdditionalInfo { get; set; }

            /// <summary>
            /// Excluded from XML, so the link must be restored after deserialising, e.g. through
            /// SetInfoPage.
            /// </summary>
            [XmlIgnore]
            public info_pagetyp InfoPage { get; set; }

            public bool IsSelectable { get; set; }
        }

        /// <summary>
        /// Access to the list entries
        /// </summary>
        public List<SubListEntry> SubLists { get; set; }

        /// <summary>
        /// The list index backing field
        /// </summary>
        private int m_Index { get; set; }

        /// <summary>
        /// The current index.
        /// </summary>
        public int Index
        {
            // Holds -1 only when the list is empty; otherwise it points at a valid entry.
            get => m_Index;
            // Throws if SubLists is null, which is the case after the parameterless constructor.
            set
            {
                // check if index is ok 0 <= index < length
                if (0 <= value && value < SubLists.Count)
                {
                    // can we select this item
                    if(SubLists[value].IsSelectable)
                    {
                        // keep ...
                        m_Index = value;
                    }
                }
                else
                {
                    // Out of range resets to the first entry, or -1 on an empty list, before
                    // deciding whether to throw.
                    m_Index = 0 < SubLists.Count ? 0 : -1;

                    // initialization throws an exception
                    if (value != 0)
                    {
                        IsValid = false;
                        throw new ArgumentException($"Index ({value}) out of range, list length is {SubLists.Count}.");
                    }
                }
            }
        }

        public int Value
        {
            // Never negative: an empty list reports 0 rather than -1.
            get => Index < 0 ? 0 : Index;
            set => Index = value;
        }

        /// <summary>
        /// ObjectValue below returns the raw Index, which can be -1, unlike Value.
        /// </summary>
        [XmlIgnore]
        public override Type ValueType      { get => typeof(int); }

        [XmlIgnore]
        public override object ObjectValue  { get => Index; }

        /// <summary>
        /// Serialises the raw Index, so an empty list writes "-1;".
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString { get => DataToString(Index); }


        /// <summary>
        /// Get the debug output for a clean view 
        /// </summary>
        [XmlIgnore]
        public override string DebugText
        {
            get
            {
                string strResult = base.DebugText;

                // Skipped for an empty list so SubLists[Index] is never read with -1.
                if ((EnumLockLevel.Invalid != CurrentLockLevel) && (SubLists != null) && (SubLists.Count > 0))
                {
                    if (String.IsNullOrEmpty(strResult))  { strResult = ""; }
                    else if ('\n' != strResult[strResult.Length - 1])  { strResult += "\n"; }

                    strResult += $"{"List Index".PadLeft(PaddingDebugAttribute)} = {Index}\n";
                    strResult += $"{"Selected".PadLeft(PaddingDebugAttribute)} = {SubLists[Index].Identifier}\n";
                    strResult += $"{"Value".PadLeft(PaddingDebugAttribute)} = {Value}\n";
                    strResult += $"{"List Length".PadLeft(PaddingDebugAttribute)} = {SubLists.Count}";
                }

                return strResult;
            }
        }


        /// <summary>
        /// The sub-page of the list-entry indexed with the list-selected.
        /// </summary>
        [XmlIgnore]
        public List<Page> SelectedSubPages
        {
            get
            {
                // Null when nothing is selected or the list is missing.
                return (Index >= 0) && (SubLists?.Count > Index) ? SubLists[Index].SubPages : null;
            }
        }


        /// <summary>
        /// Checks if the list contains any sub-page-entries 
        /// </summary>
        [XmlIgnore]
        public bool HasSubLists
        {
            // Null SubLists counts as no entries.
            get => (SubLists?.Count ?? 0) > 0;
        }


        /// <summary>
        /// Access the list-entries.
        /// </summary>
        [XmlIgnore]
        public string[] IdentifierList
        {
            // Returns null, not an empty array, when there are no entries, so callers must check
            // for null.
            get
            {
                string[] result = null;
                if (SubLists != null && SubLists.Count > 0)
                {
                    result = new string[SubLists.Count];
                    for (int intIndex = 0; intIndex < SubLists.Count; intIndex++)
                    {
                        result[intIndex] = SubLists[intIndex].Identifier;
                    }
                }

                return result;
            }
            // Replaces every entry, dropping their sub-pages and AdditionalInfo. Throws if
            // SubLists is null or value is null.
            set
            {
                SubLists.Clear();
                for (int intIndex = 0; intIndex < value.Length; intIndex++)
                {
                    SubLists.Add(new SubListEntry(value[intIndex]));
                }
            }
        }


        /// <summary>
        /// The string identifier of the selected list-index
        /// </summary>
        [XmlIgnore]
        public string ValueText
        {
            // A negative Index gives null.
            get => Index >= 0 && Index < (IdentifierList?.Length ?? 0) ? IdentifierList[Index] : null;
            private set
            {
                // Writes into a freshly built array from the getter, so the entry identifier never
                // changes.
                IdentifierList[Index]   = value;
            }
        }


        /// <summary>
        /// Get sub-pages length (number of list entries with subpages linked).
        /// </summary>
        [XmlIgnore]
        public int SubListLength
        {
            // Reports the largest sub-page count across entries, not the number of entries: counts
            // 2, 0 and 5 give 5.
            get
            {
                int result = 0;
                if ((SubLists != null) && (SubLists.Count > 0))
                {
                    foreach (SubListEntry entry in SubLists)
                    {
                        if (result < entry.SubPages.Count)
                        {
                            result = entry.SubPages.Count;
                        }
                    }
                }

                return result;
            }
        }


        /// <summary>
        /// Access to the additional info field of the SubListEntry for the current Index 
        /// </summary>
        [XmlIgnore]
        public string AdditionalInfo
        {
            get
            {
                // Empty string, not null, when no entry is selected.
                return Index >= 0 && Index < (SubLists?.Count ?? 0) ? SubLists[Index].AdditionalInfo : "";
            }

            set
            {
                // Stores only when the index points at an existing entry.
                if ((SubLists != null) && (Index >= 0) && (Index < SubLists.Count))
                {
                    SubLists[Index].AdditionalInfo = value;
                }
            }
        }


        /// <summary>
        /// Create an empty list-page
        /// </summary>
        public list_pagetyp() : base()
        {
        }


        /// <summary>
        /// Create an empty list-page with the length/maximum index.
        /// </summary>
        /// <param name="row">The head-line row</param>
        /// <param name="column">The head-line column</param>
        /// <param name="value">The initial selected value</param>
        /// <param name="identifier">The value of the header line</param>
        public list_pagetyp(byte row, byte column, int value, string identifier = "")
            : base(row, column, identifier, 0, 0, -1, false, true, false, false, "", false, null, null, true)
        {
            // The list is empty here, so value 0 yields Index -1 and any other value throws.
            SubLists = new List<SubListEntry>();
            Value = value;
        }


        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="original">The original to copy from</param>
        public list_pagetyp(list_pagetyp original) : base(original)
        {
            // A null original leaves SubLists null, so Index and most members throw afterwards.
            if (original != null)
            {
                SubLists = new List<SubListEntry>();
                foreach (SubListEntry entry in original.SubLists)
                {
                    // Entries are shared, not cloned; editing sub-pages of either page changes
                    // both.
                    SubLists.Add(entry);
                }

                // Set after the entries exist so the range and selectable checks pass.
                Index = original.Index < 0 ? 0 : original.Index;
            }
        }


        /// <summary>
        /// Create list-page from binary data
        /// </summary>
        /// <param name="data">The data to be used</param>
        public list_pagetyp(byte[] data) : base(data)
        {
            // Created before Initialize, which fills it through IdentifierList.
            SubLists = new List<SubListEntry>();

            IsValid = Initialize() && IsValid;
        }


        /// <summary>
        /// Reads ';'-separated field 7 as entry names split on byte 162 and field 8 as the selected
        /// index; fewer than 9 fields leaves the list empty and returns false.
        /// </summary>
        protected bool Initialize()
        {
            bool isSuccessfulInitialized = false;
            var  isOK = true;

            try
            {
                List<byte[]> lstPageParts = BaseLibrary.Array.Split(MBusData, (byte) ';');
                if (lstPageParts?.Count >= 9)
                {
                    string strValue;
                    int    intValue;
                    int    intIndex;

                    intIndex = 7;
                    byte[] bIdentifiers = lstPageParts[intIndex];
                    List<byte[]> lstIdentifiers = bIdentifiers != null ? BaseLibrary.ByteArrayExtensions.Split(bIdentifiers, (byte) 162) : null;
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{intIndex}] : [{BaseLibrary.Byte.ToHex(bIdentifiers, " ")}]");
                    // Without any names the list stays empty and Index later throws for non-zero
                    // values or ends at -1.
                    if (lstIdentifiers?.Count > 0)
                    {
                        string[] lstText = new string[lstIdentifiers.Count];
                        for (intIndex = 0; intIndex < lstIdentifiers.Count; intIndex++)
                        {
                            // Each name passes through FixUnit after ASCII decoding.
                            lstText[intIndex] = FixUnit(Encoding.ASCII.GetString(lstIdentifiers[intIndex]));
                        }
                        IdentifierList = lstText;
                    }
                    // intIndex here holds the name count from the loop, not 7; with no names
                    // IdentifierList is null and String.Join throws, making the page Invalid.
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{intIndex}] : {String.Join(", ", IdentifierList)}");

                    intIndex = 8;
                    byte[] bIndex = lstPageParts[intIndex];
                    // An empty field becomes a placeholder text that fails to parse, so the index
                    // falls back to 0.
                    strValue =  bIndex?.Length > 0 ? Encoding.ASCII.GetString(bIndex).Trim() : "{empty}";
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{intIndex}] : [{BaseLibrary.Byte.ToHex(bIndex, " ")}]");
                    if (BaseLibrary.Parse.TryParse(strValue, 0, int.MaxValue, out intValue))
                    {
                        DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{intIndex}] : {intValue} ('{strValue}')");
                        // An out-of-range non-zero index throws inside the setter and lands in the
                        // catch, marking the page Invalid.
                        Index = intValue;
                        if(Index < 0)
                        {
                            Index = 0;
                        }

                        // Clamps to the last entry; with no names this reads a null IdentifierList
                        // and throws.
                        if (!(IdentifierList.Length > Index))
                        {
                            Index = IdentifierList.Length - 1;
                        }
                    }
                    else
                    {
                        isOK = false;
                        LastErrorMessage = BaseLibrary.Parse.LastErrorMessageStatic;
                        Index = 0;
                    }

                    // True only when the fields were present and the index parsed.
                    isSuccessfulInitialized = isOK;
                }
            }
            catch (InvalidDataException Ex)
            {
                // Any exception marks the page Invalid and returns false.
                CurrentLockLevel = EnumLockLevel.Invalid;

                string currentMethod = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = currentMethod + $" : {Ex.Message}";
            }
            catch (Exception Ex)
            {
                CurrentLockLevel = EnumLockLevel.Invalid;

                string currentMethod = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = currentMethod + $" : {Ex.Message}";
            }

            return isSuccessfulInitialized;
        }


        /// <summary>
        /// Debug differences to other page.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override string DebugDiff(Page other, bool offline)
        {
            // Only the selected index is compared; the entry names and sub-pages are not.
            string strResult = base.DebugDiff(other, offline);
            if (string.IsNullOrEmpty(strResult)) { strResult = ""; }
            else if ('\n' != strResult[strResult.Length - 1]) { strResult += "\n"; }

            if (other is list_pagetyp)
            {
                var otherPage = (list_pagetyp)other;

                if (Index != otherPage.Index)
                {
                    strResult += $"{"Index".PadLeft(PaddingDebugAttribute)} : A = {Index} <-> B = {otherPage.Index}\n";
                }
            }
            else
            {
                strResult += "Type".PadLeft(PaddingDebugAttribute) + " : A = " + GetType().Name + " <-> B = " + other?.GetType().Name + "\n";
            }

            return strResult;
        }


        /// <summary>
        /// Set the value of the list page.
        /// </summary>
        /// <param name="value">The value object. If it is an int, value is set as index selector for the list</param>
        public override bool SetValue(object value)
        {
            bool isValueSet = false;
            LastErrorMessage = "";

            // Unlike the Index setter, this path never throws: out-of-range or non-selectable
            // indices just return false.
            if (value is int)
            {
                int idx = (int)value;
                if (0 <= idx && idx < SubLists.Count)
                {
                    if (SubLists[idx].IsSelectable)
                    {
                        // Set the value
                        m_Index       = idx;
                        isValueSet    = true;
                    }
                }
                else
                {
                    // A non-selectable entry returns false with an empty error message.
                    LastErrorMessage = $"Index ({idx}) out of bounds [0 - {SubLists.Count}].";
                }
            }
            else
            {
                // A null value is shown with an empty type name.
                LastErrorMessage = string.Format("Data type expected is '{0}', but got {1}.", Index.GetType(), value?.GetType());
            }

            HasBeenChanged |= isValueSet;
            return isValueSet;
        }


        /// <summary>
        /// Returns the string-value for a list-entry-page
        /// </summary>
        /// <param name="page">The page to convert.</param>
        /// <returns>The string-value</returns>
        public override string DataToString(Page page)
        {
            return page is list_pagetyp ? DataToString((page as list_pagetyp).Index) : null;
        }


        public override byte GetTypeId()
        {
            return TypeID;
        }


        /// <summary>
        /// Convert to string. Datatype can be byte or int.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The convert index-value</returns>
        public static string DataToString(object value)
        {
            // Accepts byte as well as int, so either boxed type formats as "n;".
            return value is int || value is byte ? $"{value};" : null;
        }


        /// <summary>
        /// Links this page first, then every sub-page of every entry; stops at the first failed
        /// link, though the outer loop keeps iterating without linking.
        /// </summary>
        public override bool SetInfoPage(info_pagetyp infoPage)
        {
            bool isSuccessfulSet = false;

            try
            {
                bool bAndLinkOK = base.SetInfoPage(infoPage);
                if (bAndLinkOK)
                {
                    foreach (SubListEntry subList in SubLists)
                    {
                        foreach (Page subPage in subList.SubPages)
                        {
                            // Exceptions, e.g. a null SubLists, are swallowed and reported as
                            // false.
                            bool bLinkOK = bAndLinkOK && subPage.SetInfoPage(infoPage);
                            bAndLinkOK = bLinkOK;
                            if (!bLinkOK) { break; }
                        }
                    }

                    isSuccessfulSet = bAndLinkOK;
                }

            }
            catch (Exception)
            {
            }
            return isSuccessfulSet;
        }


        /// <summary>
        /// Unit lookup starts from this page; the error string from the lookup replaces
        /// LastErrorMessage, even when empty.
        /// </summary>
        public override string getLinkedMatrixUnit(List<Page> arlSerachList, int intLevel)
        {
            string strResult = GetUnit(this, arlSerachList, intLevel, out string strError);

            // Set the error message
            LastErrorMessage = strError;
            return strResult;
        }


        /// <summary>
        /// Take the value from the other page and assign it to this one.
        /// </summary>
        /// <param name="other">The page to from take the value from</param>
        /// <returns></returns>
        public override bool takeValueFrom(Page other)
        {
            bool isSuccessfulCopyValue = false;

            try
            {
                if (other is list_pagetyp)
                {
                    var page = other as list_pagetyp;
                    // Takes the other page's entry list by reference, so both pages share it
                    // afterwards.
                    SubLists = page.SubLists;
                    // The index is copied without range or selectable checks.
                    m_Index  = page.m_Index;

                    isSuccessfulCopyValue = true;
                }
                else
                {
                    // A wrong type is recorded in LastException and reported as false, not thrown
                    // to the caller.
                    LastException = new Exception("list_pagetyp::takeValueFrom(Page other) : other page is not a [list_pagetyp].");
                    throw LastException;
                }

            }
            catch (Exception Ex)
            {
                LastException = Ex;
            }

            return isSuccessfulCopyValue;
        }


        /// <summary>
        /// Copy the value of a page to this one and set there dirty state.
        /// </summary>
        /// <param name="other">The page to copy the value from</param>
        /// <param name="setDirtyFlag">Set the dirty state on copy true or false</param>
        /// <returns></returns>
        public override bool copyValueFrom(Page other, bool setDirtyFlag = false)
        {
            bool isSuccessfulCopyValue = false; 

            try
            {
                if (other is list_pagetyp)
                {
                    var page = other as list_pagetyp;

                    // Copies only the index and only when both lists have the same length; entry
                    // names are not compared.
                    if ((page.SubLists.Count == SubLists.Count) && (page.m_Index < SubLists.Count))
                    {
                        m_Index               = page.m_Index;
                        // Replaces the changed flag outright rather than merging, so a copy can
                        // clear an earlier change.
                        HasBeenChanged        = setDirtyFlag;
                        isSuccessfulCopyValue = true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine($"  failed to copy value: index ({page.m_Index}) out of list range ({SubLists.Count})!");
                    }
                }
                else
                {
                    // Its message names assignValueFrom, not this method; the exception is caught
                    // below and reported as false.
                    throw new Exception("list_pagetyp::assignValueFrom(Page other) : other page is not a [list_pagetyp].");
                }
            }
            catch (Exception Ex)
            {
                LastException = Ex;
            }

            return isSuccessfulCopyValue;
        }


        /// <summary>
        /// Checks if two pages have a similar value.
        /// </summary>
        /// <param name="other">The page to compare this one with</param>
        /// <returns>True if the are similar</returns>
        public override bool hasSameValue(Page other)
        {
            bool isSameValue = false;
            try
            {
                if(other is list_pagetyp)
                {
                    var comparer = other as list_pagetyp;
                    // Compares Value, so an empty list at -1 equals a list selecting entry 0.
                    isSameValue = Value == comparer.Value;
                }
            }
            catch (Exception Ex)
            {
                LastException = Ex;
            }

            return isSameValue;
        }


        /// <summary>
        /// Assign the layer of this page to all sub-pages, recursively.
        /// </summary>
        public void AssignLayerToAllSubPages()
        {
            // Throws if SubLists is null; entries with a null sub-page list are skipped.
            foreach (SubListEntry entry in SubLists)
            {
                if (entry.SubPages != null)
                {
                    foreach (Page subPage in entry.SubPages)
                    {
                        // Recurses into nested list pages so every level gets this page's layer; a
                        // page that contains itself would recurse without end.
                        subPage.SetLayer(Layer);
                        if (subPage is list_pagetyp)
                        {
                            (subPage as list_pagetyp).AssignLayerToAllSubPages();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Get the list index of an entry identifier.
        /// </summary>
        /// <param name="strListEntry">The identifier to search for</param>
        /// <returns>The index or -1 if not found</returns>
        public int getListIndex(string strListEntry)
        {
            // First exact, case-sensitive match wins; throws if SubLists is null.
            int intListIndex = -1;

            for (int intEntry = 0; intEntry < SubLists.Count; intEntry++)
            {
                if (SubLists[intEntry].Identifier == strListEntry)
                {
                    intListIndex = intEntry;
                    break;
                }
            }

            return intListIndex;
        }
    }
}
