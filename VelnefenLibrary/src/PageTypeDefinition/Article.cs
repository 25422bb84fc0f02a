using VelnefenLibrary;
using VelnefenLibrary.Recording;
using Newtonsoft.Json;
using PageTypeDefinition;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using BRIBEVIO.Helper;

namespace PageTypeDefinition
{
    /// <summary>
    /// Base class and collection of article specific information needed to program an data logger.
    /// </summary>
    /// <remarks>
    /// This class can be derived for articles containing additional information with some special
    /// "action" or have special information.
    /// </remarks>
    [Serializable]
    public abstract class Article
    {
        /// <summary>
        /// Each derived article supplies its own list of hints.
        /// </summary>
        public abstract List<string> Hints();

        /// <summary>
        /// The static status fields are shared by all callers. ObjectFromXML clears them at the
        /// start of each call.
        /// </summary>
        public static string LastMessageStatic { get; internal set; }

        public static string LastErrorStatic { get; internal set; }

        public static Exception LastExceptionStatic { get; internal set; }

        /// <summary>
        /// Defines different types of articles.
        /// </summary>
        public enum EnumArticleType
        {
            invalid = 0,
            Common,  //!< Common settings.
            Device, //!< Device settings. e.g. NQ050
            Sensor, //!< Sensor settings.
            Extension, //!< Extension settings.
            FixDevice, //!< Device with preset parameters e.g. NQ05000
            Option, //!< Additional hard coded properties e.g PinBusses
            BoxDevice, //!< Device with no article/order number and no revision number.
            CopyDevice, //!< Device with no article/order number and no revision number, but with revision number and serial number.
            Variant, //!< Variant type.
            Fluid, //!< Fluid type.
            Dummy, //!< Dummy type.
        }

        public enum EnumHints
        {
            NothingSpecial,
            WritePageAsLast,
        }

        /// <summary>
        /// Defines virtual article numbers. Mainly used for standard pages that are sent for all types of devices.
        /// </summary>
        public enum EnumVirtualArticles
        {
            Revision = -1,  //!< Virtual article number used for revision
            Invalid = 0,    //!< Not initialized, invalid, number range used as index.
            Variante_Volumen, //!< Volume device (0x1xx)
            Extras_1Liter,    //!< Terra 1 LC (0x2xx)
            Medium_Wasser,    //!< Water (0x3xx)
            Variante_Flow,    //!< Flow measurement (0x4xx)
            KeineKalibrierung, //!< no calibration (0x5xx)
            KeineEichung, //!< no calibration (0x6xx)
            Allgemeines,      //!< General information (0x7xx)
            StandardLabeling, //!< Standard labeling (0x8xx)
            NoMark, //!< No Mark (0x9xx)
            DefaultLogo,      //!< Logo (0xAxx)
            DradatiaLogo,      //!< Logo (0xBxx)
            StandardKeys,     //!< Standard key concept (0xCxx)
            EmptySlot,        //!< Empty slot (0xDxx)
            NoTunneling,      //!< No Tunneling (0xExx)
            WMBusKey_Custom,  //!< WMBusKey Custom (0xFxx)
            WMBusKey_KMS,     //!< WMBusKey KMS (0x10xx)
            Max_Internal_Nr = 20, //!< Limit for hard coded pages.

            // > 100 Bring additional information.
            // 100 - 1000 external commands.
            // > 1000 Modifications.
            StandardProduction = 100, // Don't reference 10000, 100000, 1000000 86400.
            LabsCompliant = 101,
            Jahreswende = 10100, // reset volume monitoring on year change.
        };

        /// <summary>
        /// Gets the Assembly Qualified Name.
        /// </summary>
        /// <value>
        /// The assembly qualified name.
        /// </value>
        [XmlAttribute]
        public string AssemblyQualifiedName
        {
            get
            {
                List<string> parts = GetType().AssemblyQualifiedName.Split(',').ToList();
                List<string> remaining = new List<string>();
                foreach (string part in parts)
                {
                    if (part.Contains("Version") || part.Contains("Culture"))
                        continue;
                    remaining.Add(part.Trim());
                }
                return string.Join(", ", remaining);
            }
        }

        /// <summary>
        /// Returns the article type.
        /// </summary>
        /// <returns>
        /// List of available article types.
        /// </returns>
        public static Type[] GetAvailableTypes()
        {
            // Every derived article type must be listed here. The serializer only resolves types
            // from this set.
            List<Type> list = new List<Type>(Page.GetAvailablePageTypes());
            list.Add(typeof(Article));
            list.Add(typeof(ArticleDevice));
            list.Add(typeof(ArticleFixDevice));
            list.Add(typeof(ArticleBoxDevice));
            list.Add(typeof(ArticleCopyDevice));
            list.Add(typeof(ArticleCard));
            list.Add(typeof(ArticleOption));
            list.Add(typeof(ArticleFluid));
            list.Add(typeof(ArticleLabel));
            return list.ToArray();
        }

        /// <summary>
        /// Converts an XML string to an object of type Article with help of the <c>XMLSerializer</c> class.
        /// </summary>
        /// <remarks>
        /// This method can handle different types of derived objects. It checks if the type name is included in the XML string.
        /// Any derived type passed to this method must make sure that it's serialization is available. In most cases setting the
        /// attribute <c>[Serializable]</c> should be sufficient in addition to any other implementation details.
        /// </remarks>
        /// <param name="xml">XML string where we load the information from.</param>
        /// <returns>The object reference for a <c>Article</c> or <c>null</c> in case of error.</returns>
        public static Article ObjectFromXML(string xml)
        {
            Article article = null;
            try
            {
                // Reset first, so the status fields only describe this call.
                LastMessageStatic = "";
                LastErrorStatic = "";
                LastExceptionStatic = null;


                if (string.IsNullOrEmpty(xml))
                {
                    LastErrorStatic = "XML is empty.";
                }
                else
                {
                    Type[] availableTypes = null;

                    availableTypes = GetAvailableTypes();

                    if (!(0 < availableTypes?.Length))
                    {
                        LastErrorStatic += "No page types available.";
                    }
                    else
                    {
                        // Check if the string contains a type specification (FullQualifiedName).
                        string xmlAssemblyQualifiedName = XMLSerializer.GetAssemblyQualifiedName(xml); // "ApplicationName.DataModel.ArticleModule.Article" from e.g. "<Article xsi:type=\"ArticleModule.Article, ApplicationName.DataModel\" ...";
                        Type articleType = XMLSerializer.getTypeFromXML(xml);

                        if (null == articleType)
                        {
                            LastErrorStatic += "Failed to get object type from XML: " + XMLSerializer.LastErrorStatic() + "\n";
                        }

                        // Tried even when no type was found. A null result falls through to the
                        // alternative lookup below.
                        article = XMLSerializer.ObjectFromXML<Article>(articleType, xml, availableTypes);

                        if (article == null)
                        {
                            LastErrorStatic += "\nFailed to deserialize article from XML.\n";
                            LastErrorStatic += "AssemblyQualifiedName = '" + xmlAssemblyQualifiedName + "'\n";
                            LastErrorStatic += "Error Details:\n" + XMLSerializer.LastErrorStatic() + "\n";

                            // Second attempt for XML written under other namespace or assembly
                            // names. The type name is rebuilt from the parts that name an Article
                            // type, and the stored assembly is replaced with this software's
                            // assembly.
                            if (!string.IsNullOrEmpty(xmlAssemblyQualifiedName))
                            {
                                string[] oldFormat = xmlAssemblyQualifiedName.Split(',');
                                string typeFound = "";
                                string typeExpected = typeof(Article).FullName; // "ApplicationName.DataModel.ArticleModule.Article"
                                // The second comma-separated part is the stored assembly name. It
                                // is empty when the XML gives no assembly.
                                string assemblyQualifiedNameUsedBySoftware = oldFormat.Length > 1 ? oldFormat[1] : "";
                                string assemblyNameUsedBySoftware = typeof(Article).Assembly.GetName().Name; // "ApplicationName.DataModel"

                                LastMessageStatic = LastErrorStatic;
                                LastMessageStatic += "\nNow trying to alternatively use type '" + (oldFormat.Length > 0 ? oldFormat[0] : "") + "' from assembly '" + assemblyNameUsedBySoftware + "'.\n";

                                // Keep type and assembly as used by this software. Ignore any other additional namespace.
                                foreach (string oldFormatPart in oldFormat)
                                {
                                    // Contains, not Equals, so derived names such as
                                    // "X.ArticleDevice" also match the expected "X.Article".
                                    if (oldFormatPart.Contains(typeExpected))
                                        typeFound += typeFound.Length == 0 ? oldFormatPart : ", " + oldFormatPart;
                                    else if (oldFormatPart.Trim().Equals(assemblyQualifiedNameUsedBySoftware))
                                        typeFound += typeFound.Length == 0 ? assemblyNameUsedBySoftware : ", " + assemblyNameUsedBySoftware;
                                }

                                // Type.GetType returns null when the rebuilt name cannot be
                                // resolved. Any exception after this point ends up in
                                // LastExceptionStatic through the catch below.
                                articleType = Type.GetType(typeFound);
                                article = XMLSerializer.ObjectFromXML<Article>(articleType, xml, availableTypes);

                                if (article == null)
                                {
                                    LastErrorStatic += "\nFailed to deserialize article from XML.\n";
                                    LastErrorStatic += "AssemblyQualifiedName = '" + articleType.AssemblyQualifiedName + "'\n";
                                    LastErrorStatic += "Error Details:\n" + XMLSerializer.LastErrorStatic() + "\n";
                                }
                                else
                                {
                                    Type loadedType = article.GetType();
                                    LastMessageStatic += "Loaded " + loadedType.FullName + " from XML using " + loadedType.Module.FullyQualifiedName + "\n";
                                }
                            }
                        }
                    }
                }

                if (article == null)
                {
                    if (!string.IsNullOrEmpty(LastErrorStatic))
                    {
                        System.Diagnostics.Debug.WriteLine(LastErrorStatic);
                    }
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine(LastMessageStatic);
                }
            }
            catch (Exception e)
            {
                LastExceptionStatic = e;
                System.Diagnostics.Debug.WriteLine(LastExceptionStatic);
            }

            return article;
        }

        /// <summary>
        /// Assembles a version string from <c>Version</c> in <c>Major.Minor.Build</c> format.
        /// </summary>
        /// <param name="v"><c>System.Version</c> to be converted.</param>
        /// <returns>The requested string.</returns>
        public static string VersionString(System.Version v)
        {
            return string.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build);
        }

        private uint m_ArticleNumber = 0;
        /// <summary>
        /// These numbers default to 0.
        /// </summary>
        private uint m_BoxedNumber = 0; // nr. without job-specific nr. in production (eg. SW07344 instead of N0734404)
        private uint m_RepairNumber = 0; // nr. without degree revision in production (eg. N0734401 instead of N0734403)
        private string m_ShortName = "";
        private EnumArticleType m_Type = EnumArticleType.invalid;
        private Version m_FirmwareVersion = null;
        private Version m_ArticleVersion = null;

        public bool Display { get; set; } = true;

        public bool PublicNr { get; set; } = true;

        private SerializableDictionary<UInt32, string> m_Descriptions = new SerializableDictionary<uint, string>();
        private List<Page> m_PageList = new List<Page>();
        private int m_SpecialInfo = 0;

        /// <summary>
        /// Default constructor for serialisation
        /// </summary>
        public Article()
        {
            this.m_DeviceName = Resources.Text("txt_UninitializedDevice");
        }

        /// <summary>
        /// Stores the description under the current culture's LCID only. DeviceName stays null
        /// here, unlike with the parameterless constructor.
        /// </summary>
        public Article(uint number, EnumArticleType typ, string description)
        {
            uint lcid = (uint)CultureInfo.CurrentCulture.LCID;
            Number = number;
            ArticleType = typ;
            ShortName = string.Format("Article #{0}", number);
            if (string.IsNullOrEmpty(description))
            {
                description = "Internally created dummy article";
            }
            this.m_Descriptions = new SerializableDictionary<UInt32, string>();
            this.m_Descriptions.Add(lcid, description);
        }

        [JsonIgnore] [XmlIgnore] public string LastErrorMessage { get; set; }

        [JsonIgnore] [XmlIgnore] public Exception LastException { get; set; }

        /// <summary>
        /// Returns the value of <c>m_ArticleNumber.</c>
        /// </summary>
        /// <returns>An unsigned integer value.</returns>
        public virtual uint Number
        {
            get
            {
                return m_ArticleNumber;
            }

            set
            {
                m_ArticleNumber = value;
            }
        }

        /// <summary>
        /// Returns the value of <c>m_BoxedNumber.</c>
        /// </summary>
        /// <returns>An unsigned integer value.</returns>
        public uint BoxedNr
        {
            get
            {
                return m_BoxedNumber;
            }

            set
            {
                m_BoxedNumber = value;
            }
        }

        /// <summary>
        /// Returns the value of <c>m_RepairNumber.</c>
        /// </summary>
        /// <returns>An unsigned integer value.</returns>
        public uint RepairNr
        {
            get
            {
                return m_RepairNumber;
            }

            set
            {
                m_RepairNumber = value;
            }
        }

        /// <summary>
        /// Returns the value of <c>m_ShortName.</c>
        /// </summary>
        /// <returns>A string containing the short name.</returns>
        public string ShortName
        {
            get
            {
                return this.m_ShortName;
            }

            set
            {
                this.m_ShortName = value;
            }
        }

        /// <summary>
        /// Returns the value of <c>m_Type.</c>
        /// </summary>
        /// <returns>The <c>Article.EnumArticleType</c> type of the article.</returns>
        public EnumArticleType ArticleType
        {
            get
            {
                return this.m_Type;
            }

            set
            {
                this.m_Type = value;
            }
        }


        /// <summary>
        /// Identifies the device.
        /// </summary>
        private string m_DeviceName;
        /// <summary>
        /// Gets the device identifier (e.g. NQ150).
        /// </summary>
        /// <value>The device identifier.</value>
        /// <remarks>Is used for identification in development environment.</remarks>
        public string DeviceName
        {
            get { return m_DeviceName; }
            set { m_DeviceName = value; }
        }

        [JsonIgnore] [XmlIgnore] public System.Version FirmwareVersion
        {
            get
            {
                return this.m_FirmwareVersion;
            }

            set
            {
                this.m_FirmwareVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        /// <value>
        /// The firmware version string.
        /// </value>
        public string FirmwareVersionString
        {
            get
            {
                // Gives "0.0.0" when no firmware version is set, so the string is never null.
                return (null != this.m_FirmwareVersion) ? $"{this.m_FirmwareVersion.Major}.{this.m_FirmwareVersion.Minor}.{this.m_FirmwareVersion.Build}" : "0.0.0";
            }

            set
            {
                // System.Version parsing throws on null, on a single number and on non-numeric
                // text. At least "major.minor" is required.
                this.m_FirmwareVersion = new System.Version(value);
            }
        }

        [JsonIgnore] [XmlIgnore] public System.Version Version
        {
            get
            {
                // The getter fills in 1.0.0 on first read, so reading it changes the stored state.
                if (null == this.m_ArticleVersion)
                {
                    this.m_ArticleVersion = new System.Version(1, 0, 0);
                }

                return this.m_ArticleVersion;
            }

            set
            {
                this.m_ArticleVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the Version of the article.
        /// </summary>
        /// <value>The Version in string format (major.minor.build).</value>
        public string ArticleVersionString
        {
            get
            {
                // Always three parts. A stored Revision is not written out.
                return string.Format("{0}.{1}.{2}", Version.Major, Version.Minor, Version.Build);
            }

            set
            {
                m_ArticleVersion = new System.Version(value);
            }
        }

        /// <summary>
        /// Returns short a descriptions of the article.
        /// </summary>
        public SerializableDictionary<UInt32, string> Descriptions
        {
            get
            {
                return this.m_Descriptions;
            }

            set
            {
                this.m_Descriptions = value;
            }
        }

        [JsonIgnore] [XmlIgnore] public string Description
        {
            // Falls back to the first stored description when the current culture has none. Gives
            // " - " when there are no descriptions at all.
            get
            {
                if (this.m_Descriptions == null || this.m_Descriptions.Count == 0)
                {
                    return " - ";
                }

                uint key = (uint)CultureInfo.CurrentCulture.LCID;

                if (this.m_Descriptions.ContainsKey(key))
                {
                    return this.m_Descriptions[key];
                }
                else
                {
                    return this.m_Descriptions.Values.First();
                }
            }
            set
            {
                // Only replaces the text of an existing current-culture entry. It never adds one,
                // so on an empty dictionary or another culture the value is discarded.
                uint key = (uint)CultureInfo.CurrentCulture.LCID;
                if (null != this.m_Descriptions && 0 < this.m_Descriptions.Count)
                {
                    if (this.m_Descriptions.ContainsKey(key))
                    {
                        this.m_Descriptions[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of pages to read additional information.
        /// </summary>
        /// <returns>A list of <c>Page</c> type variables.</returns>
        public List<Page> PageList
        {
            get { return this.m_PageList; }
            set { this.m_PageList = value; }
        }

        /// <summary>
        /// Gets the info page DebugID if available.
        /// </summary>
        /// <returns>
        /// DebugID or 0.
        /// </returns>
        [XmlIgnore, JsonIgnore]
        public uint InfoPageDebugID
        {
            // Uses the first top-level page as the info page. Gives 0 when there are no pages.
            get
            {
                uint val = 0;
                if (null != this.m_PageList && 0 < this.m_PageList.Count)
                {
                    val = this.PageList[0].DebugID;
                }

                return val;
            }
        }

        /// <summary>
        /// Gets or sets special information encoded in an integer.
        /// </summary>
        /// <value>
        /// Encoded integer value.
        /// </value>
        public int SpecialInfo
        {
            get { return this.m_SpecialInfo; }
            set { this.m_SpecialInfo = value; }
        }

        /// <summary>
        /// Gets the Full Name.
        /// </summary>
        /// <returns>
        /// A String that represents the object (the actuel ToString()).
        /// </returns>
        [JsonIgnore]
        [XmlIgnore]
        public string Name
        {
            get
            {
                // Empty unless both a nonzero number and a short name exist. For example, 123 and
                // "NQ" give "123 - NQ".
                if (Number > 0 && !string.IsNullOrEmpty(ShortName))
                {
                    return Number.ToString() + " - " + ShortName;
                }

                return "";
            }
        }

        /// <summary>
        /// Records special actions. Derived classes use this for further actions.
        /// </summary>
        public virtual bool RecordActions(WriteActions recording)
        {
            return true;
        }

        /// <summary>
        /// Gets the full name (including identifier).
        /// </summary>
        /// <returns>
        /// A String that represents the object (the actuel ToString()).
        /// </returns>
        public override string ToString()
        {
            return m_ShortName;
        }

        /// <summary>
        /// Returns the base number for the article.
        /// </summary>
        /// <returns>
        /// The base number for the article.
        /// </returns>
        public virtual uint getBaseArticleNumber()
        {
            return Number;
        }

        /// <summary>
        /// Combination matrix.
        /// </summary>
        public static Combination CombinationMatrix = new Combination();

        /// <summary>
        /// Takes modified values from an article to an other.
        /// </summary>
        /// <remarks>
        /// This takes all modified values from modified pages. If the modified page from the arguments exists in the current article, the value is changed, otherwise it is skipped.
        /// </remarks>
        /// <param name="article">Article to take values from.</param>
        /// <returns>True if all modified values where correctly transfered to the current object.</returns>
        public bool TakeModifiedValuesFrom(Article article)
        {
            bool bError = false;
            try
            {
                bool bRet = true;
                List<DevicePage> targetPageList = new List<DevicePage>();
                List<DevicePage> sourcePageList = new List<DevicePage>();

                // If building either list fails, the loop stops, but copying continues with the
                // pages collected so far.
                foreach (Page root in PageList)
                {
                    if (!(bRet &= BuildDevicePageList(ref targetPageList, root)))
                    {
                        break;
                    }
                }

                foreach (Page root in article.PageList)
                {
                    if (!(bRet &= BuildDevicePageList(ref sourcePageList, root)))
                    {
                        break;
                    }
                }

                foreach (DevicePage source in sourcePageList)
                {
                    try
                    {
                        // Find takes the first equal page. Duplicate keys in the target list
                        // receive no value.
                        DevicePage dest = targetPageList.Find(item => item.Equals(source));
                        if (null != dest)
                        {
                            Debug.WriteLine($"  Copy to page ({source.ReferencedPage.Row:d2} / {source.ReferencedPage.Column:d2}), {source.VirtualCell_ID:d5}, Function {source.Function}, Layer {source.Layer}, '{source.ReferencedPage.Identifier}': Value = '{(null != source.ReferencedPage.ObjectValue ? source.ReferencedPage.ObjectValue.ToString() : "NULL")}'");
                            // The copy is driven by the source's HasBeenChanged flag, so unchanged
                            // source values are passed along with that flag.
                            if (dest.ReferencedPage.copyValueFrom(source.ReferencedPage, source.ReferencedPage.HasBeenChanged))
                            {
                            }
                        }
                        else
                        {
                            Debug.WriteLine($"  Not found: page ({source.ReferencedPage.Row:d2} / {source.ReferencedPage.Column:d2}), {source.VirtualCell_ID:d5}, Function {source.Function}, Layer {source.Layer}, '{source.ReferencedPage.Identifier}': Value = '{(null != source.ReferencedPage.ObjectValue ? source.ReferencedPage.ObjectValue.ToString() : "NULL")}'");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                bError = !bRet;
            }
            catch (Exception ex)
            {
                bError = true;
                // Message for a failure outside the per-page loop, for example when article is
                // null.
                string msg = string.Format("Failed to copy values from article '{0}' to '{1}'.\n{2}", article != null ? article.Number.ToString() : "NULL", Number, ex.ToString());
                LastErrorMessage = msg;
                Debug.WriteLine(msg);
            }

            return !bError;
        }

        /// <summary>
        /// Class generated for internal use to compare positions in the page table.
        /// </summary>
        /// <remarks>
        /// This class can be used to detect changed pages in different article types. It encapsulates the functions needed
        /// to compare different pages from different concepts.
        /// </remarks>
        public class DevicePage
        {
            /// <summary>
            /// The composite key used by Equals is VirtualCell_ID, Layer and Function.
            /// </summary>
            public int VirtualCell_ID = 0;
            public int Layer = -1;
            public int Function = -1;
            public Page ReferencedPage = null;

            public DevicePage(int ID, int layer, int function, Page page)
            {
                VirtualCell_ID = ID;
                Layer = layer;
                Function = function;
                ReferencedPage = page;
            }

            public override bool Equals(object o)
            {
                bool bRet = false;

                if (o is DevicePage)
                {
                    DevicePage dp = (DevicePage)o;
                    bRet = (VirtualCell_ID == dp.VirtualCell_ID && Layer == dp.Layer && Function == dp.Function);
                }

                return bRet;
            }
            /// <summary>
            /// Only the ID is hashed. This stays consistent with Equals, because equal pages always
            /// share the ID.
            /// </summary>
            public override int GetHashCode()
            {
                return VirtualCell_ID;
            }
        }

        /// <summary>
        /// Builds a list of available pages with considering layers.
        /// </summary>
        /// <param name="pageList">List the pages are added to.</param>
        /// <param name="root">Page.</param>
        internal bool BuildDevicePageList(ref List<DevicePage> pageList, Page root)
        {
            return BuildDevicePageList(ref pageList, root, -1);
        }

        /// <summary>
        /// Builds a list of available pages with considering layers.
        /// </summary>
        /// <param name="pageList">List the pages are added to.</param>
        /// <param name="root">Page.</param>
        /// <param name="layer">Layer number.</param>
        internal bool BuildDevicePageList(ref List<DevicePage> pageList, Page root, int layer)
        {
            // Recurses depth-first. It returns false on the first failing subtree or exception,
            // and the message is left in LastErrorMessage.
            bool bRet = false;
            try
            {
                bool bSucceeded = true;

                // A page with its own layer of 0 or more overrides the inherited one. Its children
                // inherit it in turn.
                if (0 <= root.Layer)
                {
                    layer = root.Layer;
                }

                // The page itself gets function -1. Pages inside function sublists get the sublist
                // index below.
                pageList.Add(new DevicePage(root.VirtualCell_ID, layer, -1, root));
                if (0 <= layer)
                {
                    Debug.WriteLine($"  Added page ({root.Row:d2} / {root.Column:d2}), {root.VirtualCell_ID:d5}, Layer {layer}, '{root.Identifier}': Value = '{(null != root.ObjectValue ? root.ObjectValue.ToString() : "NULL")}'");
                }
                else
                {
                    Debug.WriteLine($"  Added page ({root.Row:d2} / {root.Column:d2}), {root.VirtualCell_ID:d5}, '{root.Identifier}': Value = '{(null != root.ObjectValue ? root.ObjectValue.ToString() : "NULL")}'");
                }

                // Add functions
                if (root is list_pagetyp && ((list_pagetyp)root).HasSubLists)
                {
                    list_pagetyp lst = (list_pagetyp)root;
                    for (int i = 0; i < lst.SubLists.Count; i++)
                    {
                        foreach (Page p in lst.SubLists[i].SubPages)
                        {
                            // The sublist index is the function number, so the same cell in
                            // different functions stays distinct.
                            pageList.Add(new DevicePage(p.VirtualCell_ID, layer, i, p));
                            Debug.WriteLine($"  Added page ({p.Row:d2} / {p.Column:d2}), {p.VirtualCell_ID:d5}, Layer {layer}, Function {i} '{lst.SubLists[i].Identifier}', '{p.Identifier}': Value = '{(null != p.ObjectValue ? p.ObjectValue.ToString() : "NULL")}'");
                        }
                    }
                }

                foreach (Page page in root.PageList)
                {
                    if (!(bSucceeded &= BuildDevicePageList(ref pageList, page, layer)))
                    {
                        break;
                    }
                }

                bRet = bSucceeded;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(LastErrorMessage = string.Format("Failed to build page list.\n{0}", ex.ToString()));
            }

            return bRet;
        }

        /// <summary>
        /// Loops through all existing pages to set a reference to the info page.
        /// </summary>
        /// <returns></returns>
        public bool SetInfoPage()
        {
            // A null page list counts as success. Otherwise the loop stops at the first page that
            // fails.
            bool bResult = (null == PageList);
            if (!bResult)
            {
                bool bRet = true;
                foreach (Page pg in PageList)
                {
                    if (!(bRet &= pg.SetInfoPage()))
                    {
                        break;
                    }
                }

                bResult = bRet;
            }

            return bResult;
        }
    }
}
