/*
 * Models a device article built from a common part, an optional variant, card sockets, a keyed
 * option list and dummy options, and flattens them into article lists, number lists and page
 * lists. The Variant setter and the ArticleList getter keep the variant out of the option list,
 * and ArticleList can recover a variant from the options after loading. Option changes through the
 * Options setter, AddOption, RemoveOption and AddDefaultArticles raise EventArticleListChanged.
 * Default virtual options come from a fixed list of enum values. AddDefaultArticles adds or
 * removes them against Article.CombinationMatrix using the device's current base numbers.
 * ArticleFixDevice is produced from an existing device by an XML round-trip that renames the type
 * in the serialized text.
 */
using VelnefenLibrary;
using VelnefenLibrary.DataTypes.Articles;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using BRIBEVIO.Helper;

namespace PageTypeDefinition
{
    /// <summary>
    /// Aggregate device article: its own pages come first, followed by those of its common part,
    /// variant, socket cards and options, in that order, wherever lists are built.
    /// </summary>
    [Serializable()]
    public class ArticleDevice : Article, ISerializable
    {
        #region Properties
        /// <summary>
        /// Upper clamp used by the Sockets setter; the lower clamp there is 1.
        /// </summary>
        public static readonly byte MAX_SOCKET_COUNT = 6;

        /// <summary>
        /// Read by GetDefaultArticle, keyed by the enum value cast to uint; an entry is reused only
        /// while its FirmwareVersion equals the requested version.
        /// </summary>
        private static Dictionary<uint, Article> s_DefaultArticles { get; set; } = new Dictionary<uint, Article>();

        /// <summary>
        /// The invalid member (0) is what ArticleDevice_Constructor resets both measure and supply
        /// to.
        /// </summary>
        public enum EnumMeasure : int { invalid = 0, Heat = 1, Cold = 2, Flow = 3 }
        public enum EnumSupply : int { invalid = 0, Fix230V = 1, Multi1W = 2, Multi4W = 3, Battery = 4 }

        /// <summary>
        /// Supplies pages after the device's own in GetPageList and serves as socket 0 in
        /// GetSocketPageList; it is listed in ArticleBaseNumbers but not in ArticleList.
        /// </summary>
        public ArticleCommon Common { get; set; } = null;

        /// <summary>
        /// Slots are stored from index 0 while the Socket methods and Hints count sockets from 1; a
        /// null entry is an empty socket.
        /// </summary>
        public ArticleCard[] CardSlots { get; set; } = null;

        public ArticleSensor Sensor { get; set; }

        [XmlIgnore]
        public List<Page> m_PageListOld { get; protected set; } = null;  // Liste der Seiten

        protected EnumMeasure m_Measure { get; set; } = EnumMeasure.invalid;
        protected EnumSupply m_Supply { get; set; } = EnumSupply.invalid;

        /// <summary>
        /// Backing field for Variant; writing it directly, as the copy constructor does, skips the
        /// setter's type marking and option cleanup.
        /// </summary>
        protected ArticleVariant m_Variant { get; set; } = null;

        /// <summary>
        /// Keyed by option Number, so each number can be present at most once; the Options getter
        /// reorders the values.
        /// </summary>
        protected Dictionary<uint, ArticleOption> m_OptionList { get; set; } = new Dictionary<uint, ArticleOption>();

        /// <summary>
        /// Set by GetPageList, DumpPageList and RemoveOption; RemoveOption clears it first, the
        /// page methods only overwrite it on an exception.
        /// </summary>
        [XmlIgnore]
        public string LastErrorMessage { get; protected set; }

        /// <summary>
        /// Holds the exception caught in RemoveOption; reset to null at the start of each
        /// RemoveOption call.
        /// </summary>
        [XmlIgnore]
        public Exception LastException { get; protected set; }

        public static string LastErrorStatic { get; private set; }

        public static Exception LastExceptionStatic { get; private set; }

        [XmlIgnore]
        public string LastMessage { get; protected set; }

        public static string LastMessageStatic { get; private set; }

        /// <summary>
        /// Appended last in ArticleList, so they count for ArticleNumbers but are not part of
        /// Options, ArticleBaseNumbers or GetPageList.
        /// </summary>
        internal List<ArticleDummy> DummyOptions { get; set; } = new List<ArticleDummy>();

        /// <summary>
        /// Zero means no base number has been set; see BaseNumber for the fallback.
        /// </summary>
        protected uint m_BaseNumber { get; set; } = 0;

        /// <summary>
        /// Zero falls back to Number in both directions: the getter stores Number the first time it
        /// is read while unset, and the setter turns 0 into Number. Example: with m_BaseNumber 0
        /// and Number 4711, reading returns 4711 and keeps it even if Number later changes.
        /// </summary>
        public uint BaseNumber { get { return (0 < m_BaseNumber) ? (m_BaseNumber) : (m_BaseNumber = Number); } set { m_BaseNumber = value != 0 ? value : Number; } }

        public EnumMeasure Measure
        {
            get { return m_Measure; }
            set { m_Measure = value; }
        }

        public EnumSupply Supply
        {
            get { return m_Supply; }
            set { m_Supply = value; }
        }

        /// <summary>
        /// Assigning a variant marks it as type Variant and then removes any option with the same
        /// number, so the variant is not listed twice.
        /// </summary>
        public ArticleVariant Variant
        {
            get { return m_Variant; }
            set
            {
                m_Variant = value;
                if (m_Variant != null)
                {
                    m_Variant.ArticleType = EnumArticleType.Variant;
                }
                // Called for null too; with no variant it does nothing.
                RemoveVariantsFromOptions();
            }
        }

        /// <summary>
        /// Searched by SetVariant for a template matching the option number; a null list makes that
        /// lookup throw inside its try, and SetVariant then copies the option itself.
        /// </summary>
        protected List<ArticleVariant> AllVariants { get; set; } = null;

        /// <summary>
        /// Reports 0 when no slot array exists.
        /// </summary>
        public int Sockets
        {
            get { return CardSlots?.Length ?? 0; }
            set
            {
                // Clamps to 1..MAX_SOCKET_COUNT, e.g. 0 becomes 1 and 9 becomes 6; a new empty
                // array is created only when the length changes, so keeping the count keeps the
                // inserted cards and changing it drops all of them.
                Int32 n = Math.Min(Math.Max(1, value), MAX_SOCKET_COUNT);
                if (CardSlots == null || CardSlots.Length != n)
                {
                    CardSlots = new ArticleCard[n];
                }
            }
        }

        /// <summary>
        /// Returns a fresh array on every read, so callers that loop over it should read it once.
        /// </summary>
        public ArticleOption[] Options
        {
            // Orders the options in two groups: first those whose SpecialInfo has bit 0 set, then
            // all others, each group in dictionary order; the array is sized to the dictionary
            // count, so every slot is filled.
            get
            {
                ArticleOption[] options = new ArticleOption[m_OptionList.Count];
                List<ArticleOption> normal = new List<ArticleOption>();
                String nrs = "";
                Int32 index = 0;
                bool is1L = false;

                foreach (var option in m_OptionList)
                {
                    // Bit 0 test, e.g. SpecialInfo 3 gives 3 & 1 = 1 and goes to the first group,
                    // while SpecialInfo 2 gives 0 and is deferred to the second loop.
                    is1L = 0 < (option.Value.SpecialInfo & 1);

                    if (nrs.Length == 0)
                    {
                        if (!is1L)
                        {
                            nrs += option.Value.Number.ToString();
                        }
                    }
                    else
                    {
                        if (!is1L)
                        {
                            nrs += string.Format(", {0}", option.Value.Number.ToString());
                        }
                    }
                    if (is1L)    // 1L-Extra
                    {
                        options[index++] = option.Value;
                    }
                    else
                    {
                        normal.Add(option.Value);
                    }

                }
                foreach (var option in normal)
                {
                    if (nrs.Length == 0)
                    {
                        nrs += option.Number.ToString();
                    }
                    else
                    {
                        nrs += string.Format(", {0}", option.Number.ToString());
                    }
                    options[index++] = option;  // other Extras
                }
                return options;
            }
            // Replaces the dictionary before adding, so a duplicate Number in the value makes
            // Dictionary.Add throw with a partly filled list and no event raised; a null value
            // likewise throws after the old list is gone.
            set
            {
                m_OptionList = new Dictionary<uint, ArticleOption>();
                Debug.WriteLine("set ArticleDevice.Options");
                Debug.WriteLine(string.Format("Article {0} gets a new option list.", Number));
                foreach (var option in value)
                {
                    Debug.WriteLine(string.Format("  + {0}, {1}", option.Number, option.Description));
                    m_OptionList.Add(option.Number, option);
                }
                // Raised once after the whole list has been replaced, with null event arguments.
                EventArticleListChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Goes through ArticleList, so reading it can assign Variant as a side effect and also
        /// counts cards, the device itself and dummy options.
        /// </summary>
        [XmlIgnore]
        public List<uint> ArticleNumbers
        {
            get
            {
                List<uint> numbers = new List<uint>();
                foreach (var article in ArticleList)
                {
                    if (article != null)
                    {
                        numbers.Add(article.Number);
                    }
                }
                return numbers;
            }
        }

        /// <summary>
        /// Order is device, Common, Variant, each non-null card, then options in Options order;
        /// this is the list AddDefaultArticles passes to the combination matrix.
        /// </summary>
        [XmlIgnore]
        public List<uint> ArticleBaseNumbers
        {
            get
            {
                List<uint> numbers = new List<uint>();
                numbers.Add(getBaseArticleNumber());
                if (Common != null)
                {
                    numbers.Add(Common.getBaseArticleNumber());
                }
                if (Variant != null)
                {
                    numbers.Add(Variant.getBaseArticleNumber());
                }
                // With CardSlots null the comparison with a null length is false, so the loop is
                // skipped.
                for (int n = 0; n < CardSlots?.Length; n++)
                {
                    if (CardSlots[n] != null)
                    {
                        numbers.Add(CardSlots[n].getBaseArticleNumber());
                    }
                }
                var options = Options;
                for (int n = 0; n < options.Length; n++)
                {
                    numbers.Add(options[n].getBaseArticleNumber());
                }
                return numbers;
            }
        }

        /// <summary>
        /// Rebuilds and returns the same m_Articles instance on each read, so a list obtained
        /// earlier changes its contents on the next read.
        /// </summary>
        [XmlIgnore]
        public List<Article> ArticleList
        {
            // Order is device, variant, non-null cards, options other than the variant, then dummy
            // options.
            get
            {
                m_Articles.Clear();
                m_Articles.Add(this);
                if (Variant != null)
                {
                    m_Articles.Add(Variant);
                }
                else
                {
                    try
                    {
                        // When no variant is set, the first ArticleVariant among the options is
                        // taken; assigning it through the setter removes it from m_OptionList, so
                        // the later option loop does not add it again.
                        Variant = (ArticleVariant)Options.FirstOrDefault(option => option is ArticleVariant); // for deserialisiertes
                        if (Variant != null)
                        {
                            m_Articles.Add(Variant);
                        }
                    }
                    catch (Exception e)
                    { }
                }
                for (int n = 0; n < CardSlots?.Length; n++)
                {
                    if (CardSlots[n] != null)
                    {
                        m_Articles.Add(CardSlots[n]);
                    }
                }
                // Read once into a local because the getter builds a new array each time.
                var options = Options;
                for (int n = 0; n < options.Length; n++)
                {
                    // Skips an option carrying the variant's number; if Variant is still null, the
                    // first ArticleVariant met here becomes the variant after it has been added.
                    if (Variant == null || options[n].Number != Variant.Number)
                    {
                        m_Articles.Add(options[n]);
                        if (Variant == null && options[n] is ArticleVariant)
                        {
                            Variant = (ArticleVariant)options[n];
                        }
                    }
                }
                // A null DummyOptions makes the comparison false, so the loop is skipped.
                for (int n = 0; n < DummyOptions?.Count; n++)
                {
                    m_Articles.Add(DummyOptions[n]);
                }
                return m_Articles;
            }
        }

        /// <summary>
        /// Reusable buffer owned by ArticleList; cleared at the start of every read.
        /// </summary>
        protected List<Article> m_Articles { get; set; } = new List<Article>();

        /// <summary>
        /// Always raised with null event arguments, after the option list has changed.
        /// </summary>
        public event Event_ArticleListChanged EventArticleListChanged;
        public delegate void Event_ArticleListChanged(ArticleDevice device, EventArgs args);

        /// <summary>
        /// Invoked by formatters that honour OnDeserializedAttribute after the whole graph is
        /// loaded; XmlSerializer does not call it.
        /// </summary>
        [OnDeserialized()]
        internal void AfterDeserializingFinished(StreamingContext context)
        {
            // This method called after the deserialization completed.
            if (BaseNumber == 0)
            {
                BaseNumber = Number;
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion Properties

        #region Methods

        #region Constructors

        /// <summary>
        /// A new device is typed as Device, has invalid measure and supply, takes its base number
        /// from Number and gets two empty sockets.
        /// </summary>
        public ArticleDevice()
        {
            ArticleDevice_Constructor();
        }

        internal void ArticleDevice_Constructor()
        {
            ArticleType = EnumArticleType.Device;
            m_Measure = EnumMeasure.invalid;
            m_Supply = EnumSupply.invalid;
            // Goes through the setter, so the stored base number becomes the current Number.
            BaseNumber = 0;
            // CardSlots is still null here, so the setter allocates a two-slot array.
            Sockets = 2;    // maximum of 2 sockets for all Calecs (except ...)
        }

        /// <summary>
        /// Copies measure, supply, slots, variant, options and base number; the slot array and the
        /// option dictionary are assigned by reference, so both devices share them.
        /// ArticleDevice_Constructor is not run, so ArticleType is not set here.
        /// </summary>
        public ArticleDevice(ArticleDevice other)
        {
            m_Measure = other.m_Measure;
            m_Supply = other.m_Supply;
            CardSlots = other.CardSlots;
            m_Variant = other.m_Variant;
            m_OptionList = other.m_OptionList;
            BaseNumber = other.BaseNumber;
            // After sharing the array the lengths already match and nothing is reallocated; if the
            // other device had no array, its count of 0 is clamped to 1 and a new one-slot array
            // is created.
            Sockets = other.Sockets;
        }

        #endregion Constructors

        /// <summary>
        /// Fixed order: 1-liter extra, water medium, no calibration, then the variants from
        /// GetDefaultVariants.
        /// </summary>
        public static List<EnumVirtualArticles> GetDefaultArticles()
        {
            List<EnumVirtualArticles> articles = new List<EnumVirtualArticles>();
            articles.Add(EnumVirtualArticles.Extras_1Liter);
            articles.Add(EnumVirtualArticles.Medium_Wasser);
            articles.Add(EnumVirtualArticles.KeineKalibrierung);
            foreach (var article in GetDefaultVariants())
            {
                articles.Add(article);
            }
            return articles;
        }

        /// <summary>
        /// Each listed value has a case in GetDefaultArticle, so the result contains no null
        /// entries.
        /// </summary>
        public static List<Article> GetDefaultArticles(Version version)
        {
            List<EnumVirtualArticles> articles = GetDefaultArticles();
            List<Article> articleObjects = new List<Article>();
            foreach (var article in articles)
            {
                articleObjects.Add(GetDefaultArticle(article, version));
            }
            return articleObjects;
        }

        /// <summary>
        /// Volume variant first, then flow variant.
        /// </summary>
        public static List<EnumVirtualArticles> GetDefaultVariants()
        {
            List<EnumVirtualArticles> articles = new List<EnumVirtualArticles>();
            articles.Add(EnumVirtualArticles.Variante_Volumen);
            articles.Add(EnumVirtualArticles.Variante_Flow);
            return articles;
        }

        /// <summary>
        /// Uses the cache only when the stored article's firmware version matches; otherwise builds
        /// a new ArticleOption with Number set to the enum value, a category, the version and a
        /// localized short name that is also stored as the description under key 1031. Variants are
        /// built as ArticleOption with category Variant, not as ArticleVariant. An enum value
        /// without a case yields null.
        /// </summary>
        public static Article GetDefaultArticle(EnumVirtualArticles type, Version version)
        {
            Article article = null;
            ArticleOption _article = null;

            if (s_DefaultArticles.ContainsKey((uint)type) && s_DefaultArticles[(uint)type].FirmwareVersion == version)
            {
                article = s_DefaultArticles[(uint)type];
            }
            else
            {
                switch (type)
                {
                    case EnumVirtualArticles.Medium_Wasser:
                        _article = new ArticleOption();
                        _article.Category = ArticleOption.EnumCategoryOption.Medium;
                        _article.FirmwareVersion = version;
                        _article.Number = (uint)type;
                        _article.ShortName = Resources.Text("Medium_Water");
                        _article.Descriptions.Add(1031, Resources.Text("Medium_Water"));
                        break;

                    case EnumVirtualArticles.Extras_1Liter:
                        _article = new ArticleOption();
                        _article.Category = ArticleOption.EnumCategoryOption.AddOn1;
                        _article.FirmwareVersion = version;
                        _article.Number = (uint)type;
                        _article.ShortName = Resources.Text("Extra_ImpulseDefault");
                        _article.Descriptions.Add(1031, Resources.Text("Extra_ImpulseDefault"));
                        break;

                    case EnumVirtualArticles.Variante_Volumen:
                        _article = new ArticleOption();
                        _article.Category = ArticleOption.EnumCategoryOption.Variant;
                        _article.FirmwareVersion = version;
                        _article.Number = (uint)type;
                        _article.ShortName = Resources.Text("Variante_Volume");
                        _article.Descriptions.Add(1031, Resources.Text("Variante_Volume"));
                        break;

                    case EnumVirtualArticles.Variante_Flow:
                        _article = new ArticleOption();
                        _article.Category = ArticleOption.EnumCategoryOption.Variant;
                        _article.FirmwareVersion = version;
                        _article.Number = (uint)type;
                        _article.ShortName = Resources.Text("Variante_Flow");
                        _article.Descriptions.Add(1031, Resources.Text("Variante_Flow"));
                        break;

                    case EnumVirtualArticles.KeineKalibrierung:
                        _article = new ArticleOption();
                        _article.Category = ArticleOption.EnumCategoryOption.Verification;
                        _article.FirmwareVersion = version;
                        _article.Number = (uint)type;
                        _article.ShortName = Resources.Text("OptionNoVerification");
                        _article.Descriptions.Add(1031, Resources.Text("OptionNoVerification"));
                        break;

                    case EnumVirtualArticles.KeineEichung:
                        _article = new ArticleOption();
                        _article.Category = ArticleOption.EnumCategoryOption.Certification;
                        _article.FirmwareVersion = version;
                        _article.Number = (uint)type;
                        _article.ShortName = Resources.Text("OptionNoCertification");
                        _article.Descriptions.Add(1031, Resources.Text("OptionNoCertification"));
                        break;

                    default:
                        break;
                }
                article = _article;
            }
            return article;
        }

        /// <summary>
        /// Returns Number when no base number has been set.
        /// </summary>
        public override uint getBaseArticleNumber()
        {
            return BaseNumber;
        }

        /// <summary>
        /// The first entry is an empty string, followed by one line per slot counted from 1, e.g.
        /// two slots with the second empty give "", "Socket 1: 123, Name", "Socket 2:  - "; an
        /// exception is added to the list as text instead of being thrown.
        /// </summary>
        public override List<string> Hints()
        {
            var hintList = new List<string>();
            try
            {
                hintList.Add("");
                for (int n = 0; n < CardSlots?.Length; n++)
                {
                    hintList.Add(string.Format("Socket {0}: ", n + 1) + (CardSlots[n] != null ? CardSlots[n].Number.ToString() + ", " + CardSlots[n].ShortName : " - "));
                }
            }
            catch (Exception e)
            {
                hintList.Add(e.ToString());
            }
            return hintList;
        }

        /// <summary>
        /// Works only for a device with a nonzero Number that is not an ArticleCopyDevice and only
        /// while Article.CombinationMatrix is set. It skips defaults of category Variant. An
        /// allowed default is added when its category is still free and its number is not yet
        /// present, and a disallowed one is removed if present. The event is raised at most once,
        /// at the end.
        /// </summary>
        public void AddDefaultArticles()
        {
            bool changed = false;

            Debug.WriteLine(string.Format("Add default articles to device: {0} ({1})", ShortName, Number));
            if (0 < Number && !(this is ArticleCopyDevice))
            {
                List<Article> articles = GetDefaultArticles(FirmwareVersion);
                if (Article.CombinationMatrix != null)
                {
                    foreach (Article article in articles)
                    {
                        if (article is ArticleOption && ArticleOption.EnumCategoryOption.Variant != ((ArticleOption)article).Category)
                        {
                            ArticleOption option = (ArticleOption)article;
                            // ArticleBaseNumbers is recomputed on each pass, so a default added
                            // earlier in the loop affects the checks for later ones.
                            if (Article.CombinationMatrix.CanAdd(option.getBaseArticleNumber(), this.ArticleBaseNumbers))
                            {
                                if (Article.CombinationMatrix.NoArticleInThatCategorySelected(article.Number, ArticleBaseNumbers))
                                {
                                    // ArticleNumbers covers cards, dummies and the device itself
                                    // as well, so a number present anywhere in the device prevents
                                    // the add.
                                    if (!this.ArticleNumbers.Contains(option.Number))
                                    {
                                        // Adds directly to the dictionary rather than through
                                        // AddOption, so no event fires per item.
                                        m_OptionList.Add(option.Number, option);
                                        if (option is ArticleVariant && Variant == null)
                                        {
                                            Variant = ArticleVariant.DeepCopy(option, GetAvailableTypes());
                                        }
                                        changed = true;
                                        Debug.WriteLine(string.Format(" + default option: {0} ({1})", option.ShortName, option.Number));
                                    }
                                }
                            }
                            else
                            {
                                if (this.ArticleNumbers.Contains(option.Number))
                                {
                                    // Dictionary.Remove does not throw when the number only
                                    // belongs to a card or dummy and not to the option list.
                                    m_OptionList.Remove(option.Number);
                                    changed = true;
                                    Debug.WriteLine(string.Format(" - default option: {0} ({1})", option.ShortName, option.Number));
                                }
                            }
                        }
                    }
                }
            }
            if (changed)
            {
                EventArticleListChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Appends DevicePage entries through BuildDevicePageList for the device's own pages, then
        /// Common, Variant, each card and each option, stopping further calls after the first
        /// false. The return value only tells whether an exception occurred, so a false from
        /// BuildDevicePageList still ends in true. On an exception the list keeps whatever was
        /// built so far.
        /// </summary>
        public bool GetPageList(out List<DevicePage> allPages)
        {
            bool success = false;

            allPages = new List<DevicePage>();
            try
            {
                bool noproblem = true;
                foreach (Page page in PageList)
                {
                    if (noproblem)
                    {
                        noproblem = BuildDevicePageList(ref allPages, page);
                    }
                }

                if (noproblem)
                {
                    if (null != Common)
                    {
                        foreach (Page page in Common.PageList)
                        {
                            if (noproblem)
                            {
                                noproblem = BuildDevicePageList(ref allPages, page);
                            }
                        }
                    }
                }

                if (noproblem)
                {
                    if (null != Variant)
                    {
                        foreach (Page page in Variant.PageList)
                        {
                            if (noproblem)
                            {
                                noproblem = BuildDevicePageList(ref allPages, page);
                            }
                        }
                    }
                }

                if (noproblem && 0 < CardSlots?.Length)
                {
                    for (int n = 0; n < CardSlots.Length; n++)
                    {
                        if (CardSlots[n]?.PageList != null)
                        {
                            foreach (Page page in CardSlots[n].PageList)
                            {
                                if (noproblem)
                                {
                                    noproblem = BuildDevicePageList(ref allPages, page);
                                }
                            }
                        }
                    }
                }

                if (noproblem && null != Options && 0 < Options.Length)
                {
                    foreach (ArticleOption option in Options)
                    {
                        if (option != null && option.PageList != null)
                        {
                            foreach (Page page in option.PageList)
                            {
                                if (noproblem)
                                {
                                    noproblem = BuildDevicePageList(ref allPages, page);
                                }
                            }
                        }
                    }
                }
                success = true;
            }
            catch (Exception e)
            {
                LastErrorMessage = String.Format("Failed to get pages for device '{0}'.\n{1}", Number.ToString(), e.ToString());
                Debug.WriteLine(LastErrorMessage);
            }
            return success;
        }


        /// <summary>
        /// Writes a header with the serial number, the device name and the variant name ("?"
        /// without one), followed by one line per collected page. It returns false with an empty
        /// dump when GetPageList fails, and with the error text in the dump when an exception
        /// occurs.
        /// </summary>
        public bool DumpPageList(uint SN, out string dump)
        {
            bool success = false;

            dump = "";
            try
            {
                List<DevicePage> allPages = new List<DevicePage>();
                if (GetPageList(out allPages))
                {
                    dump = string.Format("SN : {0}, {1}, {2}\r\n", SN, Name, Variant != null ? Variant.Name : "?");
                    foreach (DevicePage hp in allPages)
                    {
                        Page referencedPage = hp.ReferencedPage;
                        // A negative Layer prints position, cell id and identifier only, e.g. row
                        // 3, column 7, cell 42 gives "[03/07], (00042), 'Id': Value = '...'".
                        if (hp.Layer < 0)
                        {
                            dump += string.Format("[{0:d2}/{1:d2}], ({2:d5}), '{3}': Value = '{4}'\r\n", referencedPage.Row, referencedPage.Column, hp.VirtualCell_ID, referencedPage.Identifier, referencedPage.ObjectValue != null ? referencedPage.ObjectValue.ToString() : "NULL");
                        }
                        else
                        {
                            // With a layer present, a negative Function prints the layer alone;
                            // otherwise both the layer and the function are printed.
                            if (hp.Function < 0)
                            {
                                dump += string.Format("[{0:d2}/{1:d2}], ({2:d5}), Layer {3}, '{4}': Value = '{5}'\r\n", referencedPage.Row, referencedPage.Column, hp.VirtualCell_ID, hp.Layer, referencedPage.Identifier, referencedPage.ObjectValue != null ? referencedPage.ObjectValue.ToString() : "NULL");
                            }
                            else
                            {
                                dump += string.Format("[{0:d2}/{1:d2}], ({2:d5}), Layer {3}, Function {4}, '{5}': Value = '{6}'\r\n", referencedPage.Row, referencedPage.Column, hp.VirtualCell_ID, hp.Layer, hp.Function, referencedPage.Identifier, referencedPage.ObjectValue != null ? referencedPage.ObjectValue.ToString() : "NULL");
                            }
                        }
                    }
                    success = true;
                }
            }
            catch (Exception e)
            {
                dump = LastErrorMessage = String.Format("Failed to dump values for device '{0}'.\n{1}", Number.ToString(), e.ToString());
                Debug.WriteLine(LastErrorMessage);
            }
            return success;
        }

        /// <summary>
        /// For a variant-category option, a deep copy is made: from the matching AllVariants
        /// template while no variant is set, otherwise from the option itself. The copy takes
        /// modified values from this device when both have pages and is then assigned to Variant.
        /// When no variant is set and the option is already an ArticleVariant, it is assigned as is
        /// and null is returned. Other options change nothing, and a null option throws inside the
        /// try and returns null.
        /// </summary>
        public ArticleVariant SetVariant(ArticleOption option)
        {
            ArticleVariant variant = null;
            try
            {
                if (Variant == null && option is ArticleVariant)
                {
                    // Bug aus 1.2.81  // Hier am Prüfstand ab 1.2.83                  ;)
                }
                else
                if (ArticleOption.EnumCategoryOption.Variant == option.Category)
                {
                    Article item = null;
                    if (Variant == null && option != null)
                    {
                        try
                        {
                            item = ArticleVariant.DeepCopy(AllVariants.Find(candidate => candidate.Number == option.Number), GetAvailableTypes());
                        }
                        catch (Exception e)
                        { }
                    }
                    variant = (item != null) ? (ArticleVariant)item : ArticleVariant.DeepCopy(option, GetAvailableTypes());
                    // Values are transferred only when both the new variant and this device have
                    // pages.
                    if (variant.PageList == null || variant.PageList.Count == 0)
                    {
                    }
                    else
                    {
                        if (PageList != null && 0 < PageList.Count)
                        {
                            variant.TakeModifiedValuesFrom(this);
                        }
                    }
                    option = variant;
                }

                if (option is ArticleVariant)
                {
                    Variant = (ArticleVariant)option;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
            return variant;
        }

        /// <summary>
        /// Raises the event even when SetVariant changed nothing.
        /// </summary>
        public void AddOption(ArticleVariant variant)
        {
            SetVariant(variant);
            EventArticleListChanged?.Invoke(this, null);
        }

        /// <summary>
        /// A number already in the list is ignored silently and raises no event.
        /// </summary>
        public void AddOption(ArticleOption option)
        {
            if (!m_OptionList.ContainsKey(option.Number))
            {
                m_OptionList.Add(option.Number, option);
                Debug.WriteLine(string.Format(" + option: {0} ({1})", option.ShortName, option.Number));
                EventArticleListChanged?.Invoke(this, null);
            }
        }

        public bool RemoveOption(ArticleOption option)
        {
            // A null option maps to number 0.
            return RemoveOption(option != null ? option.Number : 0, option?.ShortName);
        }

        /// <summary>
        /// On success it removes the entry, logs it and raises the event. A missing number leaves a
        /// message in LastErrorMessage, e.g. "Device 5 ('X') : Article number is &lt; 1, but
        /// m_OptionList does not contain this article!" for number 0. Exceptions go to
        /// LastException, and the result is then false.
        /// </summary>
        public bool RemoveOption(uint number, string shortName = null)
        {
            bool success = false;
            try
            {
                String LogText = " - option: ";
                LastErrorMessage = "";
                LastException = null;
                if (m_OptionList?.ContainsKey(number) ?? false)
                {
                    m_OptionList.Remove(number);
                    if (string.IsNullOrEmpty(shortName))
                    {
                        LogText += string.Format("{0}", number);
                    }
                    else
                    {
                        LogText += string.Format("{0} ({1})", shortName, number);
                    }
                    Debug.WriteLine(LogText);
                    EventArticleListChanged?.Invoke(this, null);
                    success = true;
                }
                else
                {
                    LastErrorMessage = string.Format("Device {0} ('{1}') : Article number is {2}", Number, Description, 1 > number ? "< 1" : "Ok");
                    if (m_OptionList == null)
                    {
                        LastErrorMessage += ", but m_OptionList is NULL";
                    }
                    else
                    {
                        LastErrorMessage += ", but m_OptionList does not contain this article";
                    }
                    LastErrorMessage += "!";
                }
            }
            catch (Exception e)
            {
                LastException = e;
            }
            return success;
        }

        /// <summary>
        /// Every pass rebuilds Options, because each removal changes the dictionary; the loop stops
        /// once no option with the variant's number remains, and exceptions are swallowed.
        /// </summary>
        public void RemoveVariantsFromOptions()
        {
            try
            {
                if (Variant != null)
                {
                    ArticleOption variant = null;
                    while ((variant = Options.FirstOrDefault(option => option.Number == Variant.Number)) != null)
                    {
                        RemoveOption(variant);
                    }
                }
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Socket numbers count from 1; 0, numbers past the slot count and a null slot array all
        /// return null.
        /// </summary>
        public ArticleCard Socket(int socketNumber)
        {
            ArticleCard card = null;
            if (0 < socketNumber && socketNumber <= CardSlots?.Length)
            {
                card = CardSlots[socketNumber - 1];
            }
            return card;
        }

        /// <summary>
        /// Returns false for an out-of-range socket number; it raises no event and does not check
        /// the card.
        /// </summary>
        public bool Socket(int socketNumber, ArticleCard card)
        {
            bool success = false;
            if (0 < socketNumber && socketNumber <= CardSlots?.Length)
            {
                CardSlots[socketNumber - 1] = card;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Socket 0 means the Common part; n ≥ 1 means card slot n. A negative number passes the
        /// length check and throws on the array index. The result is a new one-element list holding
        /// a new info_pagetyp built from the first page, and only when that page is an info_pagetyp
        /// with a non-null PageList; otherwise the result is null.
        /// </summary>
        public List<Page> GetSocketPageList(int socketNumber)
        {
            List<Page> socketPages = null;
            List<Page> pages = null;
            switch (socketNumber)
            {
                case 0:
                    {
                        pages = Common?.PageList;
                        break;
                    }
                default:
                    {
                        if (CardSlots?.Length >= socketNumber)
                        {
                            pages = CardSlots[socketNumber - 1]?.PageList;
                        }
                        break;
                    }
            }
            if (pages != null && 0 < pages.Count)
            {
                if (pages[0] is info_pagetyp)
                {
                    var card = (info_pagetyp)pages[0];
                    if (card.PageList != null)
                    {
                        info_pagetyp card_info = new info_pagetyp(card);
                        socketPages = new List<Page>() { card_info };
                    }
                }
            }

            return socketPages;
        }

        #endregion Methods

    }

    /// <summary>
    /// Device built from another device by XML round-trip, with its base number taken from the
    /// source.
    /// </summary>
    [Serializable()]
    public class ArticleFixDevice : ArticleDevice
    {
        public ArticleFixDevice() { Number = 0; }
        public ArticleFixDevice(uint articleNumber, ArticleDevice baseDevice)
        {
            Number = articleNumber;

            MessageBox.Show("How to copy base class part?", "Not implemented!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Serializes the original with the given types, replaces every occurrence of the text
        /// "ArticleDevice" in the XML, and deserializes the result as ArticleFixDevice. The
        /// replacement is plain text, so it also changes element names or values that contain it.
        /// Returns null when the XML does not contain that text.
        /// </summary>
        public static ArticleFixDevice DeepCopy(ArticleDevice original, Type[] possibleTypes)
        {
            ArticleFixDevice articleFixDevice = null;
            string xml = "";

            Debug.WriteLine(" --- XMLSerializer.SerializeToXml<ArticleDevice> ---");
            xml = XMLSerializer.SerializeToXml(original, possibleTypes, out _);
            if (xml.Contains("ArticleDevice"))     // this should only be true, when the original is an ArticleDevice
            {
                xml = xml.Replace("ArticleDevice", "ArticleFixDevice");
                Debug.WriteLine(" --- XMLSerializer.DeSerializeFromXml<ArticleFixDevice> ---");
                articleFixDevice = XMLSerializer.DeSerializeFromXml<ArticleFixDevice>(xml, possibleTypes);
                // Keeps the source's base number; if that is 0, the setter uses the copy's own
                // Number instead.
                articleFixDevice.BaseNumber = original.getBaseArticleNumber();
            }

            return articleFixDevice;
        }


        /// <summary>
        /// Deserializes with all types from Article.GetAvailableTypes rather than a caller-supplied
        /// list.
        /// </summary>
        public static ArticleFixDevice FromXML(string xml)
        {
            ArticleFixDevice articleTestDevice = null;

            Debug.WriteLine(" --- XMLSerializer.DeSerializeFromXml<ArticleFixDevice> ---");
            articleTestDevice = XMLSerializer.DeSerializeFromXml<ArticleFixDevice>(xml, Article.GetAvailableTypes());
            return articleTestDevice;
        }

        public override uint getBaseArticleNumber()
        {
            return BaseNumber;
        }
    }
}
