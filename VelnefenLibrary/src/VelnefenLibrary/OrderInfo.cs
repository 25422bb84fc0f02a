/*
 * Holds the details of one production order and builds them from a JSON object whose first
 * property, VALUES, contains string fields named by tag. CreateFromJson walks those fields and
 * maps each known tag to a property. It parses numbers and dates and translates code strings
 * through the Tag_Action and Tag_Distribution tables, returning null on any failure. Every
 * constructor ends in the copy constructor: a null source yields the defaults plus the static
 * error state left by the last CreateFromJson call. That is how OrderInfo(string) carries a failed
 * parse. ToString renders every field as aligned multi-line text.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace VelnefenLibrary
{
    public class OrderInfo
    {
        /// <summary>
        /// Name that the first property of the JSON root must have; the order fields sit inside its
        /// value.
        /// </summary>
        public const string Tag_00 = "VALUES";
        /// <summary>
        /// Field names expected inside VALUES; the switch in CreateFromJson matches them exactly
        /// and case-sensitively, and names it does not list are ignored.
        /// </summary>
        public const string Tag_01_PRO = "Z_CALIII_PRO_SM";
        public const string Tag_02_MPN = "Z_CALIII_MPN_SM";
        public const string Tag_03_SERNR = "OBJK_SERNR";
        public const string Tag_04_KDAUF = "AUFK_KDAUF";
        public const string Tag_05_AUFNR = "AUFK_AUFNR";
        public const string Tag_06_GSTRP = "AFKO_GSTRP";
        public const string Tag_07_GLTRP = "AFKO_GLTRP";
        public const string Tag_08_KUNNR = "VBAK_KUNNR";
        public const string Tag_09_NAME1 = "KNA1_NAME1";
        public const string Tag_10_STRAS = "KNA1_STRAS";
        public const string Tag_11_PSTLZ = "KNA1_PSTLZ";
        public const string Tag_12_ORT01 = "KNA1_ORT01";
        public const string Tag_13_LAND1 = "KNA1_LAND1";
        public const string Tag_14_SPRAS = "KNA1_SPRAS";
        public const string Tag_15_NAME1 = "ADRC_NAME1";
        public const string Tag_16_ADDR = "ADR6_SMTP_ADDR";
        public const string Tag_17_VTW = "Z_CALIII_VTW_SM";
        public const string Tag_18_CSTSM = "Z_CALIII_CST_SM";
        public const string Tag_19_ARTICLE = "Z_CALIII_CUSTOM";
        public const string Tag_20_VERSION = "Z_CALIII_PRK_SM";

        /// <summary>
        /// Error state of the most recent CreateFromJson call; it is static because the factory
        /// runs before any instance exists, and the copy constructor copies it into an instance
        /// built from null.
        /// </summary>
        public static string LastErrorMessageStatic { get; protected set; }
        public static Exception LastExceptionStatic { get; protected set; }

        /// <summary>
        /// Per-instance error state, filled only when the instance is constructed from a null
        /// source.
        /// </summary>
        public string LastErrorMessage { get; protected set; }
        public Exception LastException { get; protected set; }

        /// <summary>
        /// Without a source this defaults to Manufacturing, and it keeps that value when the JSON
        /// omits the tag or holds an unknown code.
        /// </summary>
        public EnumAction Action { get; set; }
        public string ScratchPad { get; set; }
        /// <summary>
        /// The three order identifiers below and CustomerNumber are parsed with UInt32.TryParse; a
        /// negative, fractional or too-large text such as "4294967296" makes the whole JSON parse
        /// fail.
        /// </summary>
        public uint SerialNumber { get; set; }
        public uint CustomerOrder { get; set; }
        public uint InternalOrder { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when the tag is absent; ToString then prints that minimal date.
        /// </summary>
        public DateTime ProductionStart { get; set; }
        public DateTime ProductionFinish { get; set; }
        public uint CustomerNumber { get; set; }
        public string CustomerName { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerZIP { get; set; }
        public string CustomerTown { get; set; }
        public string CustomerCountry { get; set; }
        public string CustomerLanguage { get; set; }
        public string SalesName { get; set; }
        public string SalesMail { get; set; }
        /// <summary>
        /// Defaults to CH without a source and keeps it when the JSON code is absent or not in
        /// Tag_Distribution.
        /// </summary>
        public EnumDistribution Distribution { get; set; }
        public string CustomerArticleNumber { get; set; }
        public string CustomerArticleName { get; set; }

        /// <summary>
        /// Passes null to the copy constructor, which applies the defaults.
        /// </summary>
        public OrderInfo() : this((OrderInfo)null)
        {

        }

        /// <summary>
        /// CreateFromJson runs before the copy constructor body, so on failure it returns null and
        /// the new instance gets the defaults plus the static error state that the failed parse
        /// just set.
        /// </summary>
        public OrderInfo(string json) : this(CreateFromJson(json))
        {

        }

        public OrderInfo(OrderInfo other)
        {
            if (!ReferenceEquals(this, other))
            {
                // Copies every data property; the values are strings, DateTimes, enums and uints,
                // so the copy shares nothing mutable with the source, and the source's error state
                // is not copied.
                if (null != other)
                {
                    Action = other.Action;
                    ScratchPad = other.ScratchPad;
                    SerialNumber = other.SerialNumber;
                    CustomerOrder = other.CustomerOrder;
                    InternalOrder = other.InternalOrder;
                    ProductionStart = other.ProductionStart;
                    ProductionFinish = other.ProductionFinish;
                    CustomerNumber = other.CustomerNumber;
                    CustomerName = other.CustomerName;
                    CustomerStreet = other.CustomerStreet;
                    CustomerZIP = other.CustomerZIP;
                    CustomerTown = other.CustomerTown;
                    CustomerCountry = other.CustomerCountry;
                    CustomerLanguage = other.CustomerLanguage;
                    SalesName = other.SalesName;
                    SalesMail = other.SalesMail;
                    Distribution = other.Distribution;
                    CustomerArticleNumber = other.CustomerArticleNumber;
                    CustomerArticleName = other.CustomerArticleName;
                }
                else
                {
                    // Without a source, the instance takes whatever error state the last
                    // CreateFromJson call left in the statics.
                    LastErrorMessage = LastErrorMessageStatic;
                    LastException = LastExceptionStatic;
                    Action = EnumAction.Manufacturing;
                    Distribution = EnumDistribution.CH;
                    CustomerArticleNumber = "";
                    // The default article number is empty and the default article name is fixed;
                    // JSON tags 18 and 19 override them.
                    CustomerArticleName = "Velnefen ST III";
                }
            }
        } // OrderInfo

        /// <summary>
        /// Returns a populated OrderInfo, or null when the first root property is not VALUES, its
        /// value is null, a numeric or date field fails to parse, or an exception occurs. Example:
        /// {"VALUES":{"OBJK_SERNR":"123","Z_CALIII_VTW_SM":"30"}} gives SerialNumber 123 and
        /// Distribution DE, with every other field at its default.
        /// </summary>
        public static OrderInfo CreateFromJson(string json)
        {
            OrderInfo outResult = null;

            try
            {
                // The statics are cleared on each call so they describe only this call; a field
                // that fails to parse leaves them empty, and only thrown exceptions are recorded.
                LastErrorMessageStatic = "";
                LastExceptionStatic = null;

                bool success = true;
                // JObject.Parse throws on malformed text or a root that is not an object; the
                // catch records that and the method returns null.
                JObject o = JObject.Parse(json);

                // Only the first property is inspected, so VALUES must come first; for a top-level
                // property, Path is just its name.
                JToken tToken = o.First;
                if ((null != tToken) && tToken.Path.Equals(Tag_00))
                {
                    OrderInfo order = null;
                    JToken vToken = tToken.First;
                    Debug.WriteLine($"Token : {vToken.Path}");
                    if (null != vToken)
                    {
                        Debug.WriteLine( $"{vToken.Path} : {vToken}");

                        // Starting from a default instance means that absent tags keep their
                        // default values.
                        order = new OrderInfo();
                        // Iterating the VALUES object yields its properties in document order.
                        foreach (JToken eToken in vToken)
                        {
                            if (eToken is JProperty p)
                            {
                                // Each value is read as a string; a nested object or array here
                                // throws, which aborts the whole parse through the catch.
                                string val = p.Value.Value<string>();
                                uint uiVal = 0;
                                DateTime dtVal = DateTime.MinValue;

                                switch (p.Name)
                                {
                                    case Tag_01_PRO:
                                        // Looks up the code in Tag_Action; for example "090_4"
                                        // gives Recalibration, while an unknown code leaves Action
                                        // unchanged without failing the parse.
                                        var action = Tag_Action.Cast<Tuple<string, EnumAction>>().Where(item => item.Item1.Equals(val));
                                        if (action?.Any() ?? false)
                                        {
                                            Tuple<string, EnumAction> tuple = action?.First();
                                            order.Action = tuple.Item2;
                                        }
                                        break;
                                    case Tag_02_MPN:
                                        order.ScratchPad = val;
                                        break;
                                    case Tag_03_SERNR:
                                        // A failed parse stores 0 and sets success to false, but
                                        // the loop then stops and the whole order is dropped.
                                        success = UInt32.TryParse(val, out uiVal);
                                        order.SerialNumber = uiVal;
                                        break;
                                    case Tag_04_KDAUF:
                                        success = UInt32.TryParse(val, out uiVal);
                                        order.CustomerOrder = uiVal;
                                        break;
                                    case Tag_05_AUFNR:
                                        success = UInt32.TryParse(val, out uiVal);
                                        order.InternalOrder = uiVal;
                                        break;
                                    case Tag_06_GSTRP:
                                        // DateTime.TryParse uses the current culture, so which
                                        // date formats are accepted depends on the machine's
                                        // settings.
                                        success = DateTime.TryParse(val, out dtVal);
                                        order.ProductionStart = success ? dtVal : DateTime.MinValue;
                                        break;
                                    case Tag_07_GLTRP:
                                        success = DateTime.TryParse(val, out dtVal);
                                        order.ProductionFinish = success ? dtVal : DateTime.MinValue;
                                        break;
                                    case Tag_08_KUNNR:
                                        success = UInt32.TryParse(val, out uiVal);
                                        order.CustomerNumber = uiVal;
                                        break;
                                    case Tag_09_NAME1:
                                        order.CustomerName = val;
                                        break;
                                    case Tag_10_STRAS:
                                        order.CustomerStreet = val;
                                        break;
                                    case Tag_11_PSTLZ:
                                        order.CustomerZIP = val;
                                        break;
                                    case Tag_12_ORT01:
                                        order.CustomerTown = val;
                                        break;
                                    case Tag_13_LAND1:
                                        order.CustomerCountry = val;
                                        break;
                                    case Tag_14_SPRAS:
                                        order.CustomerLanguage = val;
                                        break;
                                    case Tag_15_NAME1:
                                        order.SalesName = val;
                                        break;
                                    case Tag_16_ADDR:
                                        order.SalesMail = val;
                                        break;
                                    case Tag_17_VTW:
                                        var dist = Tag_Distribution.Cast<Tuple<string, EnumDistribution>>().Where(item => item.Item1.Equals(val));
                                        if (dist?.Any() ?? false)
                                        {
                                            Tuple<string, EnumDistribution> tuple = dist?.First();
                                            order.Distribution = tuple.Item2;
                                        }
                                        break;
                                    case Tag_18_CSTSM:
                                        order.CustomerArticleNumber = val;
                                        break;
                                    case Tag_19_ARTICLE:
                                        order.CustomerArticleName = val;
                                        break;
                                }
                            }

                            // Stops at the first field that failed to parse; success changes only
                            // in the numeric and date cases, so text fields cannot trigger this.
                            if (!success) break;
                        }
                    }

                    // Also reached with order still null when VALUES has no value, which gives a
                    // null result.
                    if (success)
                    {
                        outResult = order;
                    }
                }
            }
            catch (Exception ex)
            {
                LastExceptionStatic = ex;
            }

            return outResult;
        } // CreateFromJson

        /// <summary>
        /// Produces one right-aligned label per line, separated by \n with no trailing newline;
        /// dates use the culture's short date format.
        /// </summary>
        public override string ToString()
        {
            string outResult = "";

            outResult += $"       Ordered Action = {Action}\n";
            outResult += $" Device Serial Number = {SerialNumber}\n";
            outResult += $"       Customer Order = {CustomerOrder}\n";
            outResult += $"       Internal Order = {InternalOrder}\n";
            outResult += $"           Scratchpad = {ScratchPad}\n";
            outResult += $"     Production Start = {ProductionStart.ToShortDateString()}\n";
            outResult += $"    Production Finish = {ProductionFinish.ToShortDateString()}\n";
            outResult += $"      Customer Number = {CustomerNumber}\n";
            outResult += $"        Customer Name = {CustomerName}\n";
            outResult += $"      Customer Street = {CustomerStreet}\n";
            outResult += $"         Customer ZIP = {CustomerZIP}\n";
            outResult += $"        Customer Town = {CustomerTown}\n";
            outResult += $"     Customer Country = {CustomerCountry}\n";
            outResult += $"    Customer Language = {CustomerLanguage}\n";
            outResult += $"           Sales Name = {SalesName}\n";
            outResult += $"           Sales Mail = {SalesMail}\n";
            outResult += $" Distribution Channel = {Distribution}\n";
            outResult += $"     Customer Article = {CustomerArticleName}\n";
            outResult += $" Customer Article Nr. = {CustomerArticleNumber}";

            return outResult;
        } // ToString

        /// <summary>
        /// Maps the production codes of Tag_01_PRO to actions; the first entry with an equal code
        /// wins.
        /// </summary>
        public static readonly Tuple<string, EnumAction>[] Tag_Action = new Tuple<string, EnumAction>[]
        {
            new Tuple<string, EnumAction>("090_1", EnumAction.Manufacturing),
            new Tuple<string, EnumAction>("090_2", EnumAction.Replacement),
            new Tuple<string, EnumAction>("090_3", EnumAction.Reprogramming),
            new Tuple<string, EnumAction>("090_4", EnumAction.Recalibration),
            new Tuple<string, EnumAction>("090_5", EnumAction.Repair)
        };

        /// <summary>
        /// Maps the distribution codes of Tag_17_VTW; strings are compared exactly, so "030" would
        /// not match "30".
        /// </summary>
        public static readonly Tuple<string, EnumDistribution>[] Tag_Distribution = new Tuple<string, EnumDistribution>[]
        {
            new Tuple<string, EnumDistribution>("0", EnumDistribution.CH),
            new Tuple<string, EnumDistribution>("30", EnumDistribution.DE),
            new Tuple<string, EnumDistribution>("20", EnumDistribution.Export)
        };

        /// <summary>
        /// Explicit values pin each member's integer, so reordering members does not change it.
        /// </summary>
        public enum EnumAction : int
        {
            Manufacturing = 0,
            Replacement = 1,
            Reprogramming = 2,
            Recalibration = 3,
            Repair = 4,
        }

        public enum EnumDistribution : int
        {
            CH = 0,
            DE = 1,
            Export = 2,
        }
    } // OrderInfo
} // namespace
