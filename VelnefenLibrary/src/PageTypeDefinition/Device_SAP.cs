/*
 * Models one device as a tree of articles. A root device article (Parameter) may have common,
 * sensor and variant articles, numbered card sockets and options, and each of these holds typed
 * pages addressed by row, column and layer. Changed pages are collected by walking these articles
 * in a fixed order, filtered by EnumCopyInfo, and replayed onto another instance through
 * SetChanged, which matches pages by position and by the layer inherited from enclosing layer
 * pages. AddArticle dispatches on the article type and checks non-device articles against a
 * combination matrix. Cards are placed by product key, by a fixed socket map or by slot
 * preference, and socket-dependent layer values and serial-number-derived addresses are written
 * afterwards. The four temperature limits are cross-checked by VerifyTemperatureRange only while
 * VerifyTemperatures is on, and most failures end up in LastErrorMessage, the static error fields
 * or the static Log event instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using BRIBEVIO.Helper;
using VelnefenLibrary;
using VelnefenLibrary.DataTypes.Articles;

namespace PageTypeDefinition
{
    /// <summary>
    /// Derives from NotifyPropertyChangedBase so that computed values such as DeviceLabel and the
    /// reset temperature limits can announce changes through OnPropertyChanged. Members marked
    /// XmlIgnore are left out of the XML form, so after deserialization they keep the values that
    /// field initializers and the parameterless constructor give them.
    /// </summary>
    public class Device_SAP
        : NotifyPropertyChangedBase
    {
        #region Static helper variables, methods and types.
        /// <summary>
        /// Shared by all instances. GetChanged(Device_SAP) clears both at the start of a scan, and
        /// a page that throws while being scanned stores its exception and a message naming its
        /// position, so after a scan they describe the last failure seen, if there was one.
        /// </summary>
        public static string LastErrorMessageStatic { get; internal set; } = "";
        public static Exception LastExceptionStatic { get; internal set; } = null;

        /// <summary>
        /// Controls how GetChanged(EnumCopyInfo) filters the collected changes. All keeps every
        /// changed page, and the other two members drop entries according to each page's Protected
        /// and IsDeviceSpecific flags.
        /// </summary>
        public enum EnumCopyInfo
        {
            All,
            /// <summary>
            /// Drops only pages marked Protected, so device-specific values such as a
            /// serial-number-based address stay in the result.
            /// </summary>
            IncludeDeviceSpecific,
            /// <summary>
            /// Drops pages marked Protected and pages marked IsDeviceSpecific, leaving only the
            /// remaining changed values.
            /// </summary>
            UserEdits
        }

        /// <summary>
        /// Delegate for <see cref="Device_SAP">.
        /// </summary>
        /// <param name="device">The device, having change it's <see cref="ArticleList"/>.</param>
        /// <param name="args">Arguments of event.</param>
        // Notification.
        public delegate void Event_ArticleListChanged(Device_SAP device, EventArgs args);

        // Delegate.
        public delegate void setText(string strText);

        /// <summary>
        /// The VelnefenST3.DLL has to assure, 
        /// that the SAP system is able to customize the devices logging mechanism.
        /// </summary>
        /// <param name="s">Information to be logged.</param>
        public delegate void LogEvent(string s);

        /// <summary>
        /// The VelnefenST3 has to assure, that the <see cref="PageTypeDefinition.Device_SAP"/>
        /// uses the delegate <see cref="LogEvent"/> to guarantee the
        /// customization of the log-mechanism of the SAP system.
        /// </summary>
        public static event LogEvent MyLog;

        /// <summary>
        /// Called by functions of <see cref="Device_SAP"/>.
        /// </summary>
        /// <param name="s">Information to be logged by user.</param>
        // Delegate.
        public static void Log(string s)
        {
            // Notification.
            MyLog?.Invoke(s);
        }


        #endregion

        #region Construction.
        /// <summary>
        /// Besides being the starting values, these bounds are reused by VerifyTemperatureRange
        /// (upper bound of the absolute maximum and the difference limit for verification options)
        /// and by AssertTemperatureRange as the reset values.
        /// </summary>
        public const int TEMPERATURE_AbsoluteMin = 0;
        public const int TEMPERATURE_AbsoluteMax = 200;
        public const int TEMPERATURE_DiffMinimum = 3;
        public const int TEMPERATURE_DiffMaximum = 200;
        /// <summary>
        /// Written directly by AssertTemperatureRange, which bypasses the property setters so that
        /// a reset to defaults cannot be refused by the cross-check against the other three limits.
        /// </summary>
        int m_AbsoluteTempMin = TEMPERATURE_AbsoluteMin;
        int m_AbsoluteTempMax = TEMPERATURE_AbsoluteMax; 
        int m_TempDiffMin = TEMPERATURE_DiffMinimum;
        int m_TempDiffMax = TEMPERATURE_DiffMaximum;

        /// <summary>
        /// Maps a one-based socket number to the article number reserved for it. AddArticleCard
        /// consults it before falling back to slot preferences, except for product key models that
        /// assign slots themselves.
        /// </summary>
        [
            XmlIgnore()
        ]
        public Dictionary<int,int> SocketArticle = new Dictionary<int,int>();

        /// <summary>
        /// Cleared at the start of AddArticle, RemoveArticle and AddArticleCard and overwritten by
        /// most lookups. AddArticleCard uses its emptiness as the signal that a placement may be
        /// committed, and GetCell passes it as an out argument, so each searched article replaces
        /// it.
        /// </summary>
        [
            XmlIgnore()
        ]
        public string LastErrorMessage = "";

        public int LCID { get; set; } = 1031;


        /// <summary>
        /// The serializer path: no matrix, no product key data and temperature checks off. Because
        /// VerifyTemperatures is excluded from XML, it stays false after deserialization, so the
        /// four temperature properties are accepted in whatever order the XML supplies them.
        /// </summary>
        public Device_SAP() // For SAP-Deserialization.
        {
            Device_SAP_Constructor(null, false, null);
        }

        /// <summary>
        /// Same initial values as the parameterless path, but afterwards every temperature
        /// assignment is cross-checked. Card placement by product key and fluid options depend on
        /// the velnefen argument set here.
        /// </summary>
        public Device_SAP(IMatrix matrix, VelnefenST3DataSAP velnefen) // Construction for VelnefenST3.DLL.
        {
            Device_SAP_Constructor(matrix, true, velnefen);
        }

        /// <summary>
        /// Shared body of both constructors. The temperature assignments run while
        /// VerifyTemperatures still holds its default false on a fresh object, so
        /// VerifyTemperatureRange returns 0 and each value is taken as given. The verification flag
        /// is switched on only afterwards.
        /// </summary>
        internal void Device_SAP_Constructor(IMatrix matrix, bool verifyTemperatures, VelnefenST3DataSAP velnefen)
        {
            AbsoluteTempMin = TEMPERATURE_AbsoluteMin;
            AbsoluteTempMax = TEMPERATURE_AbsoluteMax;
            // The starting difference limit is 190 rather than TEMPERATURE_DiffMaximum. With
            // minimum 0 and maximum 200, the combined check 200 < 0 + 190 is false, so this
            // starting set passes verification once it is turned on.
            TempDiffMax     = 190;
            TempDiffMin     = TEMPERATURE_DiffMinimum;
            VerifyTemperatures = verifyTemperatures;
            MatrixInterface = matrix;
            VelnefenST3SAP = velnefen;
        }
        #endregion

        #region error, temperatures and parameters.
        /// <summary>
        /// Needed to adopt T-Values.
        /// Verify them when value of a TValue is set ?
        /// </summary>
        [
            XmlIgnore()
        ]
        public bool VerifyTemperatures { get; set; }

        /// <summary>
        /// [°C] Absoulte temperature from SAP-system.
        /// </summary>
        public int AbsoluteTempMin
        {
            get
            {
                return m_AbsoluteTempMin;
            }

            // The candidate is checked together with the three limits currently stored. On any
            // error bit the old value stays, and the collected message goes to Log if there is
            // one. Example with verification on, maximum 200 and difference maximum 190: setting
            // 20 sets bit 0x0020 because 200 < 20 + 190, so the minimum is left unchanged.
            set
            {
                // Only, if verified.
                if (0 == VerifyTemperatureRange(value, AbsoluteTempMax, TempDiffMin, TempDiffMax))
                {
                    m_AbsoluteTempMin = value;
                }
                // Give a hint on user interface.
                else if(!string.IsNullOrEmpty(TemperaturErrors))
                {
                    Log("Temperature Error(s) : " + TemperaturErrors);
                }
            }
        }

        /// <summary>
        /// [°C] Absolute temperature from SAP-system.
        /// </summary>
        public int AbsoluteTempMax
        {
            get
            {
                return m_AbsoluteTempMax;
            }

            // Example with verification on, minimum 0 and difference maximum 190: setting 150
            // fails because 150 < 0 + 190, and setting 250 fails bit 0x0004 because it exceeds
            // TEMPERATURE_AbsoluteMax. In both cases the stored maximum is kept.
            set
            {
                // Only, if verified.
                if (0 == VerifyTemperatureRange(AbsoluteTempMin, value, TempDiffMin, TempDiffMax))
                {
                    m_AbsoluteTempMax = value;
                }
                // Give a hint on user interface.
                else if (!string.IsNullOrEmpty(TemperaturErrors))
                {
                    Log("Temperature Error(s) : " + TemperaturErrors);
                }
            }
        }

        /// <summary>
        /// Absolute error of temperaturs T1 and T2.
        /// </summary>
        public int TempDiffMin
        {
            get
            {
                return m_TempDiffMin;
            }

            // The difference minimum has to stay strictly below the stored difference maximum.
            // With a maximum of 190, setting 190 sets bit 0x0010 and is refused, while 189 is
            // accepted.
            set
            {
                // Only, if verified.
                if (0 == VerifyTemperatureRange(AbsoluteTempMin, AbsoluteTempMax, value, TempDiffMax))
                {
                    m_TempDiffMin = value;
                }
                // Give a hint on user interface.
                else if (!string.IsNullOrEmpty(TemperaturErrors))
                {
                    Log("Temperature Error(s) : " + TemperaturErrors);
                }
            }
        }

        /// <summary>
        /// Absolute error of temperaturs T1 and T2.
        /// </summary>
        public int TempDiffMax
        {
            get
            {
                return m_TempDiffMax;
            }

            // The only upper bound is the combined check against the absolute range. With minimum
            // 0 and maximum 200, the value 200 passes (200 < 200 is false), but 201 fails bit
            // 0x0020. It also has to stay above TempDiffMin.
            set
            {
                // Only, if verified.
                if (0 == VerifyTemperatureRange(AbsoluteTempMin, AbsoluteTempMax, TempDiffMin, value))
                {
                    m_TempDiffMax = value;
                }
                else 
                    // Give a hint on user interface.
                    if (!string.IsNullOrEmpty(TemperaturErrors))
                {
                    Log("Temperature Error(s) : " + TemperaturErrors);
                }
            }
        }

        public string ImportSAP
        {
            get; set;
        }

        /// <summary>
        /// Rebuilt from empty by every VerifyTemperatureRange call, so it describes only the most
        /// recent check, including checks made by a setter that then refused its value.
        /// AssertTemperatureRange appends a reset notice to it.
        /// </summary>
        [
            XmlIgnore()
        ]
        public string TemperaturErrors
        {
            get; set;
        }


        /// <summary>
        /// Set by SetDefaultValues when it catches an exception, and cleared at the start of
        /// AddArticle and RemoveArticle.
        /// </summary>
        [
            XmlIgnore()
        ]
        public Exception LastException
        {
            get; set;
        }
        #endregion

        #region DeviceSAP serial number and order numbers.
        public uint ProductionOrder { get; set; }
        /// <summary>
        /// SN feeds DeviceLabel, the M-Bus secondary address pages written by
        /// SetMBusSecondaryAddressToSerialNumber, and the BACnet address and DIN defaults derived
        /// in SetDefaultValues.
        /// </summary>
        public uint SN { get; set; }
        public uint CustomerOrder { get; set; }
        #endregion

        #region Device_SAP specifics.
        /// <summary>
        /// Root of the article tree. ArticleList, the change scans, SetChanged, the page lookups
        /// and card placement all start from it. It is replaced as a whole by the device overloads
        /// of AddArticle, which also discards everything attached to the previous device article.
        /// </summary>
        public ArticleDevice Parameter { get; set; }

        /// <summary>
        /// Reads a stored device from info.Xml, takes its changed pages filtered by copy and
        /// replays them onto this device. If the XML cannot be read, the list is null and the call
        /// still reports true without changing anything.
        /// </summary>
        public bool CopyParameters(DB.DeviceInfo info, EnumCopyInfo copy)
        {
            var changed = GetChanged(info, copy);
            return CopyParameters(changed);
        }

        /// <summary>
        /// Replays the filtered changes of a live device onto this one. A null device gives a null
        /// list, which is reported as true with nothing applied.
        /// </summary>
        public bool CopyParameters(PageTypeDefinition.Device_SAP device, EnumCopyInfo copy)
        {
            var changed = device?.GetChanged(copy);
            return CopyParameters(changed);
        }

        /// <summary>
        /// This returns true when there is nothing to apply, meaning a null or empty list,
        /// and also after the pages have been applied.
        /// </summary>
        private bool CopyParameters(List<(int layer, Page page)> changed)
        {
            // The result is true on both paths: an empty or null list means nothing to apply, and
            // a non-empty one is applied entry by entry without any failure being reported back.
            bool success = false;
            if (0 < changed?.Count)
            {
                foreach (var layerPage in changed)
                { 
                    // IgnoreWriteProtection is raised on the incoming page only for the duration
                    // of SetChanged. SetChanged's debug assertion against overwriting a Protected
                    // target page is satisfied only while this flag is set on the incoming page.
                    // The flag is lowered again, so the source page keeps its previous state.
                    layerPage.page.IgnoreWriteProtection = true; // SAP has high rights!

                    // SetChanged walks the whole target device for every entry, so the work grows
                    // with the number of changed pages times the size of the page tree.
                    SetChanged(this, layerPage);

                    layerPage.page.IgnoreWriteProtection = false;
                }
                success = true;
            }
            else
                success = true; // No changes means all right.

            return success;
        }

        const string ScratchPadSetting = "IXVEREN Metering AG";
        public string ScratchPad { get; set; } = ScratchPadSetting;

        /// <summary>
        /// Supplies the M-Bus info page ID and the secondary cell position to
        /// SetMBusSecondaryAddressToSerialNumber. While it is null, that method matches no page. It
        /// is not restored from XML.
        /// </summary>
        [XmlIgnore]
        public IMatrix MatrixInterface { get; set; }


        /// <summary>
        /// Used in scheduler only.
        /// Maps to VelnefenST3SAP class, but is not serialized.
        /// </summary>
        [
            XmlIgnore()
        ]
        public VelnefenST3DataSAP VelnefenST3SAP { get; set; }

        [
            XmlIgnore()
        ]
        public object Tag { get; set; }
        #endregion

        #region Utility.
        /// <summary>
        /// Read-only alias of Parameter, excluded from XML.
        /// </summary>
        [
            XmlIgnore()
        ]
        public ArticleDevice Device { get => Parameter; }

        /// <summary>
        /// Gives all articles (in order) to True-View move threaded function.
        /// </summary>
        [
            XmlIgnore()
        ]
        public List<Article> ArticleList
        {
            // Builds a new list on every read, in the order: common, device article, sensor,
            // variant, occupied sockets from 1 to Sockets, then options. Lookups such as GetCell
            // depend on this order, because the first article holding a position wins. Empty
            // sockets are skipped, so list positions do not correspond to socket numbers.
            get
            {
                List<Article> articles = null;
                try
                {
                    articles = new List<Article>();
                    // Common is checked before the device article itself and only exists through
                    // Parameter, so with no Parameter the getter returns an empty list rather than
                    // null.
                    if (null != Parameter?.Common)
                        articles.Add(Parameter.Common);
                    if (null != Parameter)
                    {
                        articles.Add(Parameter);
                        if (null != Parameter.Sensor)
                            articles.Add(Parameter.Sensor);
                        if (null != Parameter.Variant)
                            articles.Add(Parameter.Variant);
                        // Devices used by SAP may have fix sockets. 
                        // Not only fix sockets are getting positions in this list,
                        // but the order is the important thing here.
                        for (int socket = 1; socket <= Parameter.Sockets; socket++) // Sockets one-based (Socket1 = 1!).
                        {
                            ArticleCard card = Parameter.Socket(socket);
                            if (null != card)
                                articles.Add(card);
                        }
                        foreach (ArticleOption option in Parameter.Options)
                            articles.Add(option);
                    }
                }
                catch (Exception ex)
                {
                    // The exception and every article gathered so far are written to Log, and the
                    // text is kept in LastErrorMessage. The getter still returns the partial list
                    // collected up to the failure.
                    Log(ex.ToString());
                    if (null != articles)
                    {
                        Log(String.Format("Dictionary<uint, Article> contains {0} elements.", articles.Count));
                        foreach (Article article in articles)
                            Log(String.Format("articles[{0}] = {1}", article.Number, article.ShortName));
                    }
                    LastErrorMessage = ex.ToString();
                }

                return articles;
            }
        }

        [
            XmlIgnore()
        ]
        public string DeviceLabel
        {
            get
            {
                // Three formats, chosen by what is known. With SN 12345: no device article gives
                // "12345"; a device article with Number 0 gives "12345 - " followed by its
                // DeviceName; otherwise the result is the article Number, then 12345, then the
                // Description, separated by " - ".
                string s = "";
                if (null == Parameter)
                    s = string.Format("{0}", SN.ToString());
                else
                if (0 == Parameter.Number)
                    s = string.Format("{0} - {1}", SN, Parameter.DeviceName);
                else
                    s = string.Format("{0} - {1} - {2}", Parameter.Number, SN, Parameter.Description);
                return s;
            }

            set
            {
                // The assigned value is discarded. Assigning anything only raises a change
                // notification for DeviceLabel, so listeners read the computed text again, for
                // example after SN or Parameter has changed.
                this.OnPropertyChanged(() => DeviceLabel);
            }
        }

        /// <summary>
        /// Produces an indented text dump: the serial number, then blocks for common, variant, each
        /// occupied socket labelled with its one-based number, and each option under an Options
        /// block. The sensor and the device article's own pages are not printed. Parameter is read
        /// without a check, so it must be set.
        /// </summary>
        public static string ToString(PageTypeDefinition.Device_SAP device, int indent = 2)
        {
            string s = "";

            s = string.Format("{0} :\n", device.SN);

            if (null != device.Parameter.Common)
            {
                s += "Common {\n";
                ToString(device.Parameter.Common, indent, 1, ref s);
                s += "}\n";
            }

            if (null != device.Parameter.Variant)
            {
                s += "Variant {\n";
                ToString(device.Parameter.Variant, indent, 1, ref s);
                s += "}\n";
            }

            for (int socket = 1; socket <= device.Parameter.Sockets; socket++) // Sockets one-based (Socket1 = 1!).
            {
                ArticleCard card = device.Parameter.Socket(socket);
                if (null != card)
                {
                    s += string.Format("Socket {0} {{\n", socket);
                    ToString(card, indent, 1, ref s);
                    s += "}\n";
                }
            }

            if (null != device.Parameter.Options)
            {
                s += "Options {\n";
                foreach (ArticleOption option in device.Parameter.Options)
                {
                    s += new string(' ', indent) + option.Name + " {\n";
                    ToString(option, indent, 2, ref s);
                    s += new string(' ', indent) + "}\n";
                }
                s += "}\n";
            }

            return s;
        }

        /// <summary>
        /// Level comes before indent here, while the private overload takes indent first, and the
        /// arguments are passed in that private order. With level 1 and indent 2, the article line
        /// starts with two spaces and its pages with four.
        /// </summary>
        public static string ToString(Article article, int level, int indent = 2)
        {
            string s = "";
            ToString(article, indent, level, ref s);
            return s;
        }

        /// <summary>
        /// Appends one block per article: indent times level spaces, the runtime type name and the
        /// quoted Name, then a page count in singular or plural ("1 page", "2 pages") with each
        /// page one level deeper, and a closing brace at the article's own indent. A null article
        /// adds nothing.
        /// </summary>
        private static void ToString(Article article, int indent, int level, ref string result)
        {
            if (null != article)
            {
                result += new string(' ', indent * level);
                result += article.GetType().Name + " '" + article.Name + "'";
                if (0 < article?.PageList?.Count)
                {
                    result += string.Format(", {0} page{1} {{\n", article.PageList.Count, 1 == article.PageList.Count ? "" : "s");
                    foreach (Page page in article.PageList)
                        ToString(page, indent, level + 1, ref result);
                }
                else
                    result += " {\n";

                result += new string(' ', indent * level) + "}\n";
            }
        }

        /// <summary>
        /// Appends one line per page. The line starts with the position in two-digit form, so Row 3
        /// and Column 7 give [03|07], followed by the quoted Identifier and, for a Layer of 0 or
        /// more, the layer number. What comes next depends on the runtime type, tested in the order
        /// layer, info, list, then the value types. PageList children follow one level deeper.
        /// </summary>
        public static void ToString(Page page, int indent, int level, ref string result)
        {
            if (null != page)
            {
                result += new string(' ', indent * level);

                result += String.Format("[{0:D2}|{1:D2}] '{2}'", page.Row, page.Column, page.Identifier);
                if (!(0 > page.Layer))
                {
                    result += string.Format(", Layer {0}", page.Layer);
                }

                if (page is layer_pagetyp)
                {
                    layer_pagetyp layer = (layer_pagetyp)page;
                    if (!(0 > layer.Value)) // This may be a layer_pagetyp, only, while it still in calculation.
                    {
                        // The layer name is added only when Value is a valid index into LayerList.
                        // For example, Value 1 with LayerList {"a", "b"} adds 'b', and Value 2
                        // adds nothing. A null LayerList makes the comparison false.
                        if (layer.Value < layer.LayerList?.Length &&
                            0 <= layer.Value)
                        {
                            result += " '" + layer.LayerList[layer.Value] + "'";
                        }
                        if (layer.IsMultiLayerPage)
                        {
                            result += " MultiLayerPage";
                        }
                    }
                }
                else
                {
                    if (page is info_pagetyp)
                    {
                        info_pagetyp info = (info_pagetyp)page;
                        if (null != info.LayerPage)
                        {
                            // Lists every layer name of the info page's layer page with its index,
                            // for example "[0] 'a', [1] 'b'", inside parentheses after the type
                            // name.
                            result += " (" + page.GetType().Name + ", layer(s): ";
                            if (0 < info.LayerPage?.LayerList?.Length)
                            {
                                List<string> layers = new List<string>();
                                int layer = 0;
                                foreach (string s in info.LayerPage.LayerList)
                                    layers.Add(string.Format("[{0}] '{1}'", layer++, s));
                                result += string.Join(", ", layers);
                            }
                            result += ")";
                        }
                    }
                    else
                    {
                        if (page is list_pagetyp)
                        {
                            list_pagetyp list = (list_pagetyp)page;
                            // Value is used directly as the SubLists index, so this branch
                            // requires Value to address an existing sub list. Nothing here catches
                            // an exception, so one raised here reaches the caller of the dump.
                            string subListIdentifier = list.SubLists[list.Value].Identifier;
                            string subListId = list.Value.ToString();
                            result += " (" + page.GetType().Name + ")";
                            result += String.Format(", [SubList[{0}]: '{1}', changed: {2}]", 
                                subListId, 
                                subListIdentifier,
                                list.HasBeenChanged);
                            // The selected sub pages of the current entry are nested one level
                            // deeper. The closing brace gets no line break here, because the
                            // PageList step at the end of the method finishes the line.
                            if (0 < list.SelectedSubPages?.Count)
                            {
                                result += " {\n";
                                level++;
                                foreach (Page subpage in list.SelectedSubPages)
                                    ToString(subpage, indent, level, ref result);
                                level--;
                                result += new string(' ', indent * level) + "}";
                            }
                            else
                                result += " { }";
                        }
                        else
                        {
                            result += " (" + page.GetType().Name + ")";
                            // Each value type adds its value, a unit where it has one, and its
                            // changed flag. Counters also show HighResolutionRest. Dates and times
                            // use the short formats of the current culture, so the text depends on
                            // the machine's settings.
                            if (page is counter_pagetyp)
                            {
                                counter_pagetyp counter = (counter_pagetyp)page;
                                result += String.Format(", [{0} {1}, {2}]", counter.Value, counter.Unit, counter.HighResolutionRest);
                            }
                            else
                            if (page is datum_pagetyp)
                            {
                                datum_pagetyp datum = (datum_pagetyp)page;
                                result += String.Format(", [{0}, changed: {1}]", datum.Value.ToShortDateString(), datum.HasBeenChanged);
                            }
                            else
                            if (page is float_pagetyp)
                            {
                                float_pagetyp number = (float_pagetyp)page;
                                result += String.Format(", [{0} {1}, changed: {2}]", number.Value, number.Unit, number.HasBeenChanged);
                            }
                            else
                            if (page is nummer_pagetyp)
                            {
                                nummer_pagetyp number = (nummer_pagetyp)page;
                                result += String.Format(", [{0} {1}, changed: {2}]", number.Value, number.Unit, number.HasBeenChanged);
                            }
                            else
                            if (page is index_pagetyp)
                            {
                                index_pagetyp index = (index_pagetyp)page;
                                result += String.Format(", [{0}, changed: {1}]", index.Value, index.HasBeenChanged);
                            }
                            else
                            if (page is text_pagetyp)
                            {
                                text_pagetyp text = (text_pagetyp)page;
                                result += String.Format(", [{0}, changed: {1}]", text.Value, text.HasBeenChanged);
                            }
                            else
                            if (page is zeit_pagetyp)
                            {
                                zeit_pagetyp time = (zeit_pagetyp)page;
                                result += String.Format(", [{0}, changed: {1}]", time.Value.ToShortTimeString(), time.HasBeenChanged);
                            }
                            else
                                result += "unknown type";
                        }
                    }
                }

                // Runs for every page type, so a list page can show both its selected sub pages
                // and its PageList children. The line ends either with a subpage count and a
                // nested block or with a plain line break.
                if (0 < page?.PageList?.Count)
                {
                    result += string.Format(", {0} subpage{1}", page.PageList.Count, 1 == page.PageList.Count ? "" : "s");
                    if (0 < page.PageList.Count)
                    {
                        result += " {\n";
                        level++;
                        foreach (Page subpage in page.PageList)
                            ToString(subpage, indent, level, ref result);
                        level--;
                        result += new string(' ', indent * level) + "}\n";
                    }
                    else 
                        result += " { }\n";
                }
                else
                    result += "\n";
            }
        }

        /// <summary>
        /// Collects changed pages from common, sensor, variant, occupied sockets and options, in
        /// that order, starting each article's top-level pages with layer -1. The shared static
        /// error fields are reset first, so they report only this scan. Parameter is read without a
        /// check. The device article's own PageList is not visited by this scan.
        /// </summary>
        public static List<(int layer, Page page)> GetChanged(Device_SAP device)
        {
            List<(int layer, Page page)> changed = null;
           
            LastErrorMessageStatic = "";
            LastExceptionStatic = null;

            changed = new List<(int layer, Page page)>();
            if (null != device.Parameter.Common)
                GetChanged(device.Parameter.Common, ref changed);
            if (null != device.Parameter.Sensor)
                GetChanged(device.Parameter.Sensor, ref changed);
            if (null != device.Parameter.Variant)
                GetChanged(device.Parameter.Variant, ref changed);
            // Fix position cards, added to device in advance.
            for (int socket=1; socket <= device.Parameter.Sockets; socket++)
            {
                ArticleCard card = device.Parameter.Socket(socket);
                if (null != card)
                    GetChanged(card, ref changed);
            }
            if (null != device.Parameter.Options)
            {
                foreach (ArticleOption option in device.Parameter.Options)
                    GetChanged(option, ref changed);
            }

            return changed;
        }

        /// <summary>
        /// E.g. to select all changes made by user.
        /// </summary>
        /// <param name="article"><see cref="Article"/> whose <see cref="Page"/>s' changes shoud be collected.</param>
        /// <returns>All chnaged pages (<see cref="ValueTuple"/>: layer, page).</returns>
        public static List<(int layer, Page page)> GetChanged(Article article)
        {
            // Scans a single article into a fresh list. A null article or one without pages yields
            // an empty list, not null.
            List<(int layer, Page page)> changed = new List<(int layer, Page page)>();
            GetChanged(article, ref changed);
            return changed;
        }

        /// <summary>
        /// Visits the article's top-level pages with layer -1, which stands for "no layer page
        /// passed yet". The loop stops at the first page whose scan reports failure, and the
        /// entries found before it stay in the result.
        /// </summary>
        private static bool GetChanged(Article article, ref List<(int layer, Page page)> result)
        {
            bool success = true;
            if (null != article)
            {
                if (0 < article?.PageList?.Count)
                {
                    for (int pageIndex = 0; pageIndex < article.PageList.Count && success; pageIndex++)
                    {
                        success = success && GetChanged(article.PageList[pageIndex], -1, ref result);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Walks one page subtree and appends (layer, page) for each changed value or list page.
        /// The layer argument carries the Layer of the nearest enclosing layer page down through
        /// the recursion. The result is false if anything below threw, and the walk stops
        /// descending at that point.
        /// </summary>
        internal static bool GetChanged(Page page, int layer, ref List<(int, Page)> changed)
        {
            bool success = false;
            bool allSuccess = true;
            try
            {
                if (null != page)
                {
                    if (page is layer_pagetyp)
                    {
                        // A layer page passes its own Layer to everything beneath it but is never
                        // recorded itself. A changed number page below a layer page with Layer 2
                        // is recorded as (2, page), while the same page outside any layer page is
                        // recorded as (-1, page).
                        layer = ((layer_pagetyp)page).Layer;
                    }
                    else
                    if (page is list_pagetyp)
                    {
                        list_pagetyp listPage = (list_pagetyp)page;

                        // A changed list page is recorded before its selected sub pages. Only the
                        // selected sub pages are followed here, so pages of entries that are not
                        // selected are never reported. Ordinary PageList children of the list page
                        // are handled by the second block below.
                        if (page.HasBeenChanged)
                            changed.Add(new ValueTuple<int, Page>(layer, page));

                        if (0 < listPage.SelectedSubPages?.Count)
                        {
                            foreach (Page subpage in listPage.SelectedSubPages)
                                allSuccess = allSuccess && GetChanged(subpage, layer, ref changed); // Successive LISTs.
                        }
                    }
                    else
                    {
                        // Value pages are recorded only when HasBeenChanged is set. Info pages and
                        // any other types add nothing themselves, but their PageList children are
                        // still scanned below.
                        switch (page)
                        {
                            case counter_pagetyp counter:
                            case datum_pagetyp datum:
                            case float_pagetyp _float:
                            case nummer_pagetyp number:
                            case index_pagetyp index:
                            case text_pagetyp text:
                            case zeit_pagetyp time:
                                if (page.HasBeenChanged)
                                    changed.Add(new ValueTuple<int, Page>(layer, page));
                                break;
                            case info_pagetyp info:
                                break;
                            default:
                                break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is kept in the shared static fields, including the position and
                // identifier of the page, and stops the descent into this page's children.
                allSuccess = false;
                LastExceptionStatic = ex;
                // Well-known:
                // Any layer page gets change-event after assigning a list item.
                // so you will see a lot of these messages...
                LastErrorMessageStatic = string.Format("page[{0:D2} | {1:D2}] '{2}' -> Exception '{3}'", page.Row, page.Column, page.Identifier, ex.Message);
            }

            try
            {
                // Parse all sub pages, if any.
                if (allSuccess && 0 < page?.PageList.Count)
                {
                    for (int pageIndex = 0; pageIndex < page.PageList.Count && allSuccess; pageIndex++)
                    {
                        allSuccess = allSuccess && GetChanged(page.PageList[pageIndex], layer, ref changed);
                    }
                }
                success = allSuccess;
            }
            catch (Exception ex)
            {
                allSuccess = false;
                LastExceptionStatic = ex;
                LastErrorMessageStatic = "";
            }
            return success;
        }
        #endregion

        #region  Device specific articles.
        /// <summary>
        /// Deserializes the stored device, passing the article types from Article.GetAvailableTypes
        /// to the deserializer, and returns its changes filtered by copy. Any exception, or a null
        /// deserialization result, gives null.
        /// </summary>
        public static List<(int layer, Page page)> GetChanged(DB.DeviceInfo info, EnumCopyInfo copy)
        {
            List<(int layer, Page page)> changed = null;
            try
            {
                Device_SAP targetGlobal = 
                    XMLSerializer.DeSerializeFromXml<Device_SAP>(info.Xml, Article.GetAvailableTypes());
                if (null != targetGlobal)
                {
                    changed = targetGlobal.GetChanged(copy);
                }
            }
            catch (Exception)
            {
                // ignored.
            }
            return changed;
        }

        /// <summary>
        /// Filters setting in N2Open-Mode and other settings in M-Bus-Mode and secondary cell != serial number from list.
        /// </summary>
        /// <param name="changed"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static List<(int, Page)> FilterDeviceSpeficDefaults(List<(int, Page)> changed, IMatrix matrix, uint serialNumber)
        {
            // Returns null for a null or empty list and when an exception occurs. Otherwise it
            // returns the list it was given after removing entries from it, so the caller's list
            // is changed as well.
            List<(int, Page)> filtered = null;
            try
            {
                if (0 < changed?.Count)
                {
                    List<(int, Page)> deviceSpecific = new List<(int, Page)>();
                    int i = 0;
                    int secondRow = -1;
                    int secondColumn = -1;
                    // Entries are removed only when a matrix is present and reports an M-Bus
                    // secondary cell. Otherwise the list comes back with nothing removed.
                    if (matrix?.GetMBusSecondaryCell(out secondRow, out secondColumn) ?? false)
                    {
                        foreach ((int l, Page p) in changed)
                        {
                            // An entry is dropped when its page sits at the secondary cell and is
                            // a nummer_pagetyp whose Value equals serialNumber. For any other page
                            // type the null-conditional gives null and the test is false. The
                            // layer is not compared, so with the cell at [12|3] and serialNumber
                            // 4711, number pages holding 4711 there are dropped on every layer,
                            // while one holding 4712 stays.
                            if (secondRow == p.Row &&
                                secondColumn == p.Column &&
                                serialNumber == (p as nummer_pagetyp)?.Value)
                            {
                                System.Diagnostics.Debug.WriteLine(
                                    String.Format("filter {0:D2} [{1:D2}|{2:D2}]{3} {4} {5} {6}{7}", 
                                    ++i, 
                                    p.Row, p.Column, 
                                    0 <= p.Layer ? string.Format(", Layer {0}", l) : "         ",
                                    p.Identifier.PadLeft(10), string.Format("({0})", p.VirtualCell_ID).PadRight(8),
                                    p.ObjectValue.ToString().PadRight(20), p.Protected ? "SAP" : (p.IsDeviceSpecific ? "specific" : ""))
                                    );
                                deviceSpecific.Add((l, p)); // Found setting, which has been changed in N2Open mode and should not appear in M-Bus mode / secondary cell != SN.
                            }
                        }
                    }
                    // Removal happens after the loop, because removing from changed while foreach
                    // is enumerating it would throw an InvalidOperationException.
                    foreach (var specific in deviceSpecific)
                        changed.Remove(specific);
                    filtered = changed;
                }
            }
            catch(Exception)
            {
                // ignore.
            }
            return filtered;
        }

        /// <summary>
        /// Sets changed pages to device.
        /// </summary>
        /// <param name="device"><see cref="Device_SAP"/>, the changed <see cref="Page"/>s to be added to.</param>
        /// <param name="newPage">Already changed <see cref="Page"/> from user edit session.</param>
        public static void SetChanged(Device_SAP device, (int layer, Page page) newPage)
        {
            // The entry is offered to common, variant, each occupied socket and each option, in
            // that order. Every matching page in them is updated, so one entry can change several
            // copies. The sensor and the device article's own PageList are not searched, and
            // Parameter is read without a check.
            if (null != device.Parameter.Common)
                SetChanged(device.Parameter.Common, newPage);
            if (null != device.Parameter.Variant)
                SetChanged(device.Parameter.Variant, newPage);
            // Fix position cards, added to device in advance.
            for (int socket = 1; socket <= device.Parameter.Sockets; socket++)
            {
                ArticleCard card = device.Parameter.Socket(socket);
                if (null != card)
                    SetChanged(card, newPage);
            }
            if (null != device.Parameter.Options)
            {
                foreach (ArticleOption option in device.Parameter.Options)
                    SetChanged(option, newPage);
            }
        }

        /// <summary>
        /// Sets changed pages to device.
        /// </summary>
        /// <param name="article">This article is objective of updating changes.</param>
        /// <param name="newPage">Already changed <see cref="Page"/> from user edit session.</param>
        public static void SetChanged(Article article, (int layer, Page page) newPage)
        {
            // A null article or an entry without a page changes nothing. Each top-level page
            // starts with layer -1, as in the collecting scan, so the layers found while
            // descending line up with those recorded by GetChanged.
            if(null != article && null != newPage.page)
            {
                // Update also changed layer pages.
                if(0 < article?.PageList?.Count)
                {
                    foreach (Page page in article.PageList)
                        SetChanged(page, -1, newPage);
                }
            }
        }

        /// <summary>
        /// Helper for <see cref="SetChanged(Article, ValueTuple{int, Page})"/>.
        /// </summary>
        /// <param name="page"><see cref="Page"/>current, which is updated to have correct object value (combo box event).</param>
        /// <param name="layer">Layer of current page.</param>
        /// <param name="newPage">New page of SAP object, with new object value.</param>
        internal static void SetChanged(Page page, int layer, (int layer, Page page) newPage)
        {
            // Mirrors the GetChanged walk: it carries the layer of the nearest enclosing layer
            // page and compares each page with the entry by Row, Column and layer. An entry layer
            // below zero matches any layer. For example, an entry (1, page at [4|2]) updates the
            // [4|2] page below the Layer 1 page and leaves the copy below Layer 2, while (-1, same
            // page) updates both.
            if (null != page)
            {
                // Normal pages are not touched by setting parameters over layer- and list-pages.
                // So only these pages may be accessed up to now.

                // Layer are for combo box events only, which have been outside a list or information page inside a list.
                if (page is layer_pagetyp)
                {
                    // A layer page only sets the layer for its subtree and is never changed
                    // itself.
                    layer = ((layer_pagetyp)page).Layer;
                }
                else
                if (page is list_pagetyp)
                {
                    list_pagetyp listPage = (list_pagetyp)page;
                    // Combo box event (layer shift, maybe including list page in layer).
                    if (page.Row == newPage.page.Row &&
                        page.Column == newPage.page.Column &&
                        (0 > newPage.layer || layer == newPage.layer))
                    {
                        System.Diagnostics.Debug.WriteLine(
                            String.Format("Changing {0} [{1:D2}|{2:D2}].Value : {3} -> {4}",
                            page.Identifier, page.Row, page.Column, page.ObjectValue, newPage.page.ObjectValue));
                        // For list pages, the value is copied only when the page's own Layer also
                        // equals the Layer of the entry's page. If the entry's page is not a list
                        // page, the value 0 is set.
                        Debug.Assert(newPage.page is list_pagetyp); // Has to be list, which has been an event on layershift.
                        Debug.Assert(!page.Protected || newPage.page.IgnoreWriteProtection,
                            "This page is protected (set in SAP) and must not be overwritten:\n" + page?.Overview);
                        // Only, if layer is the same. So all over layers fits.
                        if (page.Layer == newPage.page.Layer)
                            listPage.SetValue((newPage.page as list_pagetyp)?.Value ?? 0);
                    }

                    // Successive LISTs for combo boxes and custom list pages.
                    if (0 < listPage.SelectedSubPages?.Count)
                    {
                        // SelectedSubPages is read after any SetValue above, so the walk continues
                        // into the sub pages the list exposes after the change, carrying the
                        // current layer.
                        foreach (Page subpage in listPage.SelectedSubPages)
                            SetChanged(subpage, layer, newPage);
                    }
                }
                else
                {
                    // Ordinary pages take the entry's value through their own typed SetValue.
                    // Counters use takeValueFrom instead, and info pages and unlisted types are
                    // left unchanged.
                    if (page.Row == newPage.page.Row &&
                        page.Column == newPage.page.Column &&
                        (0 > newPage.layer || layer == newPage.layer))
                    {
                        System.Diagnostics.Debug.WriteLine(
                            String.Format("Changing {0} [{1:D2}|{2:D2}].Value : {3} -> {4}",
                            page.Identifier, page.Row, page.Column, page.ObjectValue, newPage.page.ObjectValue));
                        System.Diagnostics.Debug.Assert(!page.Protected || newPage.page.IgnoreWriteProtection,
                            "This page is protected (set in SAP) and must not be overwritten:\n" + page?.Overview);
                        switch (page)
                        {
                            case counter_pagetyp counter:
                                System.Diagnostics.Debug.Assert(newPage.page is counter_pagetyp);
                                (page as counter_pagetyp).takeValueFrom(newPage.page as counter_pagetyp); // show alwas the proper unit.
                                break;
                            case datum_pagetyp datum:
                                System.Diagnostics.Debug.Assert(newPage.page is datum_pagetyp);
                                (page as datum_pagetyp).SetValue((newPage.page as datum_pagetyp).Value);
                                break;
                            case float_pagetyp _float:
                                System.Diagnostics.Debug.Assert(newPage.page is float_pagetyp);
                                (page as float_pagetyp).SetValue((newPage.page as float_pagetyp).Value);
                                break;
                            case nummer_pagetyp number:
                                System.Diagnostics.Debug.Assert(newPage.page is nummer_pagetyp);
                                (page as nummer_pagetyp).SetValue((newPage.page as nummer_pagetyp).Value);
                                break;
                            case index_pagetyp index:
                                System.Diagnostics.Debug.Assert(newPage.page is index_pagetyp);
                                (page as index_pagetyp).SetValue((newPage.page as index_pagetyp).Value);
                                break;
                            case text_pagetyp text:
                                System.Diagnostics.Debug.Assert(newPage.page is text_pagetyp);
                                (page as text_pagetyp).SetValue((newPage.page as text_pagetyp).Value);
                                break;
                            case zeit_pagetyp time:
                                System.Diagnostics.Debug.Assert(newPage.page is zeit_pagetyp);
                                (page as zeit_pagetyp).SetValue((newPage.page as zeit_pagetyp).Value);
                                break;
                            case info_pagetyp info:
                                break;
                            default:
                                break;
                        }

                    }
                }

                // Parse all sub pages, if any.
                if (0 < page?.PageList.Count)
                {
                    // PageList children are visited for every page type, including layer and list
                    // pages, with the layer in effect at this page.
                    foreach (Page subPage in page.PageList)
                        SetChanged(subPage, layer, newPage);
                }
            }
        }

        /// <summary>
        /// Needed for .I_OnViewLoad in XML-Helper.
        /// </summary>
        /// <param name="copy"></param>
        /// <returns></returns>
        public List<(int layer, Page page)> GetChanged(EnumCopyInfo copy)
        {
            // Scans this device with GetChanged(Device_SAP), sorts the result and, unless copy is
            // All, drops entries by their flags. Any exception, for example from a null Parameter,
            // is swallowed, and the result is then null.
            List<(int layer, Page page)> result = null;

            try
            {
                // New sequential scene: Get all changed pages from device.
                if (null != this)
                {
                    List<(int layer, Page page)> changed = GetChanged(this);

                    // Orders by Row, then Column, then the page's own Layer. For example, [02|05]
                    // comes before [02|07], which comes before [03|01], and two pages at the same
                    // position are ordered by Layer.
                    changed.Sort(
                        delegate ((int layer, Page page) x, (int layer, Page page) y)
                        {
                            int compare = x.page.Row.CompareTo(y.page.Row);
                            if (0 == compare) compare = x.page.Column.CompareTo(y.page.Column);
                            if (0 == compare) compare = x.page.Layer.CompareTo(y.page.Layer);

                            return compare;
                        }
                    );

                    #region SAP-Flags.
                    // UserEdits drops every page flagged Protected or IsDeviceSpecific, and
                    // IncludeDeviceSpecific drops only those flagged Protected.
                    if (EnumCopyInfo.All != copy)
                    {
                        // Holds the entries to be removed from the result, not the ones kept.
                        List<(int layer, Page page)> userSettings = new List<(int layer, Page page)>();
                        int i = 0;
                        foreach ((int layer, Page page) s in changed)
                        {
                            System.Diagnostics.Debug.WriteLine(
                                String.Format("{0:D2} [{1:D2}|{2:D2}]{3} {4} {5} {6}{7}", ++i, s.page.Row, s.page.Column,
                                    0 <= s.page.Layer ? string.Format(", Layer {0}", s.layer) : "         ",
                                    s.page.Identifier.PadLeft(10), string.Format("({0})", s.page.VirtualCell_ID).PadRight(8),
                                    s.page.ObjectValue.ToString().PadRight(20), 
                                    s.page.Protected ? 
                                        "SAP" : (s.page.IsDeviceSpecific ? "specific" : ""))
                                );

                            switch (copy)
                            {
                                case EnumCopyInfo.UserEdits:
                                    if (s.page.Protected || s.page.IsDeviceSpecific) // Sign of user interaction.
                                    {
                                        userSettings.Add(s);
                                    }
                                    break;

                                case EnumCopyInfo.IncludeDeviceSpecific:
                                    if (s.page.Protected) // SAP always copies such values.
                                    {
                                        userSettings.Add(s);
                                    }
                                    break;
                            }
                        }
                        // Removal happens after the loop, because changing changed while foreach
                        // enumerates it would throw.
                        foreach (var layerPage in userSettings)
                        {
                            changed.Remove(layerPage);
                        }
                    }
                    #endregion

                    result = changed;
                }
            }
            catch (Exception)
            {
                // ignored.
            }

            return result;
        }

        /// <summary>
        /// Adds a <see cref="Article"/> to a <see cref="Parameter"/>.
        /// May add <see cref="Common"/>, <see cref="Device"/>, or <see cref="Variant"/>.
        /// Attention: If <see cref="ArticleCard"/>, each layer gets a <see cref="ArticleCard"/> modified to have correct page layer indexes and overall values.
        /// </summary>
        /// <param name="article">Article, to be added.</param>
        /// <returns><see cref="Article"/>, added to this device.</returns>
        public Article AddArticle(Article article)
        {
            // Clears the error state, then dispatches on the runtime type. The result is the
            // article that was set or added, or null when nothing was added.
            Article added = null;
            LastErrorMessage = "";
            LastException = null;
            // ArticleFixDevice is tested first. A fix device is assignable to the ArticleDevice
            // property Parameter, so it is also an ArticleDevice and would otherwise take the
            // plain branch, which skips its default cards and socket layer values.
            if (article is ArticleFixDevice)
            {
                added = AddArticle((ArticleFixDevice)article);
            }
            else if (article is ArticleDevice)
            {
                added = AddArticle((ArticleDevice)article);
            }
            else
            {
                // Any other article needs a device article first and must be allowed by
                // Article.CombinationMatrix for the current base numbers. Dummy articles bypass
                // that check.
                if (null != Parameter)
                {                   
                    if (Article.CombinationMatrix.CanAdd(article.Number, Parameter.ArticleBaseNumbers)
                    || article is VelnefenLibrary.DataTypes.Articles.ArticleDummy
                        )
                    {
                        // The first matching type in this order wins. An article of none of these
                        // types passes the check but adds nothing, and that is logged as a
                        // failure.
                        if (article is ArticleVariant)
                        {
                            added = AddArticle((ArticleVariant)article);
                        }
                        else if (article is ArticleOption)
                        {
                            added = AddArticle((ArticleOption)article);
                        }
                        else if (article is ArticleCard)
                        {
                            added = AddArticle((ArticleCard)article);
                        }
                        else if (article is ArticleSensor)
                        {
                            added = AddArticle((ArticleSensor)article);
                        }
                        else if (article is ArticleCommon)
                        {
                            added = AddArticle((ArticleCommon)article);
                        }
                        else if (article is VelnefenLibrary.DataTypes.Articles.ArticleDummy)
                        {
                            // Dummy articles are stored in DummyOptions, which ArticleList, the
                            // change scans and the page lookups here do not read.
                            Parameter.DummyOptions.Add(article as VelnefenLibrary.DataTypes.Articles.ArticleDummy);
                            added = article; // Signal success.
                        }
                        // Written to Log after every attempt that passed the combination check,
                        // stating success or failure together with the serial number and the
                        // device article.
                        string log = String.Format("{0} : {1} article {2} - {3} to device {4}, {5}.",
                            SN,
                            null != added ? "successfully added" : "failed to add",
                            article.Number, article.ShortName,
                            Parameter?.Number, Parameter?.ShortName);

                        Log(log);
                    }
                    else
                    {
                        // The message includes the combination matrix's own last error, or "no
                        // details" when it has none.
                        LastErrorMessage = string.Format("Device_SAP ({0}): Failed to add {1} ({2} - {3}) : '{4}'", 
                            SN, article.GetType().Name, article?.Number.ToString() ?? "NULL", article?.ShortName ?? "n.a.",
                            Article.CombinationMatrix?.LastErrorMessage ?? "no details");
                        Log(LastErrorMessage);
                    }
                }
                else
                {
                    LastErrorMessage = string.Format("Device_SAP ({0}): Failed to add {1} ({2} - {3}) : ArticleDevice ({4}) is {5}",
                            SN, article.GetType().Name, article?.Number.ToString() ?? "NULL", article?.ShortName ?? "n.a.", 
                            "Parameter", "NULL");
                    Log(LastErrorMessage);
                }
            }

            return added;
        }

        /// <summary>
        /// Adds sets article as <see cref="ArticleDevice"/> to <see cref="Device"/>.
        /// </summary>
        /// <param name="device"><see cref="ArticleDevice"/>, to be used by this <see cref="Device_SAP"/>.</param>
        /// <returns><see cref="ArticleDevice"/> added to device.</returns>
        public Article AddArticle(ArticleDevice device)
        {
            // Replaces the device article only for a non-null device with a positive Number. The
            // common, sensor, variant, cards and options reached through the old Parameter are
            // replaced with it. The argument is returned in every case, even when nothing was set.
            if (null != device && 0 < device.Number)
            {
                
                Log(string.Format("Add ArticleDevice({0})", device.Name));
                if (null != Parameter)
                    Log(string.Format("{0} : remove {1} {2} - {3}", 
                        SN, Parameter is ArticleFixDevice ? "ArticleFixDevice" : "ArticleDevice",
                        Parameter.Number, Parameter.ShortName));
                Log(String.Format("{0} : add ArticleDevice {1} - {2}",
                    SN, device.Number, device.ShortName));

                Parameter = device; // Voila.
            }  
            return device;
        }

        public Article AddArticle(ArticleFixDevice device)
        {
            // Same replacement rule as for a plain device article. In addition, the fix device
            // fills its fixed sockets with default cards, and the layer pages of those cards are
            // reset.
            if (null != device && 0 < device.Number)
            {
                Log(string.Format("Add ArticleFixDevice({0})", device.Name));
                if (null != Parameter)
                    Log(string.Format("{0} : remove {1} {2} - {3}", 
                        SN, Parameter is ArticleFixDevice ? "ArticleFixDevice" : "ArticleDevice",
                        Parameter.Number, Parameter.ShortName));
                Log(String.Format("{0} : add ArticleFixDevice {1} - {2}",
                    SN, device.Number, device.ShortName));

                Parameter = device; // Voila.

                Log("Keeping articles in ArticleFixDevice.");
                // Add default cards for earch fix socket.
                Parameter.AddDefaultArticles();

                // Runs after AddDefaultArticles so that it sees whatever cards that call put into
                // the sockets.
                UpdateSocketLayerPageValues();
            }
            return device;
        }

        /// <summary>
        /// Used, if a new device is being set, because it has fix sockets (Bus, Safety).
        /// Fix sockets can hold some cards, which are able to hold different configuration pages,
        /// because the overall configuration is made by carefully knowing, 
        /// which device is actually available due to layer-pages.
        /// Because of this some default values have to be set in this permanent pages (info pages).
        /// </summary>
        internal void UpdateSocketLayerPageValues()
        {
            // For every occupied socket, the layer page behind each matching top-level info page
            // is set to its LowerLimit, whatever the socket number. AddCard, by contrast, adds the
            // socket offset for the bus-related pages.
            for (int socket = 1; socket <= Parameter.Sockets; socket++) // Sockets one-based (Socket1 = 1!).
            {
                ArticleCard card = Parameter.Socket(socket);
                if (null != card)
                {
                    foreach (Page page in card.PageList)
                    {
                        if (page is info_pagetyp && LayerDependsOnSocket((info_pagetyp)page))
                        {
                            info_pagetyp info = (info_pagetyp)page;
                            info.LayerPage.SetValue(info.LayerPage.LowerLimit);
                        }
                    }
                }
            }
        }

        internal bool LayerDependsOnSocket(info_pagetyp infoPage)
        {
            // True when the info page's VirtualCell_ID equals one of seven configuration IDs of
            // VelnefenSTLibrary.DeviceInFocus: MBus, Modbus, N2Open, BacNet, Inputs, Outputs and
            // I_Out. DeviceInFocus is dereferenced without a check, so it must be set.
            return
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.MBus] == infoPage.VirtualCell_ID ||
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.Modbus] == infoPage.VirtualCell_ID ||
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.N2Open] == infoPage.VirtualCell_ID ||
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.BacNet] == infoPage.VirtualCell_ID ||
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.Inputs] == infoPage.VirtualCell_ID ||
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.Outputs] == infoPage.VirtualCell_ID ||
            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.I_Out] == infoPage.VirtualCell_ID;
        }

        /// <summary>
        /// Adds sets article as <see cref="ArticleVariant"/>.
        /// </summary>
        /// <param name="variant"><see cref="ArticleVariant"/>, to add.</param>
        /// <returns><see cref="ArticleVariant"/> added to variant.</returns>
        public Article AddArticle(ArticleVariant variant)
        {
            // Needs a positive Number and a device article. Otherwise the result is null.
            if (null != variant && 0 < variant.Number && null != Parameter)
            {
                Log(string.Format("Add ArticleVariant({0})", variant.Name));

                // The variant is stored through AddOption. The limits are then checked again,
                // because VerifyTemperatureRange also inspects verification options in the
                // device's article list, and a failing combination resets all four limits to the
                // defaults.
                Parameter.AddOption(variant);

                // Adabt temperatures.
                AssertTemperatureRange();
            }
            else
                variant = null;

            return variant;
        }

        /// <summary>
        /// Adds sets article as <see cref="ArticleOption"/>.
        /// </summary>
        /// <param name="option"><see cref="ArticleOption"/>, to add.</param>
        /// <returns><see cref="ArticleOption"/> added to variant.</returns>
        public Article AddArticle(ArticleOption option)
        {
            // Needs a positive Number and a device article. Labels and fluids then adjust the
            // device, and the temperature limits are asserted for every accepted option.
            if (null != option && 0 < option.Number && null != Parameter)
            {
                Log(string.Format("Add ArticleOption({0})", option.Name));

                Parameter.AddOption(option);

                /**************************************************/
                /* Temperature verification.                      */
                /**************************************************/
                if (option is ArticleLabel)
                {
                    // The label's limits are copied one at a time, and each setter checks its
                    // value against the three values stored at that moment, so the order matters.
                    // With 0, 100, 3 and 50 stored and verification on, a label with 0, 200, 3 and
                    // 150 has its difference maximum of 150 refused, because it is checked against
                    // the old maximum 100, and the difference stays 50.
                    ArticleLabel label = option as ArticleLabel;
                    if (null != label.Device)
                    {
                        TempDiffMin = label.Device.TempDiffMin;
                        TempDiffMax = label.Device.TempDiffMax;
                        AbsoluteTempMin = label.Device.AbsoluteTempMin;
                        AbsoluteTempMax = label.Device.AbsoluteTempMax;
                    }
                }
                else
                if (option is ArticleFluid)
                {
                    ArticleFluid fluid = option as ArticleFluid;

                    ProductKey.KeyInfo.EnumProductKeyPlaces slot = ProductKey.KeyInfo.EnumProductKeyPlaces.HeatCarrier;
                    // A fluid option requires the product key to carry a heat-carrier tag. Its
                    // absence throws, and this also relies on VelnefenST3SAP being set, which happens
                    // only through the two-argument constructor.
                    if (VelnefenST3SAP.ProductKey.Tags.ContainsKey(slot))
                    {
                        // Only the CUSTOM_GLYCOL tag changes the fluid, setting FluidSAP to a
                        // question mark. Any other tag leaves the fluid unchanged.
                        string tag = VelnefenST3SAP.ProductKey.Tags[slot];
                        var map = VelnefenST3SAP.ProductKey.GetKeyCatalog();
                        if (tag.Equals(ProductKey.ProductKeySAP.CUSTOM_GLYCOL))
                        {
                            fluid.FluidSAP = "?";   // Custom editing.
                        }
                    }
                    else
                    { 
                        // Should not happen.
                        throw new Exception(string.Format("{0} does NOT contain key '{1}'!",
                            nameof(VelnefenST3SAP.ProductKey.Tags),
                            slot));
                    }
                }
                // Runs for every accepted option. After a label copy, a combination that still
                // fails is replaced by the default limits.
                AssertTemperatureRange();
            }
            else
                option = null;
            
            return option;
        }

        /// <summary>
        /// Adds a <see cref="ArticleCard"/> to a <see cref="Parameter"/>.
        /// </summary>
        /// <param name="card"><see cref="ArticleCard"/>, to be added.</param>
        /// <returns><see cref="ArticleCard"/> added, or null.</returns>
        public Article AddArticle(ArticleCard card)
        {
            // Only a card with a positive Number on an existing device article goes on to
            // placement. A placement that fails returns null, and AddArticleCard may leave a
            // reason in LastErrorMessage.
            if (null != card && 0 < card.Number && null != Parameter)
            {
                Log(string.Format("Add ArticleCard({0})", card.Name));

                if (!AddArticleCard(card))
                    card = null;
            }
            else
                card = null;

            return card;
        }

        /// <summary>
        /// Choose a socket and put <see cref="card"/> into it.
        /// </summary>
        /// <param name="card"><see cref="ArticleCard"/> to place into a socket.</param>
        /// <returns>Success or failure.</returns>
        internal bool AddArticleCard(ArticleCard card)
        {
            // Places one card, in this order: the product key slots for two models; otherwise a
            // socket reserved in SocketArticle; otherwise the card's first and second preference
            // for sockets 1 and 2, moving an existing card when that card prefers the other socket
            // second; finally the first free socket from 3 on. Returns true when the card was
            // placed.
            bool success = false;
            
            try
            {
                // Cleared first, because the final re-seating step runs only while
                // LastErrorMessage is empty. A message left by
                // SetMBusSecondaryAddressToSerialNumber just below therefore also prevents that
                // step.
                LastErrorMessage = "";
                if ( null == card )
                {
                    LastErrorMessage = $"Can't add card (NULL) at device {SN}.";
                    return false;
                }

                // Set M-Bus.Secondary address to serial number of device.
                // It's the same for every device class and every card,
                // being mounted at socket 1 or 2.
                SetMBusSecondaryAddressToSerialNumber(card);

                // The serial number has already been written into the card's M-Bus pages above,
                // whichever socket it ends up in. Models Article98500 and Article98501 take their
                // slots from the product key, and all other models use SocketArticle and the slot
                // preferences.
                var model = VelnefenST3SAP?.ProductKey?.GetModel;
                if (ProductKey.ProductKeySAP.EnumArticles.Article98500 == model?.Item1 ||
                    ProductKey.ProductKeySAP.EnumArticles.Article98501 == model?.Item1)
                {
                    // Slots are given by the product key.
                    ProductKey.KeyInfo[] slots = new ProductKey.KeyInfo[(int)VelnefenST3SAP.ProductKey.SlotCount];
                    System.Diagnostics.Debug.WriteLine(string.Format("Searching a free slot for article {0}", card.Number));
                    // Each key slot is read here and traced, and the matching loop below uses
                    // these stored entries.
                    for (int s = 0; s < slots.Length; s++)
                    {
                        slots[s] = VelnefenST3SAP.ProductKey.Slot(s);
                        System.Diagnostics.Debug.WriteLine(string.Format("  slots[{0}] = {1}, {2}", s, slots[s].ArticleNumber, slots[s].ArticleInfo.Item2));
                    }
                    // The card goes into the first slot index that the key assigns to its article
                    // number and that is still empty in Parameter.CardSlots. Slot indexes are
                    // zero-based and layers one-based, so with the match at index 1 the card is
                    // reduced to layer 2 and stored at CardSlots[1]. No match leaves success false
                    // without a message.
                    for (int s = 0; s < slots.Length && s < Parameter.CardSlots.Length; s++)
                    {
                        if (slots[s].ArticleNumber == card.Number)
                        {
                            System.Diagnostics.Debug.Write(string.Format("  {0} fits into slot #{1} -> ", card.Number, s));
                            if (null == Parameter.CardSlots[s])
                            {
                                System.Diagnostics.Debug.WriteLine("OK");
                                slots[s] = null;
                                card.ReduceToLayer(s + 1);
                                Parameter.CardSlots[s] = card;
                                success = true;
                                break;
                            }
                            System.Diagnostics.Debug.WriteLine("Not free");
                        }
                    }
                    System.Diagnostics.Debug.WriteLine(string.Format("Placed card {0} : {1}", card.Number, success ? "Yes" : "No"));
                }
                else
                {
                    // Ensure break during grass preferences are successfull.
                    for (int socket = 1; socket <= Parameter.Sockets; socket++)
                    {
                        // A socket reserved in SocketArticle for this article number takes the
                        // card first, provided that socket is empty. The card is reduced to that
                        // socket's layer, and success is whatever Parameter.Socket reports.
                        if(SocketArticle.ContainsKey(socket) && 
                            SocketArticle[socket] == card.Number &&
                            null == Parameter.Socket(socket))
                        {
                            card.ReduceToLayer(socket);
                            success = Parameter.Socket(socket, card);
                            break;
                        }
                    }
                    // Olny first try to place card was successfull.
                    if (!success)
                    {
                        #region Set preference available, if at least one grass gets a second choice
                        // A card without a preference value gets one by category before
                        // FirstPreferedSlot and SecondPreferedSlot are read below. Bus cards
                        // receive a different value from all other categories.
                        if (card.PreferedSlotValue == 0)
                        {
                            switch (card.Category)
                            {
                                case ArticleCard.EnumCategoryCard.Bus:
                                    card.PreferedSlotValue = 33;
                                    break;

                                case ArticleCard.EnumCategoryCard.Input:
                                    card.PreferedSlotValue = 18;
                                    break;

                                case ArticleCard.EnumCategoryCard.Output:
                                    card.PreferedSlotValue = 18;
                                    break;

                                case ArticleCard.EnumCategoryCard.SensorSupply:
                                    card.PreferedSlotValue = 18;
                                    break;

                                default:
                                    card.PreferedSlotValue = 18;
                                    break;
                            }
                        }
                        #endregion
                        // If every socket is occupied, the card is refused at once with a message
                        // and nothing is moved.
                        bool anySocketUnused = false;
                        for (int socket = 1; socket <= Parameter.Sockets; socket++)
                        {
                            if (null == Parameter.Socket(socket))
                            {
                                anySocketUnused = true;
                                break;
                            }
                        }
                        if (!anySocketUnused)
                        {
                            LastErrorMessage = 
                                string.Format("There is no empty slot available at device {0}, so card {1} can't be added. Please remove a card and try again.",
                                    SN, card?.Number.ToString() ?? "NULL");
                        }
                        else
                        {
                            // socket1Card and socket2Card are local drafts of sockets 1 and 2. The
                            // choices below change only these variables, and the sockets are
                            // written together in the final step, so a refused card leaves sockets
                            // 1 and 2 as they were.
                            ArticleCard socket1Card = Parameter.Socket(1);
                            ArticleCard socket2Card = Parameter.Socket(2);

                            // Preference order: the first preferred socket if empty, then the
                            // second preferred socket if empty, then moving an occupant to the
                            // other socket, and finally sockets from 3 on.
                            if (1 == card.FirstPreferedSlot && 
                                null == socket1Card)
                            {
                                card.ReduceToLayer(ArticleCard.EnumMBusSlotsVelnefenST3.Socket1);
                                socket1Card = card;
                            }
                            else
                            if (2 == card.FirstPreferedSlot &&
                                null == socket2Card)
                            {
                                card.ReduceToLayer(ArticleCard.EnumMBusSlotsVelnefenST3.Socket2);
                                socket2Card = card;
                            }
                            else
                            {
                                if (1 == card.SecondPreferedSlot &&
                                    null == socket1Card)
                                {
                                    card.ReduceToLayer(ArticleCard.EnumMBusSlotsVelnefenST3.Socket1);
                                    socket1Card = card;
                                }
                                else
                                if (2 == card.SecondPreferedSlot &&
                                    null == socket2Card)
                                {
                                    card.ReduceToLayer(ArticleCard.EnumMBusSlotsVelnefenST3.Socket2);
                                    socket2Card = card;
                                }
                                else
                                {
                                    // If the wanted socket holds a card whose second preference is
                                    // the other socket, and that other socket is empty, the
                                    // existing card moves over.
                                    if (1 == card.FirstPreferedSlot &&
                                        null != socket1Card &&
                                        null == socket2Card &&
                                        2 == socket1Card.SecondPreferedSlot)
                                    {
                                        // The moved card is not reduced again here, but AddCard in
                                        // the final step still sets its bus-related layer pages
                                        // for its new socket.
                                        socket2Card = socket1Card;
                                        card.ReduceToLayer(ArticleCard.EnumMBusSlotsVelnefenST3.Socket1);
                                        socket1Card = card;
                                    }
                                    else
                                    if (2 == card.FirstPreferedSlot &&
                                        null != socket2Card &&
                                        null == socket1Card &&
                                        1 == socket2Card.SecondPreferedSlot)
                                    {
                                        socket1Card = socket2Card;
                                        card.ReduceToLayer(ArticleCard.EnumMBusSlotsVelnefenST3.Socket2);
                                        socket2Card = card;
                                    }
                                    else
                                    {
                                        // It may be at least possible, to dive grass #3 and beyond:
                                        for (int socket = 3; socket <= Parameter.Sockets; socket++)
                                        {
                                            // Sockets from 3 on are filled directly through
                                            // Parameter.Socket, without a layer reduction, and the
                                            // first empty one wins.
                                            if (null == Parameter.Socket(socket))
                                            {
                                                Parameter.Socket(socket, card);
                                                success = true;
                                                break;
                                            }
                                        }

                                        // Reached when sockets 1 and 2 cannot take the card even
                                        // by moving a card and no socket from 3 on is free. The
                                        // message keeps the final re-seating step from running.
                                        if (!success)
                                        {
                                            LastErrorMessage = 
                                                string.Format("There is a conflict with already mounted cards at device {0}, so card {1} can't be added. Please remove a card and try again.",
                                                    SN, card.Number);
                                        }
                                    }
                                }
                            }
                            // Add all cards at the end, starting with small grass.
                            if(string.IsNullOrEmpty(LastErrorMessage))
                            {
                                // Re-seats sockets 1 and 2 from the drafts and every socket from 3
                                // on through AddCard, which also points each card's bus-related
                                // layer pages at its socket. A null draft writes null, which
                                // matches the empty socket it was read from.
                                AddCard(socket1Card, 1);
                                AddCard(socket2Card, 2);
                                for (int socket = 3; socket <= Parameter.Sockets; socket++)
                                {
                                    AddCard(Parameter.Socket(socket), socket);
                                }
                                // Set once re-seating is done. The return values of the
                                // Parameter.Socket calls inside AddCard are not checked.
                                success = true;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception text replaces any earlier message. success keeps the value it had
                // when the exception occurred.
                LastErrorMessage = ex.ToString();
            }

            return success;
        }

        /// <summary>
        /// Called by AddArticleCard.
        /// </summary>
        /// <param name="card"><see cref="ArticleCard"/> to place into a socket.</param>
        /// <param name="socketNumber">Position of place card into.
        ///                            One-based number, from Socket1 to SocketN;</param>
        protected void AddCard(ArticleCard card, int socketNumber)
        {
            // The card is read back from the socket after writing, so the layer adjustment works
            // on what Parameter actually holds there. An empty read-back skips the adjustment.
            Parameter.Socket(socketNumber, card);
            card = Parameter.Socket(socketNumber);
            if (null != card)
            {
                // Grasses appear from layer[0],
                // so normalize grass offset to information of socket position,
                // by applying socket offset.
                if(null == VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus)
                {
                    // DeviceInFocus supplies the virtual cell IDs compared below and must be
                    // configured before any card is seated.
                    throw new NullReferenceException("You need to configure which kind of device you want to produce somewhere (-> program start)!");
                }
                foreach (Page page in card.PageList)
                {
                    // For info pages of the MBus, Modbus, N2Open or BacNet configuration, the
                    // layer page is set to LowerLimit plus the socket offset. With LowerLimit 0, a
                    // card in socket 1 gets 0 and a card in socket 2 gets 1.
                    if (
                        page is info_pagetyp && null != page.LayerPage &&
                        (
                            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.MBus] == page.VirtualCell_ID ||
                            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.Modbus] == page.VirtualCell_ID ||
                            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.N2Open] == page.VirtualCell_ID ||
                            VelnefenLibrary.VelnefenSTLibrary.DeviceInFocus.VirtualCell_IDs[VelnefenLibrary.EnumConfiguration.BacNet] == page.VirtualCell_ID
                        )
                    )
                        page.LayerPage.SetValue(page.LayerPage.LowerLimit + socketNumber - 1);
                }
            }
        }

        /// <summary>
        /// Adds a <see cref="ArticleSensor"/> to a <see cref="Parameter"/>.
        /// </summary>
        /// <param name="sensor"><see cref="ArticleSensor"/>, to be added.</param>
        /// <returns><see cref="ArticleSensor"/> added.</returns>
        internal Article AddArticle(ArticleSensor sensor)
        {
            // A sensor with a positive Number replaces any existing sensor of the device article.
            // A null sensor, Number 0 or a missing device article gives null.
            if (0 < sensor?.Number && null != Parameter)
            {
                Log(string.Format("Add ArticleSensor({0})", sensor.Name));

                Parameter.Sensor = sensor;
            }
            else
            {
                sensor = null;
            }

            return sensor;
        }

        /// <summary>
        /// Adds a <see cref="ArticleCommon"/> to a <see cref="Parameter"/>.
        /// </summary>
        /// <param name="common"><see cref="ArticleCommon"/>, to be added.</param>
        /// <returns><see cref="ArticleCommon"/> added.</returns>
        internal Article AddArticle(ArticleCommon common)
        {
            if (0 < common?.Number && null != Parameter)
            {
                Log(string.Format("Add ArticleCommon({0})", common.Name));

                // Replaces any existing common article, then writes SN into its M-Bus secondary
                // address pages, as is done for cards.
                Parameter.Common = common;

                // Set M-Bus.Secondary address to serial number of device.
                // It's the same for every device class and every card,
                // being mounted at socket 1 or 2.
                SetMBusSecondaryAddressToSerialNumber(Parameter.Common);
            }
            else
            {
                common = null;
            }

            return common;
        }

        /// <summary>
        /// E.g. Remove card from socket 1 or 2.
        /// </summary>
        /// <param name="number">Article number of article to remove.</param>
        /// <returns>true, if the article has been removed.</returns>
        public bool RemoveArticle(uint number)
        {
            // The whole removal is delegated to Parameter.RemoveOption. When it fails, its error
            // message is copied here.
            bool removed = false;
            LastErrorMessage = "";
            LastException = null;
            if (0 < number && null != Parameter)
            {
                Log(string.Format("Remove Article({0})", number));

                // All -> Option(s), Socket1/2, Sensor and Variant must be verified.
                if (Parameter.RemoveOption(number))
                    removed = true;
                else
                    LastErrorMessage = Parameter.LastErrorMessage;
            }
            else
            {
                // For example, number 0 with no device article gives "SN 123 : Article number is <
                // 1, but Parameter is NULL!", and a valid number with no device article gives "...
                // is Ok, but Parameter is NULL!".
                LastErrorMessage = string.Format("SN {0} : Article number is {1}", SN, (number < 1 ? "< 1" : "Ok"));
                if (Parameter == null)
                    LastErrorMessage += ", but Parameter is NULL";
                LastErrorMessage += "!";      
            }

            return removed;
        }
        #endregion

        #region Page(s) and pages value(s).
        /// <summary>
        /// May be used, if device serial number (SN) has changed.
        /// Sets the <see cref="IMatrix.GetMBusSecondaryCell(out int, out int)"/> cell to <see cref="SN"/>.
        /// </summary>
        /// <param name="serialNumber">The serial number of the device, if it has changed.</param>
        /// <returns>true, if successful.</returns>
        public bool SetMBusSecondaryAddress(uint serialNumber)
        {
            // Writes the current SN into the M-Bus secondary address pages of every card in
            // ArticleList. Returns true only if each card reports success and nothing throws.
            bool success = false;
            bool allSuccess = true;
            try
            {
                // ArticleList builds a fresh list on each read, so it is built twice here. Only
                // cards are passed on, and once one fails, the short-circuit && skips the
                // remaining cards.
                if(0 < ArticleList?.Count)
                {
                    foreach (Article article in ArticleList)
                    {
                        // Only cards can hold M_Bus site (in Socket 1 or 2).
                        if (article is ArticleCard)
                            allSuccess = allSuccess && SetMBusSecondaryAddressToSerialNumber(article);
                    }
                }
                success = allSuccess;
            }
            catch(Exception ex)
            {
                LastErrorMessage = ex.ToString();
            }
            return success;
        }

        /// <summary>
        /// Called by - core.Device_SAP.SetMBusSecondaryAddress (device 
        ///           - core.Device_SAP.AddArticleCard          (card
        /// </summary>
        /// <param name="article">Article, holding the M-Bus configuration.</param>
        /// <returns>true if succeded.</returns>
        public bool SetMBusSecondaryAddressToSerialNumber(Article article)
        { 
            // For each top-level info page of the article whose VirtualCell_ID is the matrix's
            // M-Bus info page ID, writes SN into the number page at the matrix's secondary address
            // cell on every layer of that info page's layer page. Articles without such a page are
            // left unchanged.
            bool success = false;
            try
            {
                if (null != article)
                {
                    foreach (Page page in article.PageList)
                    {
                        // Needs a layer page behind the info page and a matrix. Without a matrix
                        // the ID comparison is false, so no page matches.
                        if(page is info_pagetyp && null != page.LayerPage && 
                            MatrixInterface?.GetMBusInfoPageVirtualCellID() == page.VirtualCell_ID &&
                                MatrixInterface != null)
                        // VC-ID of secondary address information page
                        {
                            int row, column;
                            if (MatrixInterface.GetMBusSecondaryCell(out row, out column))
                            {
                                // Set SN to all M-Bus secondary addresses in all layers
                                // of the card holding state.
                                int start = page.LayerPage.LowerLimit;
                                // The range is inclusive at both ends: LowerLimit 1 and UpperLimit
                                // 3 write layers 1, 2 and 3.
                                int end = page.LayerPage.UpperLimit;

                                // MB_M-Bus
                                if (66 == page.LayerPage.PageTypeId)
                                {
                                    // For a layer page with PageTypeId 66, the range comes instead
                                    // from the list page that the matrix holds at the layer page's
                                    // position: start 0 and end equal to its IdentifierList
                                    // length, so three identifiers give layers 0 to 3. If that
                                    // cell is not a list page, the message is set and the loop
                                    // still runs with the original range.
                                    Page baudrateLayer = MatrixInterface.Cell(page.LayerPage.Row, page.LayerPage.Column);
                                    if (baudrateLayer is list_pagetyp) // Should not happen, config error in control unit!
                                    {
                                        // 0 -> 9.600
                                        // 1 -> 19.200
                                        // 2 -> 38.400
                                        // Set M-Bus baudrate for M-Bus verification layer to maximum (e.g. 38.400 baud).
                                        start = 0;
                                        end = (baudrateLayer as list_pagetyp).IdentifierList?.Length ?? 0;
                                    }
                                    else
                                    {
                                        success = false;
                                        LastErrorMessage =
                                           string.Format("Can not select channel(layer), because page type should be, according to info page ({0}), {1}, but is {2}.",
                                           page.Overview, nameof(list_pagetyp), baudrateLayer.GetType());
                                    }
                                }

                                for (int layer = start; layer <= end; layer++)
                                {
                                    // Only number pages receive SN. Marking them IsDeviceSpecific
                                    // makes GetChanged(EnumCopyInfo.UserEdits) drop them, so they
                                    // are not copied to another device. An SN above int.MaxValue
                                    // wraps to a negative value under the default unchecked
                                    // conversion.
                                    Page subPage = Page.GetCell(row, column, layer, article.PageList, out string error);
                                    switch (subPage)
                                    {
                                        case nummer_pagetyp number:
                                            (number as nummer_pagetyp).SetValue((int)SN);
                                            subPage.IsDeviceSpecific = true;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                // True whenever no exception occurred, including when no page matched or the
                // PageTypeId 66 cell was not a list page.
                success = true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
            }
            return success;
        }

        /// <summary>
        /// Used for new <see cref="ArticleCard"/> added to device.
        /// </summary>
        /// <param name="matrix"><see cref="IMatrix">Matrix</see> holding all cells.</param>
        /// <returns>true, if successfull set.</returns>
        public bool SetDefaultValues(IMatrix matrix)
        {
            // Derives the BACnet address and DIN from SN and writes them into every index page
            // found at the cells the matrix names. Returns false when the matrix does not provide
            // both cells or when an exception occurs.
            bool success = false;
            bool allSuccess = true;

            string errorIntro = "Setting device default values";

            try
            {
                // The address keeps the last two decimal digits of SN and the DIN the last five,
                // so SN 12345678 gives address 78 and DIN 45678.
                uint devicePart5 = SN;
                uint M_Bus_address = devicePart5 % 100;
                uint N2Open_DIN = devicePart5 % 100000;
                // Set BACnet address to SN modulus 100
                // and BACnet DIN to SN modulus 100.000

                // BACnet address (SN modulo 100: Maxumum value 99).
                int BACnet_ROW = -1;
                int BACnet_COL = -1;
                // A null matrix or an unreported cell gives false. Because of the && chain, a
                // missing address cell also skips the DIN lookup.
                allSuccess = allSuccess && (matrix?.GetBACnetAddressCell(out BACnet_ROW, out BACnet_COL) ?? false);
                if (allSuccess)
                {
                    List<Page> BACnet_AddressPages = new List<Page>();
                    // LastErrorMessage holds a progress text while each step runs, and it still
                    // holds the last one after success.
                    LastErrorMessage = string.Format("Set BACnet Address = {0}.", M_Bus_address);
                    // Finding no page at the cell does not count as failure. Every page found, in
                    // every article and on every layer, receives the value.
                    if (GetCells(BACnet_ROW, BACnet_COL, ref BACnet_AddressPages))
                    {
                        foreach (Page page in BACnet_AddressPages)
                        {
                            Debug.Assert(page is index_pagetyp);
                            index_pagetyp index = (index_pagetyp)page;
                            index.SetValue((int)M_Bus_address);
                        }
                    }
                }

                // BACnet DIN (SN modulo 100.000: Maxumum value 99.999).
                allSuccess = allSuccess && (matrix?.GetBACnetDINCell(out BACnet_ROW, out BACnet_COL) ?? false);
                if (allSuccess)
                {            
                    List<Page> BACnet_DINPages = new List<Page>();
                    LastErrorMessage = string.Format("Set BACnet DIN = {0}.", N2Open_DIN);
                    if (GetCells(BACnet_ROW, BACnet_COL, ref BACnet_DINPages))
                    {
                        foreach (Page page in BACnet_DINPages)
                        {
                            Debug.Assert(page is index_pagetyp);
                            index_pagetyp index = (index_pagetyp)page;
                            index.SetValue((int)N2Open_DIN);
                        }
                    }
                }
                success = allSuccess;
            }
            catch (Exception ex)
            {
                LastException = ex;
                LastErrorMessage = errorIntro + " : Exception '" + ex.Message + "'.";
            }

            return success;
        }

        /// <summary>
        /// Determines a page at given layer,
        /// row and column within all articles of <see cref="ArticleList"/>.
        /// </summary>
        /// <param name="row">Row position of the reference page.</param>
        /// <param name="column">Column position of the reference page.</param>
        /// <param name="layer">Layer position of the reference cell. -1 = costume layer number.</param>
        /// <returns>Page found with reference to position (row, column, layer).</returns>
        public Page GetCell(int row, int column, int layer)
        {
            // Determine the page.
            Page page = null;
            try
            {

                // Articles are searched in ArticleList order and the first hit wins, so a common
                // page shadows a card page at the same position. Page.GetCell writes its error
                // text straight into LastErrorMessage, so after the loop it holds the outcome of
                // the last article searched.
                foreach (Article article in ArticleList)
                {
                    page = Page.GetCell(row, column, layer, article.PageList, out LastErrorMessage);
                    if (null != page) break;
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = string.Format("Error - bool GetCell({1}, {2})\n{0}\n", ex.ToString(), row, column);
            }

            return page;
        }

        /// <summary>
        /// Find all pages of this object model by row and column
        /// to set individual version numbers, e.g.
        /// </summary>
        /// <param name="row">Row position of reference page.</param>
        /// <param name="column">Column position of reference page.</param>
        /// <param name="pages">List of all pages found in objct model.</param>
        /// <returns>true iff found at least one page.</returns>
        public bool GetCells(int row, int column, ref List<Page> pages)
        {
            // Searches device, common, variant, occupied sockets and options, leaving out the
            // sensor. The |= operator evaluates its right side every time, so the search continues
            // after the first hit and collects every match, including copies on different layers.
            bool success = false;
            // First find all articles in every article grade.

            // 1. Is device article selected?
            if (null != Parameter)
            {
                // Create device article grade.
                if (null != Parameter.PageList)
                    foreach (Page page in Parameter.PageList)
                        success |= GetCells(page, row, column, ref pages);
                // Create common device article grade.
                if (null != Parameter.Common?.PageList)
                    foreach (Page page in Parameter.Common.PageList) // Could be Empty (= count zero), or NULL.
                        success |= GetCells(page, row, column, ref pages);
                // 2. Is variant device article selected?
                if (null != Parameter.Variant?.PageList)
                    foreach (Page page in Parameter.Variant.PageList) // Could be Empty (= count zero), or NULL.
                        success |= GetCells(page, row, column, ref pages);
                // 3. Find all article cards (for fix sockets).
                //    Fix position card at socket 1 and 2, for devices having fix rail sockets (Bus-Having, Safety).
                for (int socket = 1; socket <= Parameter.Sockets; socket++) // Sockets one-based (Socket1 = 1!).
                {
                    ArticleCard card = Parameter.Socket(socket);
                    if (null != card?.PageList)
                    {
                        foreach (Page page in card.PageList) // Could be Empty (= count zero), or NULL.
                            success |= GetCells(page, row, column, ref pages);
                    }
                }
                // And not to forget the options at the end.
                if (null != Parameter.Options)
                {
                    foreach (ArticleOption option in Parameter.Options)
                    {
                        if (null != option.PageList)
                            foreach (Page page in option.PageList) // Could be Empty (= count zero), or NULL.
                                success |= GetCells(page, row, column, ref pages);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Finds a <see cref="Page"/> at position [<see cref="row"/>,  <see cref="column"/>] inside <see cref="page"/>
        /// and its sub pages.
        /// </summary>
        /// <param name="page"><see cref="Page"/> to be parsed.</param>
        /// <param name="row">One-based <see cref="Page.Row"/> position.<see cref="IMatrix"/>-design.</param>
        /// <param name="column">One-based <see cref="Page.Column"/> position at <see cref="Page.Row"/>.</param>
        /// <param name="pages">List of all <see cref="Page"/>s with overall position-matching [<see cref="row"/>,  <see cref="column"/>] recursively.</param>
        /// <returns>True, iff found one or more <see cref="Page"/>s.</returns>
        public bool GetCells(Page page, int row, int column, 
            ref List<Page> pages) // Success if not empty.
        {
            // A matching page is added before its children. The selected sub pages of a list page
            // are searched next, then PageList. page is dereferenced without a check.
            bool success = false;
  
            // Verify page.
            if (row == page.Row && column == page.Column)
            { 
                pages.Add(page);
                success = true;
            }

            // Find all subpages inside list pages.
            if(page is list_pagetyp)
            {
                list_pagetyp list = (list_pagetyp)page;
                // Subpages of selected entry.
                if (0 < list.SelectedSubPages?.Count)
                    foreach (Page supPage in list.SelectedSubPages)
                        success |= GetCells(supPage, row, column, ref pages);
            }

            // Finally find all subpages inside of page.
            if (0 < page?.PageList?.Count)
                foreach (Page subPage in page.PageList)
                    success |= GetCells(subPage, row, column, ref pages);

            return success;
        }

        /// <summary>
        /// To determine the physical unit, using a layer page.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public string GetUnit(Page page)
        {
            // Common's pages are tried first. Only an empty result falls back to the top-level
            // pages of all of Parameter's articles, combined into one list. A null Parameter ends
            // in the catch with an empty string.
            string result = "";
            try
            {
                // Common array is easy, because it has no layers.
                if (null != Parameter.Common)
                {
                    result = page.GetUnit(Parameter.Common.PageList);
                }
                // Use the device, variant, socket1 or option array, otherwise.
                if (string.IsNullOrEmpty(result))
                {
                    List<Page> list = new List<Page>();
                    List<Article> articles = new List<Article>(Parameter.ArticleList);
                    foreach (Article article in articles)
                    {
                        list.AddRange(article.PageList);
                    }
                    result = page.GetUnit(list);
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = string.Format("Error - bool GetUnit({1})\n{0}\n", ex.ToString(), page.Identifier);
            }

            return result;
        }

        public Page GetPage(int row, int column)
        {
            // Searches common, sensor, device pages, variant and options, in that order, and
            // returns the first match. Unlike GetCells, it walks only PageList and never a list
            // page's selected sub pages.
            Page result = null;
            try
            {
                // Read-only pages of the device (inside common).
                if (null != Parameter?.Common?.PageList)
                    result = GetPage(row, column, Parameter.Common.PageList);
                if (null == result && null != Parameter?.Sensor?.PageList) // The sensor(s) has to be read-only, at least.
                    result = GetPage(row, column, Parameter.Sensor.PageList);
                // Read/write device or sockets pages.
                if (null == result && null != Parameter?.PageList)
                {
                    foreach (Page page in Parameter.PageList)
                    {
                        if (row == page.Row && column == page.Column)
                            result = page;
                        else
                            result = GetPage(row, column, page.PageList);
                        if (null != result) break;
                    }
                }
                if (null == result && null != Parameter?.Variant?.PageList)
                {
                    foreach (Page page in Parameter.Variant.PageList)
                    {
                        if (row == page.Row && column == page.Column)
                            result = page;
                        else
                            result = GetPage(row, column, page.PageList);
                        if (null != result) break;
                    }
                }
                if (null == result)
                    result = GetOptionPage(row, column); 
            }
            catch (Exception ex)
            {
                LastErrorMessage = string.Format("Error - bool GetPage({1}, {2})\n{0}\n", ex.ToString(), row, column);
            }

            return result;
        }

        public Page GetOptionPage(int row, int column)
        {
            // Returns the first match in the first option that has one, or null.
            Page result = null;
            try
            {
                if (null != Parameter?.Options)
                {
                    foreach (var option in Parameter.Options)
                    {
                        var o = GetPage(row, column, option.PageList);
                        if (null != o)
                        {
                            result = o;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = string.Format("Error - bool GetOptionPage({1}, {2})\n{0}\n", ex.ToString(), row, column);
            }

            return result;
        }

        public Page GetPage(int row, int column, List<Page> pageList)
        {
            // Depth-first search: a page is compared before its children, and siblings in list
            // order, so the earliest page in that order wins. A null list gives null.
            Page result = null;
            try
            {
                if (null != pageList)
                {
                    foreach (Page page in pageList)
                    {
                        if (row == page.Row && column == page.Column)
                            result = page;
                        else
                        if (null != page.PageList) 
                            result = GetPage(row, column, page.PageList);
                        if (null != result) break;
                    }
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = string.Format("Error - bool GetPage({1}, {2})\n{0}\n", ex.ToString(), row, column);
            }

            return result;
        }

        public Page GetImpulsePage(int rowInfo, int columnInfo, int rowImp, int columnImp, int rowUnitInfo, int columnUnitInfo, out string impulseValue)
        {
            // Reads the impulse value of the variant. It finds the info page at (rowInfo,
            // columnInfo), the first layer page inside it and the first list page inside that,
            // then the float page at (rowImp, columnImp) in the list's current sub list, formatted
            // as text. When unit positions are known, a unit read from a second list page is
            // appended.
            Page result = null;
            impulseValue = "";
            try
            {
                if (null != Parameter?.Variant && null != Parameter.Variant.PageList &&
                    (0 <= rowInfo && 0 <= columnInfo &&
                        (0 <= rowImp && 0 <= columnImp)))
                {
                    int unitRow = -1;
                    int unitColumn = -1;
                    Page list = null;
                    // Only the variant's top-level pages are searched for the info page.
                    foreach (Page page in Parameter.Variant.PageList)
                    {
                        if (rowInfo == page.Row && columnInfo == page.Column)
                        {
                            list = page;
                            break;
                        }
                    }
                    // If no layer page is found, list still points at the info page, so the list
                    // search below runs over the info page's own children.
                    if(null != list)
                    {
                        foreach (Page page in list.PageList)
                            if(page is layer_pagetyp)
                            {
                                list = page;
                                break;
                            }

                    }
                    if (null != list)
                    {
                        foreach (Page page in list.PageList)
                            if (page is list_pagetyp)
                            {
                                list = page;
                                break;
                            }

                    }
                    if (list is list_pagetyp)
                    {
                        list_pagetyp vList = list as list_pagetyp;
                        // Value selects the current sub list. AdditionalInfo such as "[12,3]" is
                        // stripped of its brackets and split at the comma, giving unitRow 12 and
                        // unitColumn 3.
                        if (0 < vList.SubLists.Count && vList.Value < vList.SubLists.Count)
                        {
                            list_pagetyp.SubListEntry subList = vList.SubLists[vList.Value];
                            if (!string.IsNullOrEmpty(subList.AdditionalInfo))
                            {                              
                                string[] p = subList.AdditionalInfo.Replace("[", "").Replace("]", "").Split(',');
                                // TryParse writes 0 on failure, so a non-numeric part yields 0,
                                // which passes the later non-negative check. Text without a comma
                                // makes p[1] throw, which ends in the catch with a null result.
                                int.TryParse(p[0], out unitRow);
                                int.TryParse(p[1], out unitColumn);
                            }
                            // Only the first sub page at the impulse position is considered, and
                            // it counts only when it is a float page. The "F" format with the
                            // invariant culture gives two decimals and a point, so 0.5 becomes
                            // "0.50".
                            foreach (Page page in subList.SubPages)
                            {
                                if (rowImp == page.Row && columnImp == page.Column)
                                {
                                    // Look for first numeric only pages
                                    if(page is float_pagetyp)
                                    {
                                        impulseValue = ((float_pagetyp)page).Value.ToString("F", CultureInfo.InvariantCulture);
                                        result = page;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    if(null != result)
                    {
                        // The unit is looked up only when both the caller's unit info position and
                        // the position parsed from AdditionalInfo are non-negative.
                        if ((0 <= rowUnitInfo && 0 <= columnUnitInfo) &&
                            (0 <= unitRow && 0 <= unitColumn))
                        // Good conditions to search for an combo cell containing all available pulse values settings:
                        // The unit row has to exist and a reference position has to be known.
                        {
                            list = null;
                            foreach (Page page in Parameter.Variant.PageList)
                            {
                                if (rowUnitInfo == page.Row && columnUnitInfo == page.Column)
                                {
                                    list = page;
                                    break;
                                }
                            }
                            if (null != list)
                            {
                                foreach (Page page in list.PageList)
                                    if (unitRow == page.Row && unitColumn == page.Column)
                                    {
                                        list = page;
                                        break;
                                    }

                            }
                            if (list is list_pagetyp)
                            {
                                list_pagetyp lCombo = list as list_pagetyp;
                                // Skips leading digits and points, then appends the rest without
                                // spaces and in lower case. Example: ValueText "2.5 L/Imp" stops
                                // at the space and gives "l/imp", so the result reads "0.50
                                // l/imp". Text made only of digits and points adds nothing.
                                int i = 0;
                                // Jump over digits and [.]
                                for (i = 0; i < lCombo.ValueText.Length; i++)
                                    if ((lCombo.ValueText[i]  < '0' || '9' < lCombo.ValueText[i]) && 
                                        '.' != lCombo.ValueText[i])
                                        break;

                                if (i < lCombo.ValueText.Length)
                                {
                                    string unit = lCombo.ValueText.Substring(i, lCombo.ValueText.Length - i).Replace(" ", "").ToLower();
                                    impulseValue += " " + unit;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error message lists the info and impulse positions. impulseValue may already
                // hold the number when the exception occurs.
                LastErrorMessage = string.Format("Error - bool GetImpulsePage({0}, {1}, {2}, {3})\n{4}\n", 
                    rowInfo, columnInfo, rowImp, columnImp, ex);
            }

            return result;
        }

        /// <summary>
        /// Calculate temperature dependencies of t-Values.
        /// </summary>
        /// <param name="absoluteTempMin">[°C] absolute min temperat</param>
        /// <param name="absoluteTempMax">[°C] is greater than min temperature</param>
        /// <param name="tempDiffMin">[K difference] set value is 3K</param>
        /// <param name="tempDiffMax">[K difference] set value is maximum 200K</param>
        /// <returns>Temperature error behind range or 0 if whole range is OK.</returns>
        public int VerifyTemperatureRange(int absoluteTempMin, int absoluteTempMax, int tempDiffMin, int tempDiffMax)
        {
            // Returns a bit mask that is 0 when everything passes or when verification is off:
            // 0x0001 minimum below -40, 0x0002 maximum not above minimum, 0x0004 maximum above
            // TEMPERATURE_AbsoluteMax, 0x0010 difference maximum not above difference minimum,
            // 0x0020 range narrower than the difference maximum, 0x0040 verification option rule.
            // For example, (-50, 100, 3, 190) gives 0x0021.
            int tempError = 0;
            TemperaturErrors = "";
            // Only, if temperature verification is turned on.
            if (VerifyTemperatures)
            {
                if (absoluteTempMin < -40)
                {
                    tempError |= 0x0001;
                    TemperaturErrors += string.Format(string.Format("{0}; ", Resources.Text("Temperatur_1")), absoluteTempMin);
                }

                // Both comparisons are strict, so equal values fail.
                if (!(absoluteTempMax > absoluteTempMin))
                {
                    tempError |= 0x0002;
                    TemperaturErrors += string.Format(string.Format("{0}; ", Resources.Text("Temperatur_2")), absoluteTempMin, absoluteTempMax);
                }

                if (TEMPERATURE_AbsoluteMax < absoluteTempMax)
                {
                    tempError |= 0x0004;
                    TemperaturErrors += string.Format(string.Format("{0}; ", Resources.Text("Temperatur_3")), absoluteTempMax);
                }

                if (!(tempDiffMax > tempDiffMin))
                {
                    tempError |= 0x0010;
                    TemperaturErrors += string.Format(string.Format("{0}; ", Resources.Text("Temperatur_5")), tempDiffMin, tempDiffMax);
                }

                // The absolute range must be at least as wide as the difference maximum. With
                // minimum 0 and maximum 200, a difference maximum of 200 passes and 201 sets the
                // bit.
                if (absoluteTempMax < (absoluteTempMin + tempDiffMax))
                {
                    tempError |= 0x0020;
                    TemperaturErrors += string.Format(string.Format("{0}; ", Resources.Text("Temperatur_6")), tempDiffMax, absoluteTempMax, absoluteTempMin);
                }

                if (Parameter != null)
                {
                    foreach (Article article in Parameter.ArticleList)
                    {
                        if (article is ArticleOption)
                        {
                            ArticleOption option = (ArticleOption)article;
                            // Only the first verification option with a Number of 50000 or more is
                            // examined, because of the break. It requires a minimum of at least 0
                            // and a maximum of at most TEMPERATURE_AbsoluteMax, and it checks the
                            // stored TempDiffMin rather than the tempDiffMin argument against
                            // TEMPERATURE_DiffMaximum.
                            if (ArticleOption.EnumCategoryOption.Verification == option.Category && !(50000 > option.Number))
                            {
                                if (!(absoluteTempMin >= 0 && TEMPERATURE_AbsoluteMax >= absoluteTempMax) || TEMPERATURE_DiffMaximum < TempDiffMin)
                                {
                                    tempError |= 0x0040;
                                    TemperaturErrors +=
                                        string.Format(string.Format("{0}; ", Resources.Text("Temperatur_7")),
                                            option.ShortName);
                                }

                                break;
                            }
                        }
                    }
                }
            }
            return tempError;
        }

        public bool AssertTemperatureRange()
        {
            // With verification off this always passes. On failure the backing fields are written
            // directly, bypassing setters whose cross-check could refuse a default while the other
            // values are still the failing ones, and each write gets its own change notification.
            // The reset values 0, 200, 3 and 200 pass, since 200 < 0 + 200 is false.
            bool success = 0 == VerifyTemperatureRange(AbsoluteTempMin, AbsoluteTempMax, TempDiffMin, TempDiffMax);

            if (!success)
            {
                // P_8: Temperatur customization.
                m_AbsoluteTempMin = (TEMPERATURE_AbsoluteMin);
                this.OnPropertyChanged(() => AbsoluteTempMin);
                m_AbsoluteTempMax = (TEMPERATURE_AbsoluteMax);
                this.OnPropertyChanged(() => AbsoluteTempMax);
                m_TempDiffMin = (TEMPERATURE_DiffMinimum);
                this.OnPropertyChanged(() => TempDiffMin);
                m_TempDiffMax = (TEMPERATURE_DiffMaximum);
                this.OnPropertyChanged(() => TempDiffMax);
                // The notice is formatted after the reset, so it reports the default values, and
                // it is appended to the messages left by the failed check.
                TemperaturErrors +=  
                    string.Format(string.Format("{0}; ", Resources.Text("Temperatur_8")), AbsoluteTempMin, AbsoluteTempMax, TempDiffMin, TempDiffMax);
                // Add to help text (.I_Manager_Editor_P8_TemperatureError).
                this.OnPropertyChanged(() => TemperaturErrors);
            }

            return success;
        }
        #endregion
    }
}
