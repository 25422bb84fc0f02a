/*
 * Describes an extension card article: its usage category, a packed record of up to three
 * preferred slot numbers, how many instances one device may hold, and hint text for display.
 * Setting Number refreshes MaxInstancesPerDevice from CombinationMatrix, and setting Category
 * fills in the first preferred slot while none is set. The ReduceToLayer overloads prune the page
 * tree in PageList down to one slot. The enum overload converts the slot to an int, the int
 * overload filters top-level pages, and the internal overload recurses through nested pages, using
 * the socket relationship of layer_pagetyp pages to decide what stays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleCard : Article
    {
        /// <summary>
        /// Definition der Nutzung
        /// </summary>
        public enum EnumCategoryCard
        {
            /// <summary>
            /// Nicht definiert!
            /// </summary>
            invalid = 0,
            /// <summary>
            /// Karte kann nur in Bus-Slots eingesetzt werden
            /// </summary>
            Bus = 1,
            /// <summary>
            /// Karte kann nur in SensorSupply-Slots eingesetzt werden
            /// </summary>
            SensorSupply = 2,
            /// <summary>
            /// Karte kann nur in Output-Slots eingesetzt werden
            /// </summary>
            Output = 3,
            /// <summary>
            /// Karte kann nur in Input-Slots eingesetzt werden
            /// </summary>
            Input = 4,
        }
        /// <summary>
        /// Definition der genutzen Slots bei der MBus-Verbindung bei einem VelnefenST3
        /// </summary>
        public enum EnumMBusSlotsVelnefenST3
        {
            /// <summary>
            /// The numeric values are what ReduceToLayer compares against page layers and socket
            /// relationships: Onboard is 0, the six sockets are 1 to 6, and the remaining entries
            /// run from 7 to 10.
            /// </summary>
            Onboard = 0,
            Socket1 = 1,
            Socket2 = 2,
            Socket3 = 3,
            Socket4 = 4,
            Socket5 = 5,
            Socket6 = 6,
            RS485_1 = 7,
            RS485_2 = 8,
            NFC = 9,
            Bluetooth = 10
        }

        public ArticleCard() : base()
        {
            // Every card starts as an extension limited to one instance per device; setting Number
            // may replace that limit.
            ArticleType = EnumArticleType.Extension;
            MaxInstancesPerDevice = 1;
        }
        #region overwrites
        public override uint Number
        {
            get
            {
                return base.Number;
            }
            set
            {
                base.Number = value;
                // Looks up the new number as the outer key and again as the inner key of the
                // matrix it finds; only when both lookups hit is the limit replaced, otherwise the
                // previous limit stays.
                Dictionary<uint, uint> matrix = null;
                uint newMaxInstances = 0u;
                if (CombinationMatrix.ArticleMatrix.TryGetValue(base.Number, out matrix)
                    && matrix.TryGetValue(base.Number, out newMaxInstances))
                {
                    // The cast keeps only the low eight bits in the default unchecked context,
                    // e.g. 300 becomes 44.
                    MaxInstancesPerDevice = (Byte)newMaxInstances;
                }
            }
        }
        #endregion

        #region available Categories
        EnumCategoryCard m_Category = EnumCategoryCard.invalid;
        public EnumCategoryCard Category
        {
            get
            {
                return m_Category;
            }
            set
            {
                // The test uses the category held before this assignment, so the first preferred
                // slot is set only while the card is still invalid or no slot byte is set.
                // Example: a new card set to Bus gets FirstPreferedSlot 2 (Socket2); setting it
                // afterwards to Input keeps 2, because the category is no longer invalid and Value
                // is nonzero.
                if (EnumCategoryCard.invalid == m_Category
                    || m_PreferedSlot.Value == 0)
                {
                    m_PreferedSlot.FirstPreferedSlot = EnumCategoryCard.Bus == value ? (Byte)EnumMBusSlotsVelnefenST3.Socket2 : (Byte)EnumMBusSlotsVelnefenST3.Socket1;
                }
                m_Category = value;
            }
        }
        #endregion
        #region Slot Card priorities
        /// <summary>
        /// Value overlays all four bytes at offset 0. Writing Value therefore sets the three slot
        /// bytes and Reserved together, and Value is zero only when all four bytes are zero.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PreferedSlot
        {
            [FieldOffset(0)]
            public byte FirstPreferedSlot;
            [FieldOffset(1)]
            public byte SecondPreferedSlot;
            [FieldOffset(2)]
            public byte ThirdPreferedSlot;
            [FieldOffset(3)]
            public byte Reserved;
            [FieldOffset(0)]
            public uint Value;
        }
        /// <summary>
        /// Umsetzung der Besonderheit im Memory-Layout
        /// </summary>
        PreferedSlot m_PreferedSlot = new PreferedSlot() { Value = 0u };
        /// <summary>
        /// optimale Steckplätze: Byte[0]-Byte[2]
        /// </summary>
        public uint PreferedSlotValue
        {
            // Only this packed value is written by XmlSerializer; the three byte properties below
            // are XmlIgnore and are restored through it.
            get { return m_PreferedSlot.Value; }
            set { m_PreferedSlot.Value = value; }
        }
        [XmlIgnore]
        public Byte FirstPreferedSlot
        {
            get { return m_PreferedSlot.FirstPreferedSlot; }
            set { m_PreferedSlot.FirstPreferedSlot = value; }
        }
        [XmlIgnore]
        public Byte SecondPreferedSlot
        {
            get { return m_PreferedSlot.SecondPreferedSlot; }
            set { m_PreferedSlot.SecondPreferedSlot = value; }
        }
        [XmlIgnore]
        public Byte ThirdPreferedSlot
        {
            get { return m_PreferedSlot.ThirdPreferedSlot; }
            set { m_PreferedSlot.ThirdPreferedSlot = value; }
        }
        #endregion

        /// <summary>
        /// XmlIgnore, so after deserialization it holds the constructor default of 1 unless the
        /// Number setter runs and finds a matrix entry.
        /// </summary>
        [XmlIgnore]
        public Byte MaxInstancesPerDevice
        {
            get;
            set;
        }

        #region Hints
        /// <summary>
        /// Returns the display name of Category as a single text, with any category outside the
        /// four usable ones, including invalid, reported as Invalid; if building it throws, the
        /// exception text is added instead.
        /// </summary>
        public override List<string> Hints()
        {
            List<string> list = new List<string>();
            try
            {
                String Hint = "Category: ";
                switch (Category)
                {
                    case EnumCategoryCard.Bus:
                        {
                            Hint = "Communication";
                        }
                        break;
                    case EnumCategoryCard.Input:
                        {
                            Hint = "Input";
                        }
                        break;
                    case EnumCategoryCard.Output:
                        {
                            Hint = "Output";
                        }
                        break;
                    case EnumCategoryCard.SensorSupply:
                        {
                            Hint = "Sensor Supply";
                        }
                        break;
                    default:
                        {
                            Hint = "Invalid";
                        }
                        break;
                }
                list.Add(Hint);
            }
            catch (Exception ex)
            {
                list.Add(ex.ToString());
            }

            return list;
        }
        #endregion

        public void ReduceToLayer(EnumMBusSlotsVelnefenST3 slot)
        {
            // Socket3 becomes 3 and RS485_1 becomes 7, so the int overload sees the enum's numeric
            // value.
            int keep = (int)slot;
            // Debug.WriteLine calls are compiled only into builds with DEBUG defined.
            System.Diagnostics.Debug.WriteLine(String.Format("ArticleCard({0}).ReduceToLayer({1})", Name, slot));
            ReduceToLayer(keep);
        }
        public void ReduceToLayer(int keep)
        {
            // A null PageList leaves the card unchanged.
            if (PageList != null)
            {
                List<Page> removeElements = null;
                System.Diagnostics.Debug.WriteLine(String.Format("ArticleCard({0}).ReduceToLayer({1})", Name, keep));
                foreach (var page in PageList)
                {
                    // Top-level pages with a non-negative layer other than keep are dropped whole.
                    // Pages with a negative layer or the kept layer stay and are pruned inside by
                    // the recursive overload. Example with keep 2: layers 0 and 3 are removed,
                    // while layers -1 and 2 are kept and descended into.
                    if (0 <= page.Layer
                        && keep != page.Layer)
                    {
                        if (removeElements == null)
                        {
                            removeElements = new List<Page>();
                        }
                        System.Diagnostics.Debug.WriteLine(String.Format("  remove({0}, layer {1})", page.Name, page.Layer));
                        removeElements.Add(page);
                    }
                    else
                    {
                        ReduceToLayer(keep, page);
                    }
                }
                // Removal waits until the loop ends, so PageList is not changed while foreach
                // enumerates it.
                if (removeElements != null)
                {
                    foreach (var remove in removeElements)
                    {
                        PageList.Remove(remove);
                    }
                }
            }
        }

        /// <summary>
        /// Prunes one page's PageList recursively, removing subpages that belong to another slot
        /// and descending into those that stay.
        /// </summary>
        internal void ReduceToLayer(int keep, Page page)
        {
            var info_typ = page as info_pagetyp;
            // layerpage is null unless page is an info_pagetyp; subpages at the same position as
            // that layer page are treated like layer_pagetyp subpages.
            Page layerpage = info_typ?.LayerPage;
            if (page?.PageList != null)
            {
                List<Page> removeElements = null;
                System.Diagnostics.Debug.WriteLine(String.Format("  check({0}, layer {1}), {2}", page.Name, page.Layer, page.Overview));
                foreach (var subpage in page.PageList)
                {
                    // condition marks subpages that carry slot information: either layer_pagetyp
                    // pages, or pages for which SamePosition matches layerpage.
                    bool condition = subpage is layer_pagetyp || subpage.SamePosition(layerpage);
                    if (condition)
                    {
                        var layer_typ = subpage as layer_pagetyp;
                        bool compareKeep = true;
                        // compareKeep ends false when the subpage belongs to the kept slot. With a
                        // socket relationship, that means its socket number equals keep (OnBoard
                        // 0, Socket_n n). In the null case, as for a page matched only by
                        // position, it means its Layer equals keep. Any unlisted relationship
                        // leaves compareKeep true.
                        switch (layer_typ?.SocketRelationship)
                        {
                            case null:
                                {
                                    compareKeep = (keep != subpage.Layer);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.OnBoard:
                                {
                                    compareKeep = (0 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_1:
                                {
                                    compareKeep = (1 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_2:
                                {
                                    compareKeep = (2 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_3:
                                {
                                    compareKeep = (3 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_4:
                                {
                                    compareKeep = (4 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_5:
                                {
                                    compareKeep = (5 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_6:
                                {
                                    compareKeep = (6 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_7:
                                {
                                    compareKeep = (7 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_8:
                                {
                                    compareKeep = (8 != keep);
                                }
                                break;
                            case layer_pagetyp.EnumAssociatedSocket.Socket_9:
                                {
                                    compareKeep = (9 != keep);
                                }
                                break;
                        }
                        // A matching subpage is kept as it is and not descended into. Example with
                        // keep 3: a layer_pagetyp with Socket_3 is skipped here, while one with
                        // Socket_5 goes on to the removal test.
                        if (!compareKeep)
                        {
                            continue;
                        }
                    }
                    // Slot-bearing subpages that reach this point are removed whenever their Layer
                    // is non-negative, whatever that layer is. Other subpages are removed only
                    // when their non-negative Layer differs from keep. Subpages with a negative
                    // layer are kept and pruned recursively.
                    if (0 <= subpage.Layer
                        && (condition || keep != subpage.Layer))
                    {
                        if (removeElements == null)
                        {
                            removeElements = new List<Page>();
                        }
                        System.Diagnostics.Debug.WriteLine(String.Format("  - remove({0}, layer {1})", subpage.Name, subpage.Layer));
                        removeElements.Add(subpage);
                    }
                    else
                    {
                        ReduceToLayer(keep, subpage);
                    }
                }
                // Removal is deferred as in the top-level overload, so page.PageList is not
                // changed during the foreach.
                if (removeElements != null)
                {
                    foreach (var remove in removeElements)
                    {
                        page.PageList.Remove(remove);
                    }
                }
            }
        }
    }
}
