/*
 * Decodes an 11-place product key, made of one revision character and ten option characters,
 * against fixed code tables for each place, and reads such a key out of a JSON payload. A static
 * initializer builds the shared tables once. KeyCatalog gives each place its tag name, default
 * character, position and character encoding, while the static KeyInfo properties hold the article
 * enum value and display text for each place. Initialize brings a 10- or 11-character text into
 * the 11-character form and passes it to RevisionA, which resolves every attribute, collects the
 * matches in Value, records errors for each place and fills the two module slots. GetModel and
 * Articles decode straight from Code, whereas GetFunction and GetSensors first look in Value, so
 * they depend on Initialize having run.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ProductKey
{
    /// <summary>
    /// Revision-A layout of the product key. The static tables are shared by every instance, while
    /// members not declared here, such as Code, Value, Slots, Length and LastErrorMessage, come
    /// from ProductKeySAP and hold the state of each instance.
    /// </summary>
    public class ProductKeySAP10 : ProductKeySAP
    {
        /// <summary>
        /// Names the eleven places in key order. Their implicit values 0 to 10 match the Place
        /// numbers given in KeyCatalog, with Conformity at 10, which equals LENGTH.
        /// </summary>
        public enum EnumPlace { Revision, Model, Function, TemperatureSensor, InstallationSide, Socket1, Socket2, HeatCarrier, CalculatorType, Parameterization, Conformity }

        /// <summary>
        /// Number of characters without the leading revision letter. A text of this length gets 'A'
        /// prepended, so the full code has LENGTH + 1 = 11 characters and the index of the last
        /// place equals LENGTH.
        /// </summary>
        public const int LENGTH = 10;
        /// <summary>
        /// Revision letter reported by a new instance; the constructors and Initialize use the
        /// literal 'A' for the same role when the text carries no revision character.
        /// </summary>
        public const char REVISION = 'A';

        /// <summary>
        /// Returns the static catalog itself rather than a copy, so any change a caller makes to
        /// the dictionary is seen by every instance of this class.
        /// </summary>
        public override System.Collections.Generic.Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> GetKeyCatalog()
        {
            // KeyCatalog is assigned by InitialiseStatic during static initialisation of the type,
            // so it is filled before this can be reached through an instance.
            return KeyCatalog;
        }

        /// <summary>
        /// Builds a new dictionary on each call that maps an external tag name to its key place,
        /// covering all eleven places including the optional revision; for example
        /// "Z_CALIII_TEM_SM" resolves to TemperatureSensor.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, KeyInfo.EnumProductKeyPlaces> MappedKeys()
        {
            // The collection initializer calls Add, which throws on a repeated key, so each Tag_
            // field must keep a distinct value.
            System.Collections.Generic.Dictionary<string, KeyInfo.EnumProductKeyPlaces> d = new System.Collections.Generic.Dictionary<string, KeyInfo.EnumProductKeyPlaces>
                        {
                            { Tag_00_VER, KeyInfo.EnumProductKeyPlaces.Revision }, // Revision
                            { Tag_01_MOD, KeyInfo.EnumProductKeyPlaces.Model }, // Mdel
                            { Tag_02_FUN, KeyInfo.EnumProductKeyPlaces.Function }, // Function
                            { Tag_03_TEM, KeyInfo.EnumProductKeyPlaces.TemperatureSensor }, // Temperature Sensor
                            { Tag_04_INS, KeyInfo.EnumProductKeyPlaces.InstallationSide }, // Installation Site
                            { Tag_05_OP1, KeyInfo.EnumProductKeyPlaces.Socket1 }, // Socket 1
                            { Tag_06_OP2, KeyInfo.EnumProductKeyPlaces.Socket2 }, // Socket 2
                            { Tag_07_HEA, KeyInfo.EnumProductKeyPlaces.HeatCarrier }, // Medium
                            { Tag_08_CAL, KeyInfo.EnumProductKeyPlaces.CalculatorType }, // Type
                            { Tag_09_PAR, KeyInfo.EnumProductKeyPlaces.Parameterization }, // Parameterization
                            { Tag_10_CON, KeyInfo.EnumProductKeyPlaces.Conformity } // Conformity
                        };
            return d;
        }

        /// <summary>
        /// The tags serve both as KeyCode.Name in KeyCatalog and as keys in MappedKeys. As static
        /// field initializers they must stay declared above INITIALIZED, because C# runs static
        /// initializers in text order and InitialiseStatic reads these values.
        /// </summary>
        public static readonly string Tag_00_VER = "Z_CALIII_VER_SM"; // Revision
        public static readonly string Tag_01_MOD = "Z_CALIII_MOD_SM"; // Mdel
        public static readonly string Tag_02_FUN = "Z_CALIII_FUN_SM"; // Function
        public static readonly string Tag_03_TEM = "Z_CALIII_TEM_SM"; // Temperature Sensor
        public static readonly string Tag_04_INS = "Z_CALIII_INS_SM"; // Installation Site
        public static readonly string Tag_05_OP1 = "Z_CALIII_OP1_SM"; // Socket 1
        public static readonly string Tag_06_OP2 = "Z_CALIII_OP2_SM"; // Socket 2
        public static readonly string Tag_07_HEA = "Z_CALIII_HEA_SM"; // Medium
        public static readonly string Tag_08_CAL = "Z_CALIII_CAL_SM"; // Type
        public static readonly string Tag_09_PAR = "Z_CALIII_PAR_SM"; // Parameterization
        public static readonly string Tag_10_CON = "Z_CALIII_CON_SM"; // Conformity

        /// <summary>
        /// Property name looked up inside the "VALUES" object by GetKeyFromJson.
        /// </summary>
        public static readonly string TOKEN_PRODUCT_KEY = "VC_PROD_KEY";


        /// <summary>
        /// Static KeyInfo tables, one for each place or group of places, each pairing the character
        /// text found at its Place with an article enum value and display text. In this class they
        /// are set only by InitialiseStatic.
        /// </summary>
        public static KeyInfo KeyRevision { get; protected set; }
        /// <summary>
        /// Covers places 1 and 2 together (Length 2), so its entries are two-character codes such
        /// as "2B" that combine the model digit with the function letter.
        /// </summary>
        public static KeyInfo ModelFunction { get; protected set; }

        /// <summary>
        /// Single-place view of place 1. Attributes, Articles and RevisionA use ModelFunction
        /// instead, and every entry in this table carries EnumArticles.Undefined.
        /// </summary>
        public static KeyInfo Model { get; protected set; }

        /// <summary>
        /// Single-place view of place 2, which takes its Place from the Function catalog entry;
        /// like Model it carries only EnumArticles.Undefined.
        /// </summary>
        public static KeyInfo Function { get; protected set; }

        public static KeyInfo TemperatureSensor { get; protected set; }

        public static KeyInfo InstallationSide { get; protected set; }

        public static KeyInfo Socket1 { get; protected set; }

        public static KeyInfo Socket2 { get; protected set; }

        public static KeyInfo HeatCarrier { get; protected set; }

        public static KeyInfo CalculatorType { get; protected set; }

        public static KeyInfo Parameterization { get; protected set; }

        public static KeyInfo Conformity { get; protected set; }

        /// <summary>
        /// For each place this holds the tag name, the default character, the position in the
        /// 11-character code and the allowed pairs of identifier and character.
        /// </summary>
        public static System.Collections.Generic.Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> KeyCatalog { get; protected set; }

        /// <summary>
        /// Builds all static tables in one pass and returns true so it can serve as the initializer
        /// of INITIALIZED. KeyCatalog has to be assigned first, because every KeyInfo below reads
        /// its Place from it, and an entry missing from the catalog would make that indexer throw
        /// during static initialisation.
        /// </summary>
        public static bool InitialiseStatic()
        {
            // Each encoding pair links a string identifier to the single character written at that
            // place; for example ("120_3", '3') stands for the character '3' at the temperature
            // sensor place.
            System.Tuple<string, char>[] revision = { new System.Tuple<string, char>("000_A", 'A') };

            // Model uses the digits '1' and '2' at place 1.
            System.Tuple<string, char>[] model = { new System.Tuple<string, char>("100_1", '1'), new System.Tuple<string, char>("100_2", '2') };
            // Function uses the letters 'A' and 'B' at place 2.
            System.Tuple<string, char>[] function = { new System.Tuple<string, char>("110_A", 'A'), new System.Tuple<string, char>("110_B", 'B') };
            // Five sensor digits for place 3, '1' to '5', the same digits the TemperatureSensor
            // table below uses.
            System.Tuple<string, char>[] sensor = { new System.Tuple<string, char>("120_1", '1'), new System.Tuple<string, char>("120_2", '2'), new System.Tuple<string, char>("120_3", '3'), new System.Tuple<string, char>("120_4", '4'), new System.Tuple<string, char>("120_5", '5') };
            // Installation side letters 'C', 'H' and 'F' for place 4.
            System.Tuple<string, char>[] site = { new System.Tuple<string, char>("130_C", 'C'), new System.Tuple<string, char>("130_H", 'H'), new System.Tuple<string, char>("130_F", 'F') };

            // Both socket places use the letters A to N, under different identifier prefixes so
            // the entries for each socket stay distinct.
            System.Tuple<string, char>[] module1 = { new System.Tuple<string, char>("200_A", 'A'), new System.Tuple<string, char>("200_B", 'B'), new System.Tuple<string, char>("200_C", 'C'), new System.Tuple<string, char>("200_D", 'D'), new System.Tuple<string, char>("200_E", 'E'), new System.Tuple<string, char>("200_F", 'F'), new System.Tuple<string, char>("200_G", 'G'), new System.Tuple<string, char>("200_H", 'H'), new System.Tuple<string, char>("200_I", 'I'), new System.Tuple<string, char>("200_J", 'J'), new System.Tuple<string, char>("200_K", 'K'), new System.Tuple<string, char>("200_L", 'L'), new System.Tuple<string, char>("200_M", 'M'), new System.Tuple<string, char>("200_N", 'N') };
            System.Tuple<string, char>[] module2 = { new System.Tuple<string, char>("210_A", 'A'), new System.Tuple<string, char>("210_B", 'B'), new System.Tuple<string, char>("210_C", 'C'), new System.Tuple<string, char>("210_D", 'D'), new System.Tuple<string, char>("210_E", 'E'), new System.Tuple<string, char>("210_F", 'F'), new System.Tuple<string, char>("210_G", 'G'), new System.Tuple<string, char>("210_H", 'H'), new System.Tuple<string, char>("210_I", 'I'), new System.Tuple<string, char>("210_J", 'J'), new System.Tuple<string, char>("210_K", 'K'), new System.Tuple<string, char>("210_L", 'L'), new System.Tuple<string, char>("210_M", 'M'), new System.Tuple<string, char>("210_N", 'N') };

            // Two identifiers taken from ProductKeySAP, CUSTOM_GLYCOL and GENERIC, both encode to
            // '3' next to the plain '3' option, so for place 7 the mapping from identifier to
            // character is many-to-one.
            System.Tuple<string, char>[] carrier = { new System.Tuple<string, char>("300_1", '1'), new System.Tuple<string, char>("300_2", '2'), new System.Tuple<string, char>(ProductKeySAP.CUSTOM_GLYCOL, '3'), new System.Tuple<string, char>(ProductKeySAP.GENERIC, '3') };
            // Calculator type letters A to K for place 8, the same letters the CalculatorType
            // table uses.
            System.Tuple<string, char>[] type = { new System.Tuple<string, char>("310_A", 'A'), new System.Tuple<string, char>("310_B", 'B'), new System.Tuple<string, char>("310_C", 'C'), new System.Tuple<string, char>("310_D", 'D'), new System.Tuple<string, char>("310_E", 'E'), new System.Tuple<string, char>("310_F", 'F'), new System.Tuple<string, char>("310_G", 'G'), new System.Tuple<string, char>("310_H", 'H'), new System.Tuple<string, char>("310_I", 'I'), new System.Tuple<string, char>("310_J", 'J'), new System.Tuple<string, char>("310_K", 'K') };

            // Parameterization digits '1' to '3' for place 9.
            System.Tuple<string, char>[] parameter = { new System.Tuple<string, char>("320_1", '1'), new System.Tuple<string, char>("320_2", '2'), new System.Tuple<string, char>("320_3", '3') };

            // Conformity letters A to L for place 10.
            System.Tuple<string, char>[] standard = {  new System.Tuple<string, char>("330_A", 'A'), new System.Tuple<string, char>("330_B", 'B'), new System.Tuple<string, char>("330_C", 'C'), new System.Tuple<string, char>("330_D", 'D'), new System.Tuple<string, char>("330_E", 'E'), new System.Tuple<string, char>("330_F", 'F'), new System.Tuple<string, char>("330_G", 'G'), new System.Tuple<string, char>("330_H", 'H'), new System.Tuple<string, char>("330_I", 'I'), new System.Tuple<string, char>("330_J", 'J'), new System.Tuple<string, char>("330_K", 'K'), new System.Tuple<string, char>("330_L", 'L') };

            // Place numbers run from 0 to 10 in key order. Only Revision is marked Optional, and
            // each entry carries its own default character; together the defaults spell
            // "A1A3CAA1A1B", used as the example key below.
            KeyCatalog = new System.Collections.Generic.Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode>
            {
                { KeyInfo.EnumProductKeyPlaces.Revision,            new KeyCode() {Name = Tag_00_VER, Default = 'A', Place = 0, Encoding = revision, Optional = true } },
                { KeyInfo.EnumProductKeyPlaces.Model,               new KeyCode() {Name = Tag_01_MOD, Default = '1', Place = 1, Encoding = model } },
                { KeyInfo.EnumProductKeyPlaces.Function,            new KeyCode() {Name = Tag_02_FUN, Default = 'A', Place = 2, Encoding = function } },
                { KeyInfo.EnumProductKeyPlaces.TemperatureSensor,   new KeyCode() {Name = Tag_03_TEM, Default = '3', Place = 3, Encoding = sensor } },
                { KeyInfo.EnumProductKeyPlaces.InstallationSide,    new KeyCode() {Name = Tag_04_INS, Default = 'C', Place = 4, Encoding = site } },
                { KeyInfo.EnumProductKeyPlaces.Socket1,             new KeyCode() {Name = Tag_05_OP1, Default = 'A', Place = 5, Encoding = module1 } },
                { KeyInfo.EnumProductKeyPlaces.Socket2,             new KeyCode() {Name = Tag_06_OP2, Default = 'A', Place = 6, Encoding = module2 } },
                { KeyInfo.EnumProductKeyPlaces.HeatCarrier,         new KeyCode() {Name = Tag_07_HEA, Default = '1', Place = 7, Encoding = carrier } },
                { KeyInfo.EnumProductKeyPlaces.CalculatorType,      new KeyCode() {Name = Tag_08_CAL, Default = 'A', Place = 8, Encoding = type } },
                { KeyInfo.EnumProductKeyPlaces.Parameterization,    new KeyCode() {Name = Tag_09_PAR, Default = '1', Place = 9, Encoding = parameter } },
                { KeyInfo.EnumProductKeyPlaces.Conformity,          new KeyCode() {Name = Tag_10_CON, Default = 'B', Place = ProductKeySAP10.LENGTH, Encoding = standard } }
            };

            // Revision table at place 0 with Length 1. It is not part of Attributes, so RevisionA
            // and Articles never resolve or decode place 0.
            KeyRevision = new KeyInfo()
            {
                Description = "Revision",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Revision].Place,
                Length = 1,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("A",                   new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Revision, "Initial Version")),
                }
            };

            // Place comes from the Model entry (1), and Length 2 stretches the token to place 2;
            // in "A1A3CAA1A1B" the token is "1A", whose entry is StandardEnergy with the text
            // "Standard Energy".
            ModelFunction = new KeyInfo()
            {
                Description = "Model & Function",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Model].Place,
                Length = 2,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("1A",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.StandardEnergy, "Standard Energy")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("2A",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SmartEnergy, "Smart Energy")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("3A",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.EnergyBox, "Standard Energy RW")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("4A",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.EnergyBox, "Smart Energy RW")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("1B",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.StandardFlow, "Standard Flow")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("2B",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SmartFlow, "Smart Flow")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("3B",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.FlowBox, "Standard Flow RW")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("4B",                new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.FlowBox, "Smart Flow RW"))
                }
            };

            // Description and Place are set here, but no Length is given, unlike KeyRevision and
            // ModelFunction.
            Model = new KeyInfo()
            {
                Description = "Model",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Model].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("1",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "Standard")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("2",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "Smart")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("3",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "Box Standard RW")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("4",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "Box Smart RW"))
                }
            };

            // Reads its Place (2) from the Function catalog entry; A means energy and B flow, the
            // same letters that form the second character of ModelFunction codes.
            Function = new KeyInfo()
            {
                Description = "Calculator Function",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Function].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("A",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "Energy")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("B",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "Flow"))
                }
            };

            // Place 3. In the default key the character '3' selects SensorPt100, and GetSensors
            // turns the decoded enum into a list of sensor names.
            TemperatureSensor = new KeyInfo()
            {
                Description = "Temperature Sensor",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.TemperatureSensor].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("1",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SensorWithout, "No Sensor")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("2",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SensorFree, "Free")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("3",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SensorPt100, "Pt100")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("4",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SensorPt500, "Pt500")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("5",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SensorPt1000, "Pt1000"))
                }
            };

            // Place 4; 'F' marks the side as irrelevant for flow devices.
            InstallationSide = new KeyInfo()
            {
                Description = "Installation Side",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.InstallationSide].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("C",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.ColdSide, "Cold")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("H",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.HotSide, "Hot")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("F",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.InstallationFlow, "Irrelevant (Flow)"))
                }
            };

            // Place 5. Whatever RevisionA resolves here is also passed to Slot with index 0.
            Socket1 = new KeyInfo()
            {
                Description = "Socket 1",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket1].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("A",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.EmptySlot, "No Module")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("B",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.MBus, "M-Bus")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("C",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("D",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("E",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("F",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.N2Open, "N2Open (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("G",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("H",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.KNX, "KNX")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("I",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("J",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("K",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("L",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("M",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.JBUS, "JBUS")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("N",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("O",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("P",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.PulseOut, "2x Pulse Output (2DOU)"))
                }
            };

            // Place 6, with the same letters and articles as Socket 1; RevisionA passes its result
            // to Slot with index 1.
            Socket2 = new KeyInfo()
            {
                Description = "Socket 2",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket2].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("A",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.EmptySlot, "No Module")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("B",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.MBus, "M-Bus")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("C",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("D",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("E",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("F",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.N2Open, "N2Open (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("G",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("H",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.KNX, "KNX")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("I",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("J",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("K",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("L",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("M",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.JBUS, "JBUS")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("N",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("O",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("P",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.PulseOut, "2x Pulse Output (2DOU)"))
                }
            };

            // Place 7; the digit '3' is also the character that both glycol identifiers in the
            // catalog encode to.
            HeatCarrier = new KeyInfo()
            {
                Description = "Medium",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.HeatCarrier].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("1",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CarrierWater, "Water")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("2",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CarrierGlycolSet, "Glycol List")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("3",               new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CarrierGlycolList, "Customer Specific Glycol"))
                }
            };

            // Place 8, whose letters select the calculator variant.
            CalculatorType = new KeyInfo()
            {
                Description = "Calculator Type",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.CalculatorType].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("A",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_Volume, "Volume")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("B",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_Mass, "Mass")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("C",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_BDE, "BDE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("D",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_BDV, "BDV")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("E",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_TGR, "TGR")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("F",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_DTF, "DTF")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("G",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_TwinE, "Twin-E")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("H",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_TwinV, "Twin-V")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("I",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_Flow, "Flow")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("J",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_FlowAdder, "Flow Adder")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("K",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Type_8Tariffs, "8 Tariffs"))
                }
            };
            // Place 9. The codes '3' and '4' map to the same OnceAdjustable article and differ
            // only in their text.
            Parameterization = new KeyInfo()
            {
                Description = "Parameterization",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Parameterization].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("1",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Standard1LPulse, "Standard")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("2",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.MeasuringPoint, "Measuring point with label")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("3",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.OnceAdjustable, "Pulse/Side once adjustable (IMP EBS)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("4",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.OnceAdjustable, "Pulse/Side once adjustable (IMP EBS) + Labeling")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("5",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CustomerSpecific, "Customer-specific (additional, separate code)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("6",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.AccordingAJ9_022, "Label according to AJ 9.022"))
                }
            };

            // Place 10, the last character of the 11-character code, which is why its catalog
            // Place is LENGTH.
            Conformity = new KeyInfo()
            {
                Description = "Conformity",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Conformity].Place,
                KeyCodes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>>
                {
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("A",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CE, "Standard CE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("B",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CE_MID, "CE M (MID)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("C",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CoolingDE, "Cooling DE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("D",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CoolingCH, "Cooling CH")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("E",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CE_MID_CoolingDE, "CE M (MID) + Cooling DE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("F",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.CE_MID_CoolingCH, "CE M (MID) + Cooling CH")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("G",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.SCS, "SCS")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("H",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.VerificationCH, "Verification CH")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("I",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.VerificationDE, "Verification DE")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("J",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.BrivoTec_CE, "MID/CE – Sample Utility A (DE)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("K",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.BrivoTec_Cooling, "Cooling/CE – Sample Utility A (DE)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("L",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.BrivoTec_BDE, "BDE/CE – Sample Utility A (DE)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("M",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.NorsaNo_CE, "MID/CE – Sample Utility B (DE)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("N",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.NorsaNo_Cooling, "Cooling/CE – Sample Utility B (DE)")),
                    new System.Collections.Generic.KeyValuePair<string, System.Tuple<ProductKeySAP.EnumArticles, string>>("O",        new System.Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.NorsaNo_BDE, "BDE/CE – Sample Utility B (DE)"))
                }
            };


            // The return value exists only so that the call can initialise a static readonly
            // field.
            return true;
        }

        /// <summary>
        /// Running InitialiseStatic as a static field initializer builds the tables once, no later
        /// than the first read of a static field of the type. Order matters: the Tag_ fields above
        /// are already set, while fields declared below, such as MAX_SLOT_COUNT, are not yet set
        /// while it runs.
        /// </summary>
        public static readonly bool INITIALIZED = InitialiseStatic();

        /// <summary>
        /// Number of module sockets; it is the default SlotCount and so the size of Slots.
        /// </summary>
        public static readonly byte MAX_SLOT_COUNT = 2;

        /// <summary>
        /// Starts at REVISION; the string constructor may replace it with the first character of
        /// the code.
        /// </summary>
        public override char Revision { get; protected set; } = REVISION;

        /// <summary>
        /// Instance property initializers run before the base constructor, so SlotCount is already
        /// 2 when the constructors below size Slots from it.
        /// </summary>
        public override byte SlotCount { get; set; } = MAX_SLOT_COUNT;

        /// <summary>
        /// Creates a key of the standard length without parsing a code.
        /// </summary>
        public ProductKeySAP10() : base(LENGTH)
        {
            // One slot for each socket, so two entries by default.
            Slots = new KeyInfo[SlotCount];
        }

        /// <summary>
        /// Accepts either form of the key. The revision is 'A' for empty text and for a
        /// 10-character text, which has no revision letter; any other length takes the first
        /// character, so "B1A3CAA1A1B" gives 'B'.
        /// </summary>
        public ProductKeySAP10(string code) : base(code)
        {
            Revision = code?.Length < 1 ? 'A' : LENGTH == code.Length ? 'A' : code[0];
            // Slots is sized here for every code length, after the base constructor has run.
            Slots = new KeyInfo[SlotCount];
            // A 10-character code gets "A" prepended so every place index matches the 11-character
            // layout; for example "1A3CAA1A1B" becomes "A1A3CAA1A1B". Codes of other lengths are
            // not changed here.
            if (LENGTH == code.Length)
            {
                Code = "A" + code;
            }
        }

        /// <summary>
        /// Decodes places 1 and 2 straight from Code with the ModelFunction table, so it does not
        /// depend on Value or on Initialize having run.
        /// </summary>
        public override System.Tuple<ProductKeySAP.EnumArticles, string> GetModel
        {
            get
            {
                // For the default key "A1A3CAA1A1B" the token at places 1 and 2 is "1A", whose
                // table entry is (StandardEnergy, "Standard Energy").
                KeyInfo key = ModelFunction;
                return key.Decode(Code);
            }
        }

        /// <summary>
        /// Reads the model and function entry from Value rather than Code, and returns "invalid"
        /// when Value holds no entry for place 1, which is the case when that place failed to
        /// resolve in RevisionA.
        /// </summary>
        public override string GetFunction
        {
            get
            {
                string retVal = "invalid";
                // Matches by Place, so it finds the key RevisionA stored for ModelFunction at
                // place 1.
                KeyInfo key = Value.FirstOrDefault(a => a.Place == ModelFunction.Place);
                if (key != null)
                {
                    retVal = key.ArticleText;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Returns the sensor names allowed by the decoded temperature sensor article. The result
        /// is null when Value has no entry for place 3, when the sensor is "No Sensor", or when no
        /// sensor article turns up among the decoded articles.
        /// </summary>
        public override string[] GetSensors
        {
            get
            {
                // Stays null unless a sensor article other than SensorWithout is found.
                string[] sensors = null;
                KeyInfo key = Value.FirstOrDefault(a => a.Place == TemperatureSensor.Place);
                if (key != null)
                {
                    // Loops over all nine decoded articles, not only the sensor one, and the
                    // switch passes every other value through the default branch. Because Articles
                    // throws when decoding any place fails, a bad character at a socket or
                    // conformity place also stops this property.
                    foreach (System.Tuple<ProductKeySAP.EnumArticles, string> article in Articles)
                    {
                        switch (article.Item1)
                        {
                            // The default branch shares the SensorWithout branch and leaves
                            // sensors unchanged; for example the CalculatorType article
                            // Type_Volume lands here.
                            default:
                            case ProductKeySAP.EnumArticles.SensorWithout:
                                break;
                            // Free allows any of the three resistance types.
                            case ProductKeySAP.EnumArticles.SensorFree:
                                sensors = new string[] { "Pt100", "Pt500", "Pt1000" };
                                break;
                            case ProductKeySAP.EnumArticles.SensorPt100:
                                sensors = new string[] { "Pt100" };
                                break;
                            case ProductKeySAP.EnumArticles.SensorPt500:
                                sensors = new string[] { "Pt500" };
                                break;
                            case ProductKeySAP.EnumArticles.SensorPt1000:
                                sensors = new string[] { "Pt1000" };
                                break;
                        }
                    }
                }

                // Callers must handle null, which stands for no sensor as well as for an
                // unresolved sensor place.
                return sensors;
            }
        }

        /// <summary>
        /// The nine attributes that this revision resolves and decodes, in key order, leaving out
        /// the revision place and the separate Model and Function tables. A new list is built on
        /// each call, but its items are the shared static KeyInfo objects.
        /// </summary>
        public override System.Collections.Generic.List<KeyInfo> Attributes
        {
            get
            {
                return new System.Collections.Generic.List<KeyInfo> { ModelFunction, TemperatureSensor, InstallationSide, Socket1, Socket2, HeatCarrier, CalculatorType, Parameterization, Conformity };
            }
        }

        /// <summary>
        /// Decodes each attribute from Code in key order and returns nine pairs of article and
        /// text. On any failure it fills LastException and LastErrorMessage and then throws, so the
        /// caller never receives the null assigned in the catch block.
        /// </summary>
        public override System.Collections.Generic.List<System.Tuple<EnumArticles, string>> Articles
        {
            get
            {
                System.Collections.Generic.List<System.Tuple<EnumArticles, string>> retVal = null;
                // Set before each Decode call so the catch block knows which attribute failed.
                KeyInfo currentAttribute = null;
                // Cleared first so the check after the catch block reacts only to a failure in
                // this call.
                LastException = null;
                LastErrorMessage = "";

                try
                {
                    retVal = new System.Collections.Generic.List<System.Tuple<EnumArticles, string>>();
                    // This order matches Attributes and fixes the positions callers see: index 0
                    // is model and function, index 1 the sensor, and index 8 conformity.
                    currentAttribute = ModelFunction; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = TemperatureSensor; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = InstallationSide; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = Socket1; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = Socket2; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = HeatCarrier; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = CalculatorType; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = Parameterization; retVal.Add(currentAttribute.Decode(Code));
                    currentAttribute = Conformity; retVal.Add(currentAttribute.Decode(Code));

                }
                catch (System.Exception ex)
                {
                    // Stored before the message is built, so the check after the catch always sees
                    // a failure.
                    LastException = ex;
                    if (currentAttribute != null)
                    {
                        LastErrorMessage = "Exception caught while reading product key '" + Code + "', ";
                        // An attribute of one place reports a single character, for example
                        // "Temperature Sensor : Code[3] = '9'", which indexes Code at Place.
                        if (currentAttribute.Length == 1)
                        {
                            LastErrorMessage += string.Format("{0} : Code[{1}] = '{2}'", currentAttribute.Description, currentAttribute.Place, Code[currentAttribute.Place]);
                        }
                        else if (currentAttribute.Length > 1)
                        {
                            // An attribute spanning several places reports the range Place to
                            // Place + Length - 1; for ModelFunction that is "Code[1 .. 2]"
                            // followed by its two-character token.
                            LastErrorMessage += string.Format("{0} : Code[{1} .. {2}] = '{3}'", currentAttribute.Description, currentAttribute.Place, currentAttribute.Place+currentAttribute.Length-1, currentAttribute.Token(Code));
                        }
                    }
                    else
                    { 
                     // Used when the failure happened before any attribute was chosen.
                     LastErrorMessage = "Exception caught while reading product key '" + Code+"'.";
                    }
                    // The full exception text goes only to the debug output; callers get the
                    // summary through LastErrorMessage.
                    System.Diagnostics.Debug.WriteLine(ex.ToString());
                    retVal = null;
                }
                if (LastException != null)
                {
                    // The thrown exception has only a generic message; the original exception and
                    // the detailed text stay in LastException and LastErrorMessage.
                    throw new System.Exception("Failed to get articles from product code.");
                }
                return retVal;
            }
        }




        /// <summary>
        /// Accepts a key with or without its revision letter: 10 characters get 'A' prepended, 11
        /// are used as given, and any other length throws. It returns RevisionA's result, so false
        /// means at least one place did not resolve, with the reasons in LastErrorMessage. Code
        /// itself is not assigned here.
        /// </summary>
        public override bool Initialize(string text)
        {
            bool retVal = false;
            // Cleared before RevisionA, which appends to it and checks whether it is empty to
            // decide on a ", " separator.
            LastErrorMessage = "";
            switch (text.Length)
            {
                case LENGTH:
                    // Adding a char to a string concatenates, giving an 11-character text that
                    // starts with 'A'.
                    retVal = RevisionA('A' + text);
                    break;
                case LENGTH + 1:
                    // The first character is kept as given; RevisionA never resolves place 0.
                    retVal = RevisionA(text);
                    break;
                // Empty text arrives here with length 0 and gets its own message. Any other wrong
                // length, such as 9 or 12, gets the length message, which uses the inherited
                // Length property.
                default:
                    if (string.IsNullOrEmpty(text) == true)
                    {
                        throw new System.Exception("Product Key must not be empty!");
                    }
                    throw new System.Exception(string.Format("Product Key must have {0} characters!", Length));
            }
            return retVal;
        }

        /// <summary>
        /// Resolves each of the nine attributes against an 11-character text and keeps going after
        /// a miss so every bad place is reported. Value is replaced by a new list, so the results
        /// of an earlier call are dropped.
        /// </summary>
        protected bool RevisionA(string text)
        {
            // Starts true and is only ever cleared, so one failed place makes the whole result
            // false.
            bool retVal = true;
            Value = new System.Collections.Generic.List<KeyInfo>();
            System.Diagnostics.Debug.WriteLine("\n"+GetType().Name + ": Initialize->RevisionA(" + text + ")");

            foreach (KeyInfo keyInfo in Attributes)
            {
                // A null result counts as a miss, and the attribute's own LastErrorMessage then
                // supplies the reason.
                KeyInfo key = keyInfo.KeyFromProductCode(text);
                // The three substrings only feed the debug trace below, which prints the code with
                // the current token in brackets, such as "A[1A]3CAA1A1B" for model and function.
                // Substring throws if Place + Length runs past the end, so text must already be in
                // the 11-character form.
                string left = text.Substring(0, keyInfo.Place);
                string tuple = text.Substring(keyInfo.Place, keyInfo.Length);
                string rigth = text.Substring(keyInfo.Place + keyInfo.Length, text.Length - keyInfo.Place - keyInfo.Length);

                System.Diagnostics.Debug.WriteLine("  "+keyInfo.Description);
                System.Diagnostics.Debug.WriteLine("  Code "+left+"["+tuple+"]"+rigth);
                System.Diagnostics.Debug.WriteLine("    "+key?.DebugText);
                if (key != null)
                {
                    // Only matches go into Value, so GetFunction and GetSensors treat a failed
                    // place as not found.
                    Value.Add(key);
                }
                else
                {
                    retVal = false;
                    if (string.IsNullOrEmpty(LastErrorMessage) == false)
                    {
                        // Separates the messages of several failed places, as in "first reason,
                        // second reason".
                        LastErrorMessage += ", ";
                    }
                    LastErrorMessage += keyInfo.LastErrorMessage;
                }
                // Socket places 5 and 6 are handed to slots 0 and 1; Slot is called with key even
                // when it is null.
                if (Socket1.Place == keyInfo.Place)
                {
                    Slot(0, key);
                }
                else if (Socket2.Place == keyInfo.Place)
                {
                    Slot(1, key);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Extracts the product key from JSON shaped like {"VALUES":{"VC_PROD_KEY":"A1A3CAA1A1B"}},
        /// which gives "A1A3CAA1A1B". It returns "" when VALUES is not the first property of the
        /// root or holds no values, and null when VALUES lacks VC_PROD_KEY; JObject.Parse throws on
        /// text that is not a JSON object.
        /// </summary>
        public static string GetKeyFromJson(string json)
        {
            string retVal = "";

            Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(json);
            // First is the first property of the root object, so VALUES must come first; for
            // {"A":1,"VALUES":{}} the check fails and "" is returned.
            Newtonsoft.Json.Linq.JToken first = jObject.First;
            if ((first != null) && first.Path.Equals("VALUES"))
            {
                // For a property token, First is its value, here the inner object that holds the
                // key fields.
                Newtonsoft.Json.Linq.JToken values = first.First;
                // An empty inner object, or a plain value such as a string, has no child values
                // and leaves the result at "".
                if (values.HasValues == true)
                {
                    // The indexer yields null for a missing property, and the null-conditional
                    // then passes that null through as the result.
                    retVal = values[TOKEN_PRODUCT_KEY]?.Value<string>();
                }
            }
            return retVal;
        }
    }
}
