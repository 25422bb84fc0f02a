using VelnefenLibrary;
using System;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    /// <summary>
    /// No type id or registration of its own, so GetTypeId returns the inherited 51.
    /// </summary>
    [Serializable]
    public class layer_pagetyp : index_pagetyp
    {
        public enum EnumAssociatedSocket
        {
            /// <summary>
            /// Negative members mark no socket and all sockets; Socket_1 starts at 0 and OnBoard is
            /// 9.
            /// </summary>
            Socket_NotInitialized = -2,
            Socket_All = -1,
            Socket_1,
            Socket_2,
            Socket_3,
            Socket_4,
            Socket_5,
            Socket_6,
            Socket_7,
            Socket_8,
            Socket_9,
            OnBoard
        }

        /// <summary>
        /// Stays Socket_NotInitialized unless set by a constructor or copied from another layer
        /// page.
        /// </summary>
        public EnumAssociatedSocket SocketRelationship = EnumAssociatedSocket.Socket_NotInitialized;

        /// <summary>
        /// Sets base.Value and updates the layer accordingly
        /// </summary>
        public new int Value
        {
            // Hides the base property; code holding the page as index_pagetyp sets the base Value
            // and skips the Layer update.
            get => base.Value;
            set
            {
                base.Value = value;
                // Layer takes the clipped value, not the raw one written.
                base.Layer = base.Value;
            }
        }

        /// <summary>
        /// The Layer Identifier List
        /// </summary>
        public string[] LayerList { get; set; }

        /// <summary>
        /// Null here means the page exposes no typed value to generic value handling.
        /// </summary>
        [XmlIgnore]
        public override Type ValueType      { get => null; }

        [XmlIgnore]
        public override object ObjectValue  { get => null; }

        [XmlIgnore]
        public override string MBusDataString { get => ""; }


        /// <summary>
        /// Get the debug output for a clean view 
        /// </summary>
        [XmlIgnore]
        public override string DebugText
        {
            // Appends the current layer and its name after the index lines.
            get
            {
                string strResult = base.DebugText;

                if (EnumLockLevel.Invalid != CurrentLockLevel)
                {
                    if (String.IsNullOrEmpty(strResult))  { strResult = ""; }
                    else if ('\n' != strResult[strResult.Length - 1])  { strResult += "\n"; }

                    strResult += $"{"Layer".PadLeft(PaddingDebugAttribute)} = {Layer}\n";
                    strResult += $"{"LayerIdentifier".PadLeft(PaddingDebugAttribute)} = {LayerIdentifier}";
                }

                return strResult;
            }
        }


        /// <summary>
        /// Returns the number of different layers.
        /// </summary>
        [XmlIgnore]
        public int Layers
        {
            // With no names, the count is derived from the limits: 2..5 gives 4 layers. Overflows
            // for the default upper limit int.MaxValue with lower limit 0.
            get
            {
                // is our internal layer list set
                if (LayerList != null && LayerList.Length > 0)
                {
                    return LayerList.Length;
                }

                // ... otherwise return the count based on UpperLimit and LowerLimit
                return 1 + UpperLimit - LowerLimit;
            }
        }


        /// <summary>
        /// The Layer Identifier as string.
        /// </summary>
        [XmlIgnore]
        public string LayerIdentifier
        {
            // With limits 1..3, Value 2 and names ["A","B","C"] this returns "B"; missing or short
            // name lists fall back to the layer number.
            get
            {
                // is the Value between LowerLimit and UpperLimit
                if (LowerLimit <= Value && Value <= UpperLimit)
                {
                    int intIndex = Value - LowerLimit;
                    if (0 <= intIndex &&
                        intIndex < (LayerList?.Length ?? 0))
                    {
                        return LayerList[intIndex];
                    }
                }

                // ... otherwise return the layer number
                return Layer.ToString();
            }
            // The setter indexes by Value - LowerLimit, matching the getter.
            set
            {
                int intIndex = Value - LowerLimit;
                if (LayerList == null)
                {
                    // Allocated just big enough for the current value; later larger values are
                    // silently ignored by the guard below.
                    LayerList = new string[intIndex + 1];
                }

                // An index below zero is skipped here.
                if (0 <= intIndex && intIndex < LayerList.Length)
                {
                    LayerList[intIndex] = value;
                }
            }
        }

        /// <summary>
        /// Offset of the value from the lower limit: limits 1..3 with Value 3 gives 2.
        /// </summary>
        [XmlIgnore]
        public int IndexZeroBased
        {
            get
            {
                return Value - LowerLimit;
            }
            // Values past UpperLimit are ignored; values below zero still reach the setter, which
            // clips them to LowerLimit.
            set
            {
                int intValue = LowerLimit + value;
                if (intValue <= UpperLimit)
                {
                    Value = intValue;
                }
            }
        }

        // Construktors

        public layer_pagetyp() : base()
        {
        }

        /// <summary>
        /// Uses value as both limits and the value, giving a single-layer page.
        /// </summary>
        public layer_pagetyp(byte row, byte column, int value, string identifier = "")
            : this(row, column, value, value, value, null, EnumAssociatedSocket.Socket_NotInitialized, identifier)
        {
        }

        /// <summary>
        /// Value is also passed as the initial layer.
        /// </summary>
        public layer_pagetyp(byte row, byte column,
                             int value,
                             int lowerLimit = 0,
                             int upperLimit = int.MaxValue,
                             string[] layerList = null,
                             EnumAssociatedSocket socketRelationship = EnumAssociatedSocket.Socket_NotInitialized,
                             string identifier = "")
            : base(row, column, lowerLimit, upperLimit, value, identifier, value)
        {
            LayerList           = layerList;
            SocketRelationship  = socketRelationship;
        }

        /// <summary>
        /// Create a copy of the page or a layer-page from an index-page or a list-page 
        /// </summary>
        /// <param name="original">The page to copy from</param>
        public layer_pagetyp(Page original) : base(original as index_pagetyp)
        {
            // A layer original with a null LayerList yields a null LayerList here.
            if (original is layer_pagetyp)
            {
                var layerPage       = original as layer_pagetyp;
                SocketRelationship  = layerPage.SocketRelationship;
                LayerList           = layerPage.LayerList == null ? null : new string[layerPage.LayerList.Length];
                layerPage.LayerList?.CopyTo(LayerList, 0);
                // The copy never keeps the page list of a layer original.
                PageList            = null;
            }

            // is the original an index-page?
            if (original is index_pagetyp)
            {
                // create by the index-page
                var offset  = original is layer_pagetyp ? 0 : 1;
                var page    = original as index_pagetyp;

                // UpperLimit is raised before Value so the shifted value is not clipped down;
                // LowerLimit is set last, so a value below the new lower bound stays unclipped.
                UpperLimit  = page.UpperLimit + offset;
                Value       = page.Value + offset;
                LowerLimit  = page.LowerLimit + offset;
            }
            // ... or a list-page?
            else if (original is list_pagetyp)
            {
                // create by the list-page
                var page        = original as list_pagetyp;

                // An empty list page has a null IdentifierList and throws here.
                UpperLimit  = page.IdentifierList.Length - 1;
                // Assigned while the limits are still from the base copy, whose original was null,
                // so it is clipped against those defaults.
                Value       = page.Value;
                LowerLimit  = 0;
                LayerList   = page.IdentifierList;
            }
        }


        /// <summary>
        /// Create a layer-page from its binary data
        /// </summary>
        /// <param name="data">The data to create the page from</param>
        public layer_pagetyp(byte[] data) : base(data)
        {
        }


        /// <summary>
        /// Debug differences to other page.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override string DebugDiff(Page other, bool offline)
        {
            // Calls the index diff first, which already adds a Type line when other is not an
            // index page.
            string strResult = base.DebugDiff(other, offline);
            if (string.IsNullOrEmpty(strResult)) { strResult = ""; }
            else if ('\n' != strResult[strResult.Length - 1]) { strResult += "\n"; }

            if (other is layer_pagetyp)
            {
                var otherPage = (layer_pagetyp)other;

                if (SocketRelationship != otherPage.SocketRelationship)
                {
                    strResult += $"{"SocketRelationship".PadLeft(PaddingDebugAttribute)} : A = {SocketRelationship} <-> B = {otherPage.SocketRelationship}\n";
                }

                // Compares array references, so two lists with equal names still produce a line.
                if (LayerList != otherPage.LayerList)
                {
                    // A null list is shown as empty.
                    strResult += "LayerList".PadLeft(PaddingDebugAttribute) + " : A = [" + string.Join(", ", LayerList ?? new string[0]) + "] <-> B = [" + string.Join(", ", otherPage.LayerList ?? new string[0]) + "]\n";
                }
            }
            else
            {
                strResult += "Type".PadLeft(PaddingDebugAttribute) + " : A = " + GetType().Name + " <-> B = " + other?.GetType().Name + "\n";
            }

            return strResult;
        }


        /// <summary>
        /// Set the value of the page.
        /// </summary>
        /// <param name="value"></param>
        public override bool SetValue(object value)
        {
            // Only int is accepted; the three-value array form of the base class is rejected here.
            bool isValueSet = false;
            LastErrorMessage = "";

            if (value is int)
            {
                Value        = (int)value;
                isValueSet   = true;
            }
            else
            {
                // Value.GetType() always prints System.Int32; a null value is shown with an empty
                // type name.
                LastErrorMessage = string.Format("Data type expected is '{0}', but got {1}.", Value.GetType(), value?.GetType());
            }

            HasBeenChanged |= isValueSet;
            return isValueSet;
        }


        /// <summary>
        /// Get the layer index of an identifier.
        /// </summary>
        /// <param name="strActiveChannelIdentifier"></param>
        /// <returns></returns>
        public int getActiveChannelIndex(string strActiveChannelIdentifier)
        {
            // Returns the first exact, case-sensitive match, or -1 when the name is absent or no
            // list is set.
            int intActiveChannelIndex = -1;

            if (LayerList != null)
            {
                for (int intLayerListItem = 0; intLayerListItem < LayerList.Length; intLayerListItem++)
                {
                    if (LayerList[intLayerListItem] == strActiveChannelIdentifier)
                    {
                        intActiveChannelIndex = intLayerListItem;
                        break;
                    }
                }
            }

            return intActiveChannelIndex;
        }
    }
}
