/*
 * Plain data classes describe a device configuration export. With default Newtonsoft.Json
 * settings, their lowercase property names become the JSON keys, and members marked JsonIgnore are
 * derived read-only views that are not written. VelnefenST3Config is the root object: it nests
 * customer, device details, command entries, firmware and software versions, socket slots and
 * temperature limits. It fills several fields from the running machine and assemblies when an
 * instance is created. The command classes share value, type and key from DrareVianfig, and each
 * adds either a command string or a cell position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Globalization;
using Newtonsoft.Json;

namespace PageTypeDefinition
{
    public class DrareVianfig
    {
        public string value { get; set; }
        public string type { get; set; }
        public string key { get; set; }
    }

    /// <summary>
    /// Has the same members as VelnefenExternalApp, since both add only command to the shared base.
    /// </summary>
    public class DrareVianfigFunc : DrareVianfig
    {
        public string command { get; set; }
    }

    public class VelnefenExternalApp : DrareVianfig
    {
        public string command { get; set; }
    }

    public class DrareVianfigCell : DrareVianfig
    {
        public int row { get; set; }
        public int col { get; set; }
    }

    public class VelnefenSocket
    {
        public string name { get; set; }
        public string comment { get; set; }
        public string type { get; set; }
        public string article_number { get; set; }
    }

    public class ArticleDetails
    {
        /// <summary>
        /// Chains to the one-argument constructor, so an unset name reads "not defined" instead of
        /// null, while article stays null.
        /// </summary>
        public ArticleDetails() : this("not defined")
        {
        }

        public ArticleDetails(string t)
        {
            name = t;
        }

        public string name { get; set; }
        public string article { get; set; }
    }

    public class VelnefenDetails
    {
        public VelnefenDetails()
        {
        }

        public VelnefenDetails(string typeArticle, string typeName)
        {
            // The parameterless ArticleDetails constructor runs first, and the initializer then
            // replaces its "not defined" name with typeName.
            variant = new ArticleDetails() { article = typeArticle, name = typeName };
        }

        public string model { get; set; }
        public string function { get; set; }
        public string article { get; set; }
        public string device { get; set; }
        public ArticleDetails variant { get; set; }
        public string options { get; set; }
        public string article_numbers { get; set; }
        public string scratch_pad { get; set; }
    }

    public class Firmware
    {
        public string version { get; set; } = "";
    }

    public class Software
    {
        public string version { get; set; } = "";
    }

    public class TemperatureRange
    {
        public string min { get; set; } = "";
        public string max { get; set; } = "";
    }

    public class Temperature
    {
        public string side { get; set; } = "";

        public Temperature()
        {
        }

        /// <summary>
        /// Runs the two-argument constructor first to set probe and side, then adds both ranges.
        /// With the two-argument form alone, absolute and diff remain null, and the parameterless
        /// form also leaves probe null.
        /// </summary>
        public Temperature(string[] sensors, string mountingSide, string minAbsolute, string maxAbsolute, string minDiff, string maxDiff) : this(sensors, mountingSide)
        {
            absolute = new TemperatureRange() { min = minAbsolute, max = maxAbsolute };
            diff = new TemperatureRange() { min = minDiff, max = maxDiff };
        }

        public Temperature(string[] sensors, string mountingSide)
        {
            probe = sensors;
            side = mountingSide;
        }

        public string[] probe { get; set; }
        public TemperatureRange absolute { get; set; }
        public TemperatureRange diff { get; set; }
    }

    public class Customer
    {
        public uint sap_id { get; set; }
        public string name { get; set; }
        public string street { get; set; }
        public string zip { get; set; }
        public string town { get; set; }
        public string country { get; set; }
        public string language { get; set; }
    }

    public class VelnefenST3Config
    {
        /// <summary>
        /// Initializers run for each new instance, so id, date and the version fields record the
        /// host, clock and assemblies at construction time, not when the JSON is written.
        /// </summary>
        public string id { get; set; } = System.Net.Dns.GetHostName();
        /// <summary>
        /// If there is no entry assembly, the whole ?. chain yields null, which concatenates as
        /// empty, leaving only the prefix text.
        /// </summary>
        public string id_dev_comment { get; set; } = "Export from VelnefenWin " + Assembly.GetEntryAssembly()?.GetName().Version.ToString(4);
        public string type { get; set; } = "configuration_export";
        public string serial_number { get; set; } = "";
        public string order_number { get; set; } = "";
        public string customer_order_number { get; set; } = "";
        public string product_code { get; set; } = "";
        public string ordered_action { get; set; } = "";
        public string customer_article_nr { get; set; } = "";
        public string customer_article_name { get; set; } = "";

        [JsonIgnore] public string FileName { get; set; }

        /// <summary>
        /// Throws if velnefen was set to null. Null parts show as empty text, e.g. "123 A B".
        /// </summary>
        [JsonIgnore] public string Description => this.velnefen.article + " " + this.velnefen.model + " " + this.velnefen.function;

        [JsonIgnore] public string SerialNumber => this.serial_number;

        [JsonIgnore] public string CustomerOrder => this.customer_order_number;

        [JsonIgnore] public string ProductCode => this.product_code;

        [JsonIgnore] public string Date => this.date;

        [JsonIgnore] public System.Collections.Generic.List<UInt32> Certifications
        {
            get
            {
                System.Collections.Generic.List<UInt32> velnefenSt3Certs = null;
                // Null or empty certification returns null rather than an empty list, so callers
                // must check for it. Brackets become spaces and the rest splits on commas.
                // UInt32.TryParse's default style accepts surrounding whitespace and drops pieces
                // that fail, so "[12, x,34]" gives 12 and 34.
                if (!String.IsNullOrEmpty(this.certification))
                {
                    string[] splitted = this.certification.Replace('[', ' ').Replace(']', ' ').Split(',');
                    velnefenSt3Certs = new System.Collections.Generic.List<UInt32>();
                    foreach (var oneCert in splitted)
                    {
                        UInt32 val;
                        if (UInt32.TryParse(oneCert, out val))
                        {
                            velnefenSt3Certs.Add(val);
                        }
                    }
                }

                return velnefenSt3Certs;
            }
        }

        /// <summary>
        /// The "s" format with invariant culture gives a sortable local timestamp shaped
        /// yyyy-MM-ddTHH:mm:ss, with no zone offset.
        /// </summary>
        public string date { get; set; } = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
        public bool status { get; set; } = true;
        public Customer customer { get; set; } = new Customer();
        public VelnefenDetails velnefen { get; set; } = new VelnefenDetails();
        /// <summary>
        /// The list is typed as the base class. On writing, Newtonsoft uses each item's runtime
        /// type, so command, row and col of derived entries also appear.
        /// </summary>
        public List<DrareVianfig> commands { get; set; } = new List<DrareVianfig>();
        public Firmware firmware { get; set; } = new Firmware();
        public Software calecwin { get; set; } = new Software() { version = Assembly.GetExecutingAssembly().GetName().Version.ToString() };
        public string certificate { get; set; } = "";
        public string certification { get; set; } = "";
        public string volume_per_pulse { get; set; } = "";
        public string energy_unit { get; set; } = "";
        public string fluid { get; set; } = "";
        /// <summary>
        /// Holds six slots by default. The int constructor replaces this array after the
        /// initializer has run.
        /// </summary>
        public VelnefenSocket[] socket { get; set; } = new VelnefenSocket[] {
            new VelnefenSocket () { name = "socket#1", comment = "right side"},
            new VelnefenSocket() { name = "socket#2", comment = "left side"},
            new VelnefenSocket() { name = "socket#3", comment = "Extender 1"},
            new VelnefenSocket() { name = "socket#4", comment = "Extender 2"},
            new VelnefenSocket() { name = "socket#5", comment = "Extender 3"},
            new VelnefenSocket() { name = "socket#6", comment = "Extender 4"},};
        public Temperature temperature { get; set; }

        public VelnefenST3Config(int socketCount)
        {
            // Clamps the slot count to at most ArticleDevice.MAX_SOCKET_COUNT and then to at least
            // 2, with the lower bound applied last. For example, 0 gives 2, and 5 gives 5 when the
            // maximum allows it.
            int count = Math.Max(Math.Min(ArticleDevice.MAX_SOCKET_COUNT, socketCount), 2);

            this.socket = new VelnefenSocket[count];

            this.socket[0] = new VelnefenSocket() { name = "socket#1", comment = "right side" };
            this.socket[1] = new VelnefenSocket() { name = "socket#2", comment = "left side" };

            // Slots from index 2 are named socket#3 upward and commented extender 1 upward. For
            // count 5 that makes socket#3 to socket#5 with extender 1 to 3, written in lowercase,
            // unlike the default array's comments.
            for (int n = 2; n < count; n++)
            {
                this.socket[n] = new VelnefenSocket() { name = string.Format("socket#{0}", n + 1), comment = string.Format("extender {0}", n - 1) };
            }
        }
    }
}
