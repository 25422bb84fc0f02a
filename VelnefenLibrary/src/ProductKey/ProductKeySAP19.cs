/*
 * Decodes a twenty-character product order code into per-place decoder results, article tuples and
 * module-slot assignments. It also publishes the catalog of tag names, default characters and
 * encodings that the order side works with. A static initializer builds one shared set of KeyInfo
 * decoders and the KeyCatalog dictionary when the type is first initialized, and every instance
 * reads those shared objects. Initialize checks the length and the first letter, puts the default
 * revision letter in front of a nineteen-character code and passes the text to RevisionB.
 * RevisionB walks Attributes in order, fills Value, collects error text and routes the socket
 * places into slots. GetFunction and GetSensors read Value afterwards, while GetModel and Articles
 * decode the stored Code again through the same static decoders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ProductKey
{

    /// <summary>
    /// Decodes the order code with the revision letter at index 0 and nineteen product places at 1
    /// to 19, twenty characters in all. A bare 19-character code is lifted to this layout by
    /// putting a revision letter in front.
    /// </summary>
    public class ProductKeySAP19 : ProductKeySAP
    {
        /// <summary>
        /// These values match the character indices in the 20-character form, so Revision is 0 and
        /// KeyManagement is 19. KeyCatalog uses the same numbers as its Place values.
        /// </summary>
        public enum EnumPlace : int
        {
            /// <summary>
            /// Revision is 0 because the revision letter is the first character of the
            /// twenty-character form. A nineteen-character code is read only after a letter has
            /// been put in front, so every later place keeps the index listed here. In "B1A3C…",
            /// Model at 1 reads '1' and TemperatureSensor at 3 reads '3'.
            /// </summary>
            Revision = 0,
            /// <summary>
            /// Model and Function are separate places, but ModelFunction reads them as one
            /// two-character token that starts at Model's index. Those two places therefore have to
            /// stay next to each other, at 1 and 2, for the pair to cover both characters.
            /// </summary>
            Model = 1,
            Function = 2,
            TemperatureSensor = 3,
            InstallationSide = 4,
            /// <summary>
            /// Socket1 to Socket6 occupy indices 5 to 10, the same six places that RevisionB sends
            /// into module slots 0 to 5, so socket n lands in slot n − 1.
            /// </summary>
            Socket1 = 5,
            Socket2 = 6,
            Socket3 = 7,
            Socket4 = 8,
            Socket5 = 9,
            Socket6 = 10,
            Tunneling = 11,
            HeatCarrier = 12,
            CalculatorType = 13,
            Parameterization = 14,
            Conformity = 15,
            Labeling = 16,
            Marking = 17,
            SpecificLogo = 18,
            /// <summary>
            /// KeyManagement equals LENGTH, the last index of the twenty-character form. Its
            /// catalog entry takes its Place from LENGTH rather than from a literal, so the enum,
            /// the constant and the catalog agree while LENGTH stays 19.
            /// </summary>
            KeyManagement = 19
        }

        /// <summary>
        /// The model place uses this encoding for code '5', and other code can refer to it by this
        /// name.
        /// </summary>
        public static readonly string ST3_Adv = "100_5";

        /// <summary>
        /// Order-system tag names, one per place. MappedKeys and KeyCatalog both use them, so
        /// renaming one changes what is matched on both sides.
        /// </summary>
        public static readonly string Tag_00_VER = "Z_CALIII_VER_SM";
        /// <summary>
        /// The two-digit number in each tag field name matches the place it maps to in MappedKeys
        /// and KeyCatalog. For example, Tag_01_MOD maps to Model at place 1 and Tag_05_OP1 maps to
        /// Socket1 at place 5.
        /// </summary>
        public static readonly string Tag_01_MOD = "Z_CALIII_MOD_SM";
        public static readonly string Tag_02_FUN = "Z_CALIII_FUN_SM";
        public static readonly string Tag_03_TEM = "Z_CALIII_TEM_SM";
        public static readonly string Tag_04_INS = "Z_CALIII_INS_SM";
        public static readonly string Tag_05_OP1 = "Z_CALIII_OP1_SM";
        public static readonly string Tag_06_OP2 = "Z_CALIII_OP2_SM";
        public static readonly string Tag_07_OP3 = "Z_CALIII_OP3_SM";
        public static readonly string Tag_08_OP4 = "Z_CALIII_OP4_SM";
        public static readonly string Tag_09_OP5 = "Z_CALIII_OP5_SM";
        public static readonly string Tag_10_OP6 = "Z_CALIII_OP6_SM";
        /// <summary>
        /// This tag belongs to Tunneling at place 11, not to a socket. The socket tags stop at OP6,
        /// place 10.
        /// </summary>
        public static readonly string Tag_11_TCP = "Z_CALIII_TCP_SM";
        public static readonly string Tag_12_HEA = "Z_CALIII_HEA_SM";
        public static readonly string Tag_13_CAL = "Z_CALIII_CAL_SM";
        public static readonly string Tag_14_PAR = "Z_CALIII_PAR_SM";
        public static readonly string Tag_15_CON = "Z_CALIII_CON_SM";
        public static readonly string Tag_16_LAB = "Z_CALIII_LAB_SM";
        public static readonly string Tag_17_MAR = "Z_CALIII_MAR_SM";
        public static readonly string Tag_18_LOG = "Z_CALIII_LOG_SM";
        /// <summary>
        /// The last tag pairs with KeyManagement at place 19. Its catalog entry is the only one
        /// whose Place comes from LENGTH instead of a number written in place.
        /// </summary>
        public static readonly string Tag_19_KMS = "Z_CALIII_KMS_SM";

        /// <summary>
        /// Number of characters without the revision letter. The full form is LENGTH + 1 = 20, and
        /// LENGTH is also the index of the last place.
        /// </summary>
        public const int LENGTH = 19;
        /// <summary>
        /// Revision letter assumed for a 19-character code. Initialize prepends it, so "1A3C…" is
        /// read as "B1A3C…".
        /// </summary>
        public const char REVISION = 'B';

        /// <summary>
        /// InitialiseStatic runs from this initializer, so it sees only static fields declared
        /// above it. It reads ST3_Adv and the Tag_ names, and those must stay above this line or
        /// the catalog gets null names and codes. MAX_SLOT_COUNT below it is not used there.
        /// </summary>
        public static readonly bool INITIALIZED = InitialiseStatic();
        /// <summary>
        /// Upper bound for SlotCount. The setter clamps to it, so Slot indices 0 to 5 stay in
        /// range.
        /// </summary>
        public static readonly byte MAX_SLOT_COUNT = 6;

        /// <summary>
        /// The base constructor may set up slots. They are replaced here so the array length
        /// follows this class's SlotCount, which is 6 unless changed.
        /// </summary>
        public ProductKeySAP19() : base(LENGTH)
        {
            // overwrite base object:
            Slots = new KeyInfo[SlotCount];
        }

        /// <summary>
        /// A 19-character code has no revision letter, so Revision becomes REVISION. A longer code
        /// takes its own first character.
        /// </summary>
        public ProductKeySAP19(string code) : base(code)
        {
            // For a null or empty code, the first test gives REVISION without reading code[0].
            Revision = code?.Length < 1 ? REVISION : (LENGTH == code.Length) ? REVISION : code[0];

            // Putting "A" in front shifts every place one index to the right, so Place values that
            // count the revision at 0 still point at the right character.
            if (LENGTH == code.Length)
            {
                // For example, the nineteen-character "1A3C…" is stored as "A1A3C…", so Code[1] is
                // '1' and Code[3] is '3'. GetModel and Articles index Code directly, so they get
                // the same places as with a twenty-character input.
                Code = "A" + code;
            }
        }

        /// <summary>
        /// Static decoders shared by all instances. InitialiseStatic builds them once, through
        /// INITIALIZED.
        /// </summary>
        public static KeyInfo KeyRevision { get; protected set; }
        /// <summary>
        /// Covers places 1 and 2 together, because the article depends on both characters, for
        /// example "1A" or "5B".
        /// </summary>
        public static KeyInfo ModelFunction { get; protected set; }
        /// <summary>
        /// RevisionB uses the Model and Function decoders through Attributes to check each
        /// character and to get its text. GetModel and Articles use ModelFunction instead to get
        /// the article value.
        /// </summary>
        public static KeyInfo Model { get; protected set; }
        /// <summary>
        /// GetFunction finds this place's entry in Value by comparing Place. That lookup works
        /// because Function.Place, which is 2, is not shared with any other decoder in Attributes.
        /// </summary>
        public static KeyInfo Function { get; protected set; }
        /// <summary>
        /// GetSensors uses this decoder's Place only to test whether the sensor place made it into
        /// Value. The sensor names it returns come from the article values that Articles yields.
        /// </summary>
        public static KeyInfo TemperatureSensor { get; protected set; }
        public static KeyInfo InstallationSide { get; protected set; }
        /// <summary>
        /// RevisionB chooses a slot by comparing an attribute's Place with Socket1.Place to
        /// Socket6.Place in an else-if chain. If two sockets shared a Place, both would go to the
        /// first slot that matches.
        /// </summary>
        public static KeyInfo Socket1 { get; protected set; }
        public static KeyInfo Socket2 { get; protected set; }
        public static KeyInfo Socket3 { get; protected set; }
        public static KeyInfo Socket4 { get; protected set; }
        public static KeyInfo Socket5 { get; protected set; }
        public static KeyInfo Socket6 { get; protected set; }
        public static KeyInfo Tunneling { get; protected set; }
        public static KeyInfo HeatCarrier { get; protected set; }
        public static KeyInfo CalculatorType { get; protected set; }
        public static KeyInfo Parameterization { get; protected set; }
        public static KeyInfo Conformity { get; protected set; }
        public static KeyInfo Labeling { get; protected set; }
        public static KeyInfo Marking { get; protected set; }
        /// <summary>
        /// Branding decodes the SpecificLogo place at index 18. Its name differs from the enum
        /// member and the catalog key, so a search for SpecificLogo does not find this property.
        /// </summary>
        public static KeyInfo Branding { get; protected set; }
        /// <summary>
        /// EncryptionInfo decodes the KeyManagement place at index 19, the last character of the
        /// twenty-character code.
        /// </summary>
        public static KeyInfo EncryptionInfo { get; protected set; }


        /// <summary>
        /// Catalog of places with tag name, default character, index and encoding. It is built once
        /// in InitialiseStatic and shared, so callers that change it affect every instance.
        /// </summary>
        public static Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> KeyCatalog { get; protected set; }

        /// <summary>
        /// Returns the very dictionary built in InitialiseStatic, not a copy. MappedKeys builds a
        /// fresh dictionary on every call; this method hands out the same shared instance every
        /// time.
        /// </summary>
        public override Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> GetKeyCatalog()
        {
            return KeyCatalog;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so callers may change it freely. Each tag maps to
        /// exactly one place, and all twenty places are listed.
        /// </summary>
        public override Dictionary<string, KeyInfo.EnumProductKeyPlaces> MappedKeys()
        {
            // The collection initializer calls Add for each pair, so two tags with the same string
            // value would throw ArgumentException on every call. The twenty Tag_ fields all hold
            // different strings, so this cannot happen with the current values.
            var mapped = new Dictionary<string, KeyInfo.EnumProductKeyPlaces>
            {
                { Tag_00_VER, KeyInfo.EnumProductKeyPlaces.Revision },
                { Tag_01_MOD, KeyInfo.EnumProductKeyPlaces.Model },
                { Tag_02_FUN, KeyInfo.EnumProductKeyPlaces.Function },
                { Tag_03_TEM, KeyInfo.EnumProductKeyPlaces.TemperatureSensor },
                { Tag_04_INS, KeyInfo.EnumProductKeyPlaces.InstallationSide },
                { Tag_05_OP1, KeyInfo.EnumProductKeyPlaces.Socket1 },
                { Tag_06_OP2, KeyInfo.EnumProductKeyPlaces.Socket2 },
                { Tag_07_OP3, KeyInfo.EnumProductKeyPlaces.Socket3 },
                { Tag_08_OP4, KeyInfo.EnumProductKeyPlaces.Socket4 },
                { Tag_09_OP5, KeyInfo.EnumProductKeyPlaces.Socket5 },
                { Tag_10_OP6, KeyInfo.EnumProductKeyPlaces.Socket6 },
                { Tag_11_TCP, KeyInfo.EnumProductKeyPlaces.Tunneling },
                { Tag_12_HEA, KeyInfo.EnumProductKeyPlaces.HeatCarrier },
                { Tag_13_CAL, KeyInfo.EnumProductKeyPlaces.CalculatorType },
                { Tag_14_PAR, KeyInfo.EnumProductKeyPlaces.Parameterization },
                { Tag_15_CON, KeyInfo.EnumProductKeyPlaces.Conformity },
                { Tag_16_LAB, KeyInfo.EnumProductKeyPlaces.Labeling },
                { Tag_17_MAR, KeyInfo.EnumProductKeyPlaces.Marking },
                { Tag_18_LOG, KeyInfo.EnumProductKeyPlaces.SpecificLogo },
                { Tag_19_KMS, KeyInfo.EnumProductKeyPlaces.KeyManagement },
            };
            // This dictionary goes from an order-system tag to a place, the reverse of KeyCatalog,
            // which goes from a place to the tag stored in Name.
            return mapped;
        }

        /// <summary>
        /// Decodes the model and function pair straight from Code on each read, not from Value, so
        /// the result follows whatever Code holds now. With Code "B1A3C…", indices 1 and 2 give
        /// "1A", which the ModelFunction table pairs with StandardEnergy and "Standard Energy".
        /// </summary>
        public override Tuple<EnumArticles, string> GetModel
        {
            get
            {
                KeyInfo key = ModelFunction;
                Tuple<EnumArticles, string> tuple = key.Decode(Code);
                return tuple;
            }
        }

        /// <summary>
        /// Looks up the function place in Value, which RevisionB fills. Before a successful
        /// Initialize, or when that place failed to decode, the text "invalid" is returned.
        /// </summary>
        public override string GetFunction
        {
            get
            {
                string _function = "invalid";
                // Matching by Place finds the index-2 entry without relying on its position in the
                // list. Positions shift whenever an earlier place failed to decode, because
                // RevisionB adds only decoded keys.
                KeyInfo function = Value.FirstOrDefault(key => key.Place == Function.Place);
                if (null != function)
                {
                    _function = function.ArticleText;
                }
                return _function;
            }
        }

        /// <summary>
        /// Returns null when the code has no temperature sensor entry or the sensor is "No Sensor".
        /// "Free" allows all three sensor types.
        /// </summary>
        public override string[] GetSensors
        {
            get
            {
                string[] sensors = null;
                // If the sensor place is not in Value, null is returned without reading Articles
                // at all.
                KeyInfo temperatureSensor = Value.FirstOrDefault(key => key.Place == TemperatureSensor.Place);
                if (null != temperatureSensor)
                {
                    // This loops over every decoded article. Only the sensor articles change the
                    // result, and if more than one were present, the last one would win.
                    foreach (var article in Articles)
                    {
                        // Articles decodes Code afresh on each read and throws if decoding any
                        // place throws. In that case this getter throws too, even when the sensor
                        // place itself is fine.
                        switch (article.Item1)
                        {
                            case EnumArticles.SensorWithout:    // product key "1"
                                break;
                            case EnumArticles.SensorFree:       // product key "2"
                                // Each case builds a new array, so callers may change the result
                                // without affecting later calls. "Free" lists the three types in
                                // the order Pt100, Pt500, Pt1000.
                                sensors = new[] { "Pt100", "Pt500", "Pt1000" };
                                break;
                            case EnumArticles.SensorPt100:      // product key "3"
                                sensors = new[] { "Pt100" };
                                break;
                            case EnumArticles.SensorPt500:      // product key "4"
                                sensors = new[] { "Pt500" };
                                break;
                            case EnumArticles.SensorPt1000:     // product key "5"
                                sensors = new[] { "Pt1000" };
                                break;
                        }
                    }
                }
                // Articles also holds model, socket and other articles. They match no case and
                // leave sensors unchanged, so only the sensor article decides the result.
                return sensors;
            }
        }

        /// <summary>
        /// The order of this list sets the order in which RevisionB decodes the places and the
        /// order of its error messages. ModelFunction is left out here because Model and Function
        /// are decoded on their own.
        /// </summary>
        public override List<KeyInfo> Attributes
        {
            get
            {
                // A new list is built on each read, but its elements are the shared static
                // decoders, so changing a KeyInfo taken from it changes it for every instance. The
                // list has twenty entries, one for each place from 0 to 19, in index order.
                return new List<KeyInfo>
                {
                      KeyRevision
                    , Model
                    , Function
                    , TemperatureSensor
                    , InstallationSide
                    , Socket1
                    , Socket2
                    , Socket3
                    , Socket4
                    , Socket5
                    , Socket6
                    , Tunneling
                    , HeatCarrier
                    , CalculatorType
                    , Parameterization
                    , Conformity
                    , Labeling
                    , Marking
                    , Branding
                    , EncryptionInfo
                };
            }
        }

        /// <summary>
        /// Decodes the stored Code place by place. Unlike Attributes, it uses the combined
        /// ModelFunction in place of Model and Function and leaves out the revision.
        /// </summary>
        public override List<Tuple<EnumArticles, string>> Articles
        {
            get
            {
                List<Tuple<EnumArticles, string>> articles = null;
                // keyInfo always holds the place being decoded, so the catch block can name the
                // place that failed.
                KeyInfo keyInfo = null;

                // The error state is reset on each read, so a message left over from an earlier
                // call does not point at the wrong place.
                LastException = null;
                // An empty string rather than null lets the catch block append with += and gives
                // callers an empty message after a successful read.
                LastErrorMessage = "";
                try
                {
                    // Eighteen decoders run here: ModelFunction for indices 1 and 2, then one
                    // decoder for each place from 3 to 19. The revision at index 0 is not turned
                    // into an article, so a successful read returns eighteen entries.
                    articles = new List<Tuple<EnumArticles, string>>();

                    keyInfo = ModelFunction;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = TemperatureSensor;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = InstallationSide;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Socket1;
                    // Socket articles follow in socket order 1 to 6. Unlike RevisionB, this
                    // property does not route them into slots.
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Socket2;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Socket3;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Socket4;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Socket5;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Socket6;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Tunneling;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = HeatCarrier;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = CalculatorType;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Parameterization;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Conformity;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Labeling;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Marking;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = Branding;
                    articles.Add(keyInfo.Decode(Code));

                    keyInfo = EncryptionInfo;
                    // The list follows the code from left to right, so its last entry always comes
                    // from index 19.
                    articles.Add(keyInfo.Decode(Code));
                }
                catch (Exception ex)
                {
                    // The exception caught here, with its stack trace, is available only through
                    // LastException. The exception thrown further down carries no inner exception.
                    LastException = ex;
                    if (null != keyInfo)
                    {
                        LastErrorMessage = $"Exception caught while reading product key '{Code}', ";
                        // A one-character place prints a single index. A wider place, such as
                        // ModelFunction at indices 1 to 2, prints the range Place to Place +
                        // Length - 1 and its token.
                        if (1 == keyInfo.Length)
                        {
                            // For a one-character place, the message names one index and the
                            // character found there. For example, if the sensor place fails while
                            // Code[3] is '9', the message ends "Temperature Sensor : Code[3] =
                            // '9'".
                            LastErrorMessage += $"{keyInfo.Description} : Code[{keyInfo.Place}] = '{Code[keyInfo.Place]}'";
                        }
                        else if (1 < keyInfo.Length)
                        {
                            // For ModelFunction, Place 1 and Length 2 give the range "Code[1 ..
                            // 2]", followed by the text returned by keyInfo.Token(Code).
                            LastErrorMessage += $"{keyInfo.Description} : Code[{keyInfo.Place} .. {keyInfo.Place + keyInfo.Length - 1}] = '{keyInfo.Token(Code)}'";
                        }
                    }
                    else
                    {
                        // This branch runs when keyInfo is still null. That happens when creating
                        // the list failed, or when the decoder just assigned was itself null.
                        LastErrorMessage = $"Exception caught while reading product key '{Code}'.";
                    }
                    // Debug.WriteLine is compiled in only when DEBUG is defined, so in other
                    // builds the exception leaves no trace beyond LastException and
                    // LastErrorMessage.
                    Debug.WriteLine(ex.ToString());
                    // The exception is kept in LastException and LastErrorMessage, and a generic
                    // exception is thrown after the catch block. Callers get a failure and never a
                    // partial list.
                    articles = null;
                }

                // LastException was reset at the start of this getter, so only an exception from
                // this read makes it non-null here and triggers the throw.
                if (null != LastException)
                {
                    // The message is generic. Callers that need the failing place and character
                    // have to read LastErrorMessage, which the catch block filled.
                    throw new Exception("Failed to get articles from product code.");
                }
                return articles;
            }
        }

        /// <summary>
        /// 19 characters get REVISION in front. 20 characters are accepted only with 'B' first. Any
        /// other 20-character code returns false, and LastErrorMessage stays empty.
        /// </summary>
        public override bool Initialize(string text)
        {
            // valid starts false, so a twenty-character text that does not start with 'B' returns
            // false without decoding and without touching Value or the slots.
            bool valid = false;
            // RevisionB only appends to LastErrorMessage and never clears it. Clearing it here
            // makes the message list only the failures of this call.
            LastErrorMessage = "";
            // Lengths 19 and 20 are the only sizes that get decoded. A nineteen-character "1A3C…"
            // is decoded as "B1A3C…", while 18 or 21 characters throw.
            switch (text.Length)
            {
                case 19:
                    valid = RevisionB($"{REVISION}{text}");
                    break;
                case 20:
                    // Only 'B' passes here, although KeyRevision would also decode 'A'. A
                    // twenty-character code starting with 'A' therefore returns false before any
                    // place is decoded.
                    if ('B' != text[0])
                    {
                        break;
                    }
                    valid = RevisionB(text);
                    break;
                // Any other length is an error and throws instead of returning false. The message
                // uses the base Length.
                default:
                    if (String.IsNullOrEmpty(text))
                    {
                        // An empty string gets its own message instead of the length message
                        // below.
                        throw new Exception("Product Key must not be empty!");
                    }
                    throw new Exception(String.Format("Product Key must have {0} characters!", Length));
            }
            // The result is true only if RevisionB decoded every place. A false result still
            // leaves the places that did decode in Value and the socket slots set.
            return valid;
        }

        /// <summary>
        /// Decodes every place of a 20-character text into Value and the module slots. It does not
        /// stop at the first bad place, so LastErrorMessage collects all failures, joined with ",
        /// ".
        /// </summary>
        protected bool RevisionB(string text)
        {
            // valid starts true and can only turn false, so any single failing place decides the
            // result.
            bool valid = true;

            // Reflection supplies the class and method names for the debug header only. It runs in
            // every build but has no effect on decoding.
            MethodBase method = MethodInfo.GetCurrentMethod();
            string classname = method.DeclaringType.Name;
            string functionname = classname + "." + method.Name;

            // Value is rebuilt from scratch, so a failed call leaves only the places that did
            // decode and never keeps entries from an earlier code.
            Value = new List<KeyInfo>();

            // The header prints the text and "1+19 places", taken from LENGTH.
            Debug.WriteLine(String.Format("\n{0}({1}): Initialize Product Key (1+{2} places).", functionname, text, LENGTH));

            // Attributes is read once here, so decoding follows its order: revision, model,
            // function, then the places from 3 to 19.
            foreach (var attribute in Attributes)
            {
                // The loop treats a null result as a place that did not decode. A non-null key
                // counts as decoded.
                KeyInfo key = attribute.KeyFromProductCode(text);
                // tagA, tagC and tagB split the text around the current place only for the debug
                // output, for example "B1" [A] "3C…" for the function place.
                string tagA = text.Substring(0, attribute.Place);
                // The substrings use attribute.Place and attribute.Length. If a decoder's range
                // ran past the end of text, Substring would throw ArgumentOutOfRangeException, and
                // nothing here catches it.
                string tagC = text.Substring(attribute.Place, attribute.Length);
                // tagB is whatever follows the place. For a one-character place at index 19 in a
                // twenty-character text, its length is 20 − 20 = 0, so it is empty.
                string tagB = text.Substring(attribute.Place + attribute.Length, text.Length - ( attribute.Place + attribute.Length ));
                Debug.WriteLine($"  {attribute.Description}");
                // key?.ArticleText prints nothing for a failed place instead of throwing.
                Debug.WriteLine($"  Code {tagA}[{tagC}]{tagB}      {tagC} -> {attribute.Description} = {key?.ArticleText}");
                Debug.WriteLine($"    {key?.DebugText}");
                if (null != key)
                {
                    // Only decoded keys are added, so Value can hold fewer than twenty entries,
                    // and a key's position in the list need not equal its place index.
                    Value.Add(key);
                }
                else
                {
                    // Even one place that does not decode makes the whole key invalid. The
                    // remaining places are still decoded.
                    valid = false;
                    if (!String.IsNullOrEmpty(LastErrorMessage))
                    {
                        // The separator goes only between messages, so a single failure has none
                        // and two failures read "first, second".
                        LastErrorMessage += ", ";
                    }
                    // The text comes from the decoder's own LastErrorMessage, and the decoder is a
                    // shared static object.
                    LastErrorMessage += attribute.LastErrorMessage;
                }
                // Places 5 to 10 fill module slots 0 to 5. The key is passed even when it is null,
                // so an undecodable socket still overwrites that slot.
                if (Socket1.Place == attribute.Place)
                {
                    Slot(0, key);
                }
                else if (Socket2.Place == attribute.Place)
                {
                    Slot(1, key);
                }
                else if (Socket3.Place == attribute.Place)
                {
                    Slot(2, key);
                }
                else if (Socket4.Place == attribute.Place)
                {
                    Slot(3, key);
                }
                else if (Socket5.Place == attribute.Place)
                {
                    Slot(4, key);
                }
                else if (Socket6.Place == attribute.Place)
                {
                    // Socket6 goes to index 5, the last slot when SlotCount is at MAX_SLOT_COUNT,
                    // which is 6.
                    Slot(5, key);
                }
            }
            // For example, if only the conformity place fails to decode, the result is false,
            // Value holds the other nineteen keys, and LastErrorMessage holds just the conformity
            // decoder's message with no separator.
            return valid;
        }

        /// <summary>
        /// Starts at the maximum of six slots.
        /// </summary>
        private byte m_SlotCount = MAX_SLOT_COUNT;

        // wie viele Steckplätze stehen im Zähler zur Verfügung
        public override byte SlotCount
        {
            // SlotCount is not tied to the Slots array. The setter only stores the number, so
            // changing it later does not resize the array that the parameterless constructor sized
            // from it.
            get
            {
                return m_SlotCount;
            }

            set
            {
                // Values above MAX_SLOT_COUNT are cut down, so 9 becomes 6. Smaller values, zero
                // included, are kept.
                m_SlotCount = Math.Min(value, MAX_SLOT_COUNT);
            }
        }

        /// <summary>
        /// The initializer sets REVISION, and the string constructor then overwrites it. A code
        /// longer than nineteen characters gives its own first character, so "A1A3C…" yields 'A'.
        /// </summary>
        public override char Revision
        {
            get; protected set;
        } = REVISION;

        /// <summary>
        /// Builds the shared catalog and all decoders. It always returns true and is run once
        /// through INITIALIZED. Every decoder reads its Place from KeyCatalog, so KeyCatalog has to
        /// be assigned before them.
        /// </summary>
        public static bool InitialiseStatic()
        {
            // Each pair links an order-system value to the character that stands at that place in
            // the product code.
            Tuple<string, char>[] encodingRevision = new[]
            {
                new Tuple<string, char>("000_A", 'A'),
                new Tuple<string, char>("000_B", 'B'),
            };

            // In each pair, the first item is the order-system value and the second is the
            // character at that place. The '5' entry uses ST3_Adv, so that shared field and this
            // table stay in step.
            Tuple<string, char>[] encodingModel = new[]
            {
                new Tuple<string, char>("100_1", '1'), //  Standard
                new Tuple<string, char>("100_2", '2'), //  Smart
                new Tuple<string, char>("100_3", '3'), //  Box Standard RW
                new Tuple<string, char>("100_4", '4'), //  Box Smart RW
                new Tuple<string, char>(ST3_Adv, '5'), //  Advanced
            };
            Tuple<string, char>[] encodingCalculatorFunction = new[]
            {
                new Tuple<string, char>("110_A", 'A'), //  Energy
                new Tuple<string, char>("110_B", 'B'), //  Flow
            };
            // The characters '1' to '5' match the TemperatureSensor decoder keys and the article
            // cases that GetSensors switches on.
            Tuple<string, char>[] encodingTemperatureSensor = new[]
            {
                new Tuple<string, char>("120_1", '1'), // No Sensor
                new Tuple<string, char>("120_2", '2'), // Free
                new Tuple<string, char>("120_3", '3'), // Pt100
                new Tuple<string, char>("120_4", '4'), // Pt500
                new Tuple<string, char>("120_5", '5'), // Pt1000
            };
            Tuple<string, char>[] encodingInstallationSide = new[]
            {
                new Tuple<string, char>("130_C", 'C'), // Cold
                new Tuple<string, char>("130_H", 'H'), // Hot
                new Tuple<string, char>("130_F", 'F'), // Flow
            };

            // KeyCatalog attaches this table, with its "200_" values, to Socket1. The "210_" table
            // goes to Socket2, and so on up to "250_" for Socket6.
            Tuple<string, char>[] encodingSockets = new[]
            {
                new Tuple<string, char>("200_A", 'A'),
                new Tuple<string, char>("200_B", 'B'),
                new Tuple<string, char>("200_C", 'C'),
                new Tuple<string, char>("200_D", 'D'),
                new Tuple<string, char>("200_E", 'E'),
                new Tuple<string, char>("200_F", 'F'),
                new Tuple<string, char>("200_G", 'G'),
                new Tuple<string, char>("200_H", 'H'),
                new Tuple<string, char>("200_I", 'I'),
                new Tuple<string, char>("200_J", 'J'),
                new Tuple<string, char>("200_K", 'K'),
                new Tuple<string, char>("200_L", 'L'),
                new Tuple<string, char>("200_M", 'M'),
                new Tuple<string, char>("200_N", 'N'),
                new Tuple<string, char>("200_O", 'O'),
                new Tuple<string, char>("200_P", 'P'),
            };
            // Attached to Socket2 at place 6 in KeyCatalog.
            Tuple<string, char>[] encodingSocket1 = new[]
            {
                new Tuple<string, char>("210_A", 'A'),
                new Tuple<string, char>("210_B", 'B'),
                new Tuple<string, char>("210_C", 'C'),
                new Tuple<string, char>("210_D", 'D'),
                new Tuple<string, char>("210_E", 'E'),
                new Tuple<string, char>("210_F", 'F'),
                new Tuple<string, char>("210_G", 'G'),
                new Tuple<string, char>("210_H", 'H'),
                new Tuple<string, char>("210_I", 'I'),
                new Tuple<string, char>("210_J", 'J'),
                new Tuple<string, char>("210_K", 'K'),
                new Tuple<string, char>("210_L", 'L'),
                new Tuple<string, char>("210_M", 'M'),
                new Tuple<string, char>("210_N", 'N'),
                new Tuple<string, char>("210_O", 'O'),
                new Tuple<string, char>("210_P", 'P'),
            };
            // Attached to Socket3 at place 7 in KeyCatalog.
            Tuple<string, char>[] encodingSocket2 = new[]
            {
                new Tuple<string, char>("220_A", 'A'),
                new Tuple<string, char>("220_B", 'B'),
                new Tuple<string, char>("220_C", 'C'),
                new Tuple<string, char>("220_D", 'D'),
                new Tuple<string, char>("220_E", 'E'),
                new Tuple<string, char>("220_F", 'F'),
                new Tuple<string, char>("220_G", 'G'),
                new Tuple<string, char>("220_H", 'H'),
                new Tuple<string, char>("220_I", 'I'),
                new Tuple<string, char>("220_J", 'J'),
                new Tuple<string, char>("220_K", 'K'),
                new Tuple<string, char>("220_L", 'L'),
                new Tuple<string, char>("220_M", 'M'),
                new Tuple<string, char>("220_N", 'N'),
                new Tuple<string, char>("220_O", 'O'),
                new Tuple<string, char>("220_P", 'P'),
            };
            // Attached to Socket4 at place 8 in KeyCatalog.
            Tuple<string, char>[] encodingSocket3 = new[]
            {
                new Tuple<string, char>("230_A", 'A'),
                new Tuple<string, char>("230_B", 'B'),
                new Tuple<string, char>("230_C", 'C'),
                new Tuple<string, char>("230_D", 'D'),
                new Tuple<string, char>("230_E", 'E'),
                new Tuple<string, char>("230_F", 'F'),
                new Tuple<string, char>("230_G", 'G'),
                new Tuple<string, char>("230_H", 'H'),
                new Tuple<string, char>("230_I", 'I'),
                new Tuple<string, char>("230_J", 'J'),
                new Tuple<string, char>("230_K", 'K'),
                new Tuple<string, char>("230_L", 'L'),
                new Tuple<string, char>("230_M", 'M'),
                new Tuple<string, char>("230_N", 'N'),
                new Tuple<string, char>("230_O", 'O'),
                new Tuple<string, char>("230_P", 'P'),
            };
            // Attached to Socket5 at place 9 in KeyCatalog.
            Tuple<string, char>[] encodingSocket4 = new[]
            {
                new Tuple<string, char>("240_A", 'A'),
                new Tuple<string, char>("240_B", 'B'),
                new Tuple<string, char>("240_C", 'C'),
                new Tuple<string, char>("240_D", 'D'),
                new Tuple<string, char>("240_E", 'E'),
                new Tuple<string, char>("240_F", 'F'),
                new Tuple<string, char>("240_G", 'G'),
                new Tuple<string, char>("240_H", 'H'),
                new Tuple<string, char>("240_I", 'I'),
                new Tuple<string, char>("240_J", 'J'),
                new Tuple<string, char>("240_K", 'K'),
                new Tuple<string, char>("240_L", 'L'),
                new Tuple<string, char>("240_M", 'M'),
                new Tuple<string, char>("240_N", 'N'),
                new Tuple<string, char>("240_O", 'O'),
                new Tuple<string, char>("240_P", 'P'),
            };
            // Attached to Socket6 at place 10 in KeyCatalog, the last of the six socket tables.
            Tuple<string, char>[] encodingSocket5 = new[]
            {
                new Tuple<string, char>("250_A", 'A'),
                new Tuple<string, char>("250_B", 'B'),
                new Tuple<string, char>("250_C", 'C'),
                new Tuple<string, char>("250_D", 'D'),
                new Tuple<string, char>("250_E", 'E'),
                new Tuple<string, char>("250_F", 'F'),
                new Tuple<string, char>("250_G", 'G'),
                new Tuple<string, char>("250_H", 'H'),
                new Tuple<string, char>("250_I", 'I'),
                new Tuple<string, char>("250_J", 'J'),
                new Tuple<string, char>("250_K", 'K'),
                new Tuple<string, char>("250_L", 'L'),
                new Tuple<string, char>("250_M", 'M'),
                new Tuple<string, char>("250_N", 'N'),
                new Tuple<string, char>("250_O", 'O'),
                new Tuple<string, char>("250_P", 'P'),
            };
            // Attached to Tunneling at place 11. The characters '1' to '3' match the Tunneling
            // decoder keys.
            Tuple<string, char>[] encodingTelecomunication = new[]
            {
                new Tuple<string, char>("290_1", '1'), // No Tunneling
                new Tuple<string, char>("290_2", '2'), // Modbus over TCP
                new Tuple<string, char>("290_3", '3'), // BACnet over TCP
            };
            // Two entries share the character '3'. A search by character therefore finds more than
            // one order value, while a search by order value still finds exactly one character.
            Tuple<string, char>[] encodingHeatCarrier = new[]
            {
                new Tuple<string, char>("300_1", '1'), // Water
                new Tuple<string, char>("300_2", '2'), // Glycol
                new Tuple<string, char>(CUSTOM_GLYCOL, '3'), // Customer Specific Glycol
                new Tuple<string, char>(GENERIC, '3'),
            };
            // Eleven letters, A to K, in the same order as the CalculatorType decoder. The catalog
            // default is 'A'.
            Tuple<string, char>[] encodingCalculatorPhysics = new[]
            {
                 new Tuple<string, char>("310_A", 'A'), // Volume
                 new Tuple<string, char>("310_B", 'B'), // Mass
                 new Tuple<string, char>("310_C", 'C'), // BDE
                 new Tuple<string, char>("310_D", 'D'), // BDV
                 new Tuple<string, char>("310_E", 'E'), // TGR
                 new Tuple<string, char>("310_F", 'F'), // DTF
                 new Tuple<string, char>("310_G", 'G'), // Twin-E
                 new Tuple<string, char>("310_H", 'H'), // Twin-V
                 new Tuple<string, char>("310_I", 'I'), // Flow
                 new Tuple<string, char>("310_J", 'J'), // Flow Adder
                 new Tuple<string, char>("310_K", 'K'), // 8 Tariffs
            };
            // Three values, '1' to '3'. The catalog entry for this place is not optional and
            // defaults to '1'.
            Tuple<string, char>[] encodingParameterization = new[]
            {
                new Tuple<string, char>("320_1", '1'), // Standard 1L-Pulse
                new Tuple<string, char>("320_2", '2'), // Pulse/Side once adjustable (IMP EBS)
                new Tuple<string, char>("320_3", '3'), // Customer-specific (additional, separate code)
            };
            // Fifteen letters, A to O. The catalog default is 'B', not the first entry.
            Tuple<string, char>[] encodingConformity = new[]
            {
                new Tuple<string, char>("330_A", 'A'), // CE
                new Tuple<string, char>("330_B", 'B'), // CE (MID)
                new Tuple<string, char>("330_C", 'C'), // Cooling DE
                new Tuple<string, char>("330_D", 'D'), // Cooling CH
                new Tuple<string, char>("330_E", 'E'), // CE M (MID) + Cooling DE
                new Tuple<string, char>("330_F", 'F'), // CE M (MID) + Cooling CH
                new Tuple<string, char>("330_G", 'G'), // SCS
                new Tuple<string, char>("330_H", 'H'), // Verification CH
                new Tuple<string, char>("330_I", 'I'), // Verification DE
                new Tuple<string, char>("330_J", 'J'), // MID/CE – MIRINOR Essen (DE)
                new Tuple<string, char>("330_K", 'K'), // Cooling/CE – MIRINOR Essen (DE)
                new Tuple<string, char>("330_L", 'L'), // BDE/CE – MIRINOR Essen (DE)
                new Tuple<string, char>("330_M", 'M'), // MID/CE – NorsaNo (DE)
                new Tuple<string, char>("330_N", 'N'), // Cooling/CE – NorsaNo (DE)
                new Tuple<string, char>("330_O", 'O'), // BDE/CE – NorsaNo (DE)
            };
            // Labeling, marking, logo and key management all default to '0' in the catalog, and
            // all four are marked optional.
            Tuple<string, char>[] encodingLabeling = new[]
            {
                new Tuple<string, char>("350_0", '0'), // No specific labels
                new Tuple<string, char>("350_1", '1'), // Measuring Point + Label
                new Tuple<string, char>("350_2", '2'), // Label according to AJ 9.022
            };
            // Marking has only '0' and '1', so any other character at index 17 does not decode.
            Tuple<string, char>[] encodingMarking = new[]
            {
                new Tuple<string, char>("360_0", '0'), // No specific marking
                new Tuple<string, char>("360_1", '1'), // Marking according to DIN 43863-5
            };
            // The logo values '0' to '2' match the Branding decoder at place 18.
            Tuple<string, char>[] encodingLogo = new[]
            {
                new Tuple<string, char>("370_0", '0'), // No logo
                new Tuple<string, char>("370_1", '1'), // Dradatia Logo
                new Tuple<string, char>("370_2", '2'), // LORBEFEN-T Logo
            };

            // Key Management System
            Tuple<string, char>[] encodingEncryptionInfo = new[]
            {
                new Tuple<string, char>("400_0", '0'), // Standard RF Keys
                new Tuple<string, char>("400_1", '1'), // Customer RF Keys
                new Tuple<string, char>("400_2", '2'), // Individual RF Keys with KMS Platform
            };

            // The Default values give the characters used when an order leaves a place open.
            // Optional marks places that an order may omit.
            KeyCatalog = new Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode>
            {
                {  KeyInfo.EnumProductKeyPlaces.Revision,
                    new KeyCode
                    { Name = Tag_00_VER, Default = 'B', Place = 0, Encoding = encodingRevision, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Model,
                    new KeyCode
                    { Name = Tag_01_MOD, Default = '1', Place = 1, Encoding = encodingModel }
                },
                {  KeyInfo.EnumProductKeyPlaces.Function,
                    new KeyCode
                    { Name = Tag_02_FUN, Default = 'A', Place = 2, Encoding = encodingCalculatorFunction }
                },
                {  KeyInfo.EnumProductKeyPlaces.TemperatureSensor,
                    new KeyCode
                    { Name = Tag_03_TEM, Default = '3', Place = 3, Encoding = encodingTemperatureSensor }
                },
                {  KeyInfo.EnumProductKeyPlaces.InstallationSide,
                    new KeyCode
                    { Name = Tag_04_INS, Default = 'C', Place = 4, Encoding = encodingInstallationSide }
                },
                {  KeyInfo.EnumProductKeyPlaces.Socket1,
                    new KeyCode
                    { Name = Tag_05_OP1, Default = 'A', Place = 5, Encoding = encodingSockets, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Socket2,
                    new KeyCode
                    { Name = Tag_06_OP2, Default = 'A', Place = 6, Encoding = encodingSocket1, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Socket3,
                    new KeyCode
                    { Name = Tag_07_OP3, Default = 'A', Place = 7, Encoding = encodingSocket2, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Socket4,
                    new KeyCode
                    { Name = Tag_08_OP4, Default = 'A', Place = 8, Encoding = encodingSocket3, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Socket5,
                    new KeyCode
                    { Name = Tag_09_OP5, Default = 'A', Place = 9, Encoding = encodingSocket4, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Socket6,
                    new KeyCode
                    { Name = Tag_10_OP6, Default = 'A', Place = 10, Encoding = encodingSocket5, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Tunneling,
                    new KeyCode
                    { Name = Tag_11_TCP, Default = '1', Place = 11, Encoding = encodingTelecomunication, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.HeatCarrier,
                    new KeyCode
                    { Name = Tag_12_HEA, Default = '1', Place = 12, Encoding = encodingHeatCarrier }
                },
                {  KeyInfo.EnumProductKeyPlaces.CalculatorType,
                    new KeyCode
                    { Name = Tag_13_CAL, Default = 'A', Place = 13, Encoding = encodingCalculatorPhysics }
                },
                {  KeyInfo.EnumProductKeyPlaces.Parameterization,
                    new KeyCode
                    { Name = Tag_14_PAR, Default = '1', Place = 14, Encoding = encodingParameterization }
                },
                {  KeyInfo.EnumProductKeyPlaces.Conformity,
                    new KeyCode
                    { Name = Tag_15_CON, Default = 'B', Place = 15, Encoding = encodingConformity }
                },
                {  KeyInfo.EnumProductKeyPlaces.Labeling,
                    new KeyCode
                    { Name = Tag_16_LAB, Default = '0', Place = 16, Encoding = encodingLabeling, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.Marking,
                    new KeyCode
                    { Name = Tag_17_MAR, Default = '0', Place = 17, Encoding = encodingMarking, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.SpecificLogo,
                    new KeyCode
                    { Name = Tag_18_LOG, Default = '0', Place = 18, Encoding = encodingLogo, Optional = true }
                },
                {  KeyInfo.EnumProductKeyPlaces.KeyManagement,
                    new KeyCode
                    { Name = Tag_19_KMS, Default = '0', Place = LENGTH, Encoding = encodingEncryptionInfo, Optional = true }
                },
            };

            // Revision decoder for index 0. 'A' and 'B' are the only letters accepted there.
            KeyRevision = new KeyInfo
            {
                Description = "Revision",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Revision].Place,
                Length = 1,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.Revision, "Initial Version")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.Revision, "B, October 2022")),
                }
            };

            // Reads indices 1 and 2 as one token. Only the ten listed pairs are valid, so a model
            // and function that are each valid alone can still fail together only if the pair is
            // missing here.
            ModelFunction = new KeyInfo
            {
                Description = "Model & Function",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Model].Place,
                Length = 2,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1A", new Tuple<EnumArticles, string>(EnumArticles.StandardEnergy, "Standard Energy")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2A", new Tuple<EnumArticles, string>(EnumArticles.SmartEnergy, "Smart Energy")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3A", new Tuple<EnumArticles, string>(EnumArticles.EnergyBox, "Standard Energy RW")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("4A", new Tuple<EnumArticles, string>(EnumArticles.EnergyBox, "Smart Energy RW")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1B", new Tuple<EnumArticles, string>(EnumArticles.StandardFlow, "Standard Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2B", new Tuple<EnumArticles, string>(EnumArticles.SmartFlow, "Smart Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3B", new Tuple<EnumArticles, string>(EnumArticles.FlowBox, "Standard Flow RW")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("4B", new Tuple<EnumArticles, string>(EnumArticles.FlowBox, "Smart Flow RW")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("5A", new Tuple<EnumArticles, string>(EnumArticles.AdvancedEnergy, "Advanced Energy")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("5B", new Tuple<EnumArticles, string>(EnumArticles.AdvancedFlow, "Advanced Flow")),
                }
            };

            // Model and Function decode to EnumArticles.Undefined with text only. The article
            // values come from ModelFunction.
            Model = new KeyInfo
            {
                Description = "Model",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Model].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Standard")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Smart")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Box Standard RW")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("4", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Box Smart RW")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("5", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Advanced")),
                }
            };

            // The ten ModelFunction pairs cover every combination of the five model digits and
            // these two letters. A code that passes Model and Function therefore also has a listed
            // pair.
            Function = new KeyInfo
            {
                Description = "Calculator Function",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Function].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Energy")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Flow")),
                }
            };

            // The article values here, SensorWithout to SensorPt1000, are the ones GetSensors
            // switches on when it reads Articles.
            TemperatureSensor = new KeyInfo
            {
                Description = "Temperature Sensor",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.TemperatureSensor].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.SensorWithout, "No Sensor")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.SensorFree, "Free")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.SensorPt100, "Pt100")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("4", new Tuple<EnumArticles, string>(EnumArticles.SensorPt500, "Pt500")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("5", new Tuple<EnumArticles, string>(EnumArticles.SensorPt1000, "Pt1000")),
                }
            };

            // 'F' marks the side as irrelevant for flow variants. The catalog default for this
            // place is 'C'.
            InstallationSide = new KeyInfo
            {
                Description = "Installation Side",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.InstallationSide].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.ColdSide, "Cold")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.HotSide, "Hot")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.InstallationFlow, "Irrelevant (Flow)")),
                }
            };

            // The six socket decoders share the same sixteen letters. 'A' is an empty slot, and a
            // socket letter outside A to P does not decode.
            Socket1 = new KeyInfo
            {
                Description = "Socket 1",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket1].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "Empty")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.MBus, "M-Bus")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.N2Open, "N2Open (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.KNX, "KNX")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.JBUS, "JBUS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)")),
                }
            };

            // Same sixteen entries as Socket1; only Description and Place differ. Each socket has
            // its own list, so editing one table leaves the other sockets unchanged.
            Socket2 = new KeyInfo
            {
                Description = "Socket 2",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket2].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "Empty")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.MBus, "M-Bus")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.N2Open, "N2Open (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.KNX, "KNX")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.JBUS, "JBUS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)")),
                }
            };

            // Socket 3 at place 7, with the same sixteen entries as the other sockets.
            Socket3 = new KeyInfo
            {
                Description = "Socket 3",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket3].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "Empty")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.MBus, "M-Bus")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.N2Open, "N2Open (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.KNX, "KNX")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.JBUS, "JBUS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)")),
                }
            };

            // Socket 4 at place 8, with the same sixteen entries as the other sockets.
            Socket4 = new KeyInfo
            {
                Description = "Socket 4",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket4].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "Empty")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.MBus, "M-Bus")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.N2Open, "N2Open (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.KNX, "KNX")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.JBUS, "JBUS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)")),
                }
            };

            // Socket 5 at place 9, with the same sixteen entries as the other sockets.
            Socket5 = new KeyInfo
            {
                Description = "Socket 5",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket5].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "Empty")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.MBus, "M-Bus")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.N2Open, "N2Open (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.KNX, "KNX")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.JBUS, "JBUS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)")),
                }
            };

            // Socket 6 at place 10, the last socket and the one that RevisionB sends to slot 5.
            Socket6 = new KeyInfo
            {
                Description = "Socket 6",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket6].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "Empty")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.MBus, "M-Bus")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.AOU2, "2x Current Output 0/4-20mA passiv (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Modbus, "Modbus/RTU (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.BACnet, "BACnet MS/TP (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.N2Open, "N2Open (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.MBusRS485, "M-Bus (RS-485)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.KNX, "KNX")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.LON_Volume, "LON TP/FT-10 Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.LON_BDE, "LON TP/FT-10 BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.LON_Mass, "LON TP/FT-10 Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.LON_Flow, "LON TP/FT-10 Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.JBUS, "JBUS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.LoRa868MHz, "LoRa 868MHz")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.AOUActive, "2x Current Output 0/4-20mA Passive/Active (2AOU)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)")),
                }
            };

            // '1' decodes to NoTunneling. The catalog default is also '1', so an order that leaves
            // this optional place open yields no tunnel.
            Tunneling = new KeyInfo
            {
                Description = "Tunneling",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Tunneling].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.NoTunneling, "No protocol tunnel")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.ModBusOverTCP, "ModBus over TCP/IP")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.ModBusOverTCP, "BACnet over TCP/IP")),
                }
            };

            // The medium place accepts only '1' to '3'. The catalog's extra '3' entry has no
            // separate decoder entry.
            HeatCarrier = new KeyInfo
            {
                Description = "Medium",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.HeatCarrier].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.CarrierWater, "Water")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.CarrierGlycolSet, "Glycol List")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.CarrierGlycolList, "Customer Specific Glycol"))
                }
            };

            // Eleven entries, A to K, in the same order as encodingCalculatorPhysics, with one
            // article value per letter.
            CalculatorType = new KeyInfo
            {
                Description = "Calculator Type",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.CalculatorType].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.Type_Volume, "Volume")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.Type_Mass, "Mass")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.Type_BDE, "BDE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.Type_BDV, "BDV")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.Type_TGR, "TGR")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.Type_DTF, "DTF")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.Type_TwinE, "Twin-E")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.Type_TwinV, "Twin-V")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.Type_Flow, "Flow")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.Type_FlowAdder, "Flow Adder")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.Type_8Tariffs, "8 Tariffs")),
                }
            };

            // '1' is the standard setting and the catalog default for place 14.
            Parameterization = new KeyInfo
            {
                Description = "Parameterization",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Parameterization].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.Standard1LPulse, "Standard")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.OnceAdjustable, "Pulse/Side once adjustable (IMP EBS)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.CustomerSpecific, "Customer-specific (additional, separate code)")),
                }
            };

            // Fifteen entries, A to O, in the same order as encodingConformity. 'B' is the catalog
            // default.
            Conformity = new KeyInfo
            {
                Description = "Conformity",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Conformity].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.CE, "Standard CE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.CE_MID, "CE M (MID)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.CoolingDE, "Cooling DE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.CoolingCH, "Cooling CH")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.CE_MID_CoolingDE, "CE M (MID) + Cooling DE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.CE_MID_CoolingCH, "CE M (MID) + Cooling CH")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.SCS, "SCS")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.VerificationCH, "Verification CH")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.VerificationDE, "Verification DE")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.BRIVETO_Essen_CE, "MID/CE – MIRINOR Essen (DE)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.BRIVETO_Essen_Cooling, "Cooling/CE – MIRINOR Essen (DE)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.BRIVETO_Essen_BDE, "BDE/CE – MIRINOR Essen (DE)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.NorsaNo_CE, "MID/CE – NorsaNo (DE)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.NorsaNo_Cooling, "Cooling/CE – NorsaNo (DE)")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.NorsaNo_BDE, "BDE/CE – NorsaNo (DE)")),
                }
            };

            // '0' is the catalog default for this optional place at index 16.
            Labeling = new KeyInfo
            {
                Description = "Labeling",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Labeling].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.StandardLabels, "No specific labels")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.MeasuringPoint, "Measuring Point + Label")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.AccordingAJ9_022, "Label according to AJ 9.022")),
                }
            };

            // Two entries, matching encodingMarking, for index 17.
            Marking = new KeyInfo
            {
                Description = "Marking",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Marking].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.WithoutMarking, "No specific marking")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.MarkingDIN43863_5, "Marking according to DIN 43863-5")),
                }
            };

            // Reads the SpecificLogo place at index 18. '0' means no specific logo and is the
            // catalog default.
            Branding = new KeyInfo
            {
                Description = "Logo",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.SpecificLogo].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.CompanyLogo, "No specific logo")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.DradatiaLogo, "Dradatia Logo")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.LORBEFEN_Logo, "LORBEFEN-T Logo")),
                }
            };

            // Decoder for the last place, radio key management. It accepts '0' to '2', and the
            // catalog default is '0'.
            EncryptionInfo = new KeyInfo
            {
                Description = "Key Management System",
                Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.KeyManagement].Place,
                KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>
                {
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.StandardRF_Keys, "Standard RF Keys")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.CustomerRF_Keys, "Customers RF Keys")),
                    new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.IndividualRF_Keys, "Individual RF Keys with KMS Platform")),
                }
            };
            // Returning true lets this call serve as the INITIALIZED field initializer, and no
            // path returns false. An exception thrown inside would surface as a
            // TypeInitializationException when the type is first used.
            return true;
        }
    }

}
