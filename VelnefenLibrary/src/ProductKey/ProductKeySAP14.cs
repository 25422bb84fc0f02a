/*
 * Decodes a calculator product key of fourteen places, optionally preceded by a one-character
 * revision, into option entries of EnumArticles values and display texts. InitialiseStatic runs
 * once through the INITIALIZED field initializer and fills KeyCatalog and one KeyInfo table per
 * place; every instance shares these static tables. Initialize normalizes the text to fifteen
 * characters, and RevisionA then resolves each attribute into Value and fills the two socket
 * slots. GetFunction and GetSensors read Value, while GetModel and Articles decode the stored Code
 * directly. Articles stores failure details in LastException and LastErrorMessage before it
 * throws.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Utilities.Extensions;

namespace ProductKey
{
  /// <summary>
  /// Initial product code version 14 places
  /// </summary>
  public class ProductKeySAP14 : ProductKeySAP
  {
    /// <summary>
    /// Counts the places without the leading revision character. Initialize accepts text of LENGTH
    /// or LENGTH + 1 characters, and a LENGTH-character code gets 'A' prefixed so that the
    /// EnumPlace indices line up.
    /// </summary>
    public const int LENGTH = 14;
    /// <summary>
    /// Default for the Revision property. It is the only revision character listed in
    /// encodingRevision and in KeyRevision's codes.
    /// </summary>
    public const char REVISION = 'A';

    // --------------------------------------------------------- Fix encoding sequences
    #region Fix encoding sequences
    public static readonly string Tag_00_VER = "Z_CALIII_VER_SM";
    /// <summary>
    /// The tags become the Name of each KeyCode in KeyCatalog and the keys of MappedKeys. Static
    /// field initializers run in textual order, so these must stay above INITIALIZED, or
    /// InitialiseStatic would read them as null.
    /// </summary>
    public static readonly string Tag_01_MOD = "Z_CALIII_MOD_SM";
    public static readonly string Tag_02_FUN = "Z_CALIII_FUN_SM";
    public static readonly string Tag_03_TEM = "Z_CALIII_TEM_SM";
    public static readonly string Tag_04_INS = "Z_CALIII_INS_SM";
    public static readonly string Tag_05_OP1 = "Z_CALIII_OP1_SM";
    public static readonly string Tag_06_OP2 = "Z_CALIII_OP2_SM";
    public static readonly string Tag_07_HEA = "Z_CALIII_HEA_SM";
    public static readonly string Tag_08_CAL = "Z_CALIII_CAL_SM";
    public static readonly string Tag_09_PAR = "Z_CALIII_PAR_SM";
    public static readonly string Tag_10_CON = "Z_CALIII_CON_SM";
    public static readonly string Tag_11_LAB = "Z_CALIII_LAB_SM";
    public static readonly string Tag_12_MAR = "Z_CALIII_MAR_SM";
    public static readonly string Tag_13_LOG = "Z_CALIII_LOG_SM";
    public static readonly string Tag_14_KMS = "Z_CALIII_KMS_SM";
    #endregion // Fix encoding sequences

    #region Static attributes
    /// <summary>
    /// These static tables are assigned by InitialiseStatic and shared by every instance. Each
    /// KeyInfo gets its Place from the matching KeyCatalog entry.
    /// </summary>
    public static KeyInfo KeyRevision { get; protected set; }
    /// <summary>
    /// Spans the Model and Function places as one two-character token. It carries the EnumArticles
    /// value for the model, while the separate Model and Function tables hold only texts with
    /// EnumArticles.Undefined.
    /// </summary>
    public static KeyInfo ModelFunction { get; protected set; }
    public static KeyInfo Model { get; protected set; }
    public static KeyInfo Function { get; protected set; }
    public static KeyInfo TemperatureSensor { get; protected set; }
    public static KeyInfo InstallationSide { get; protected set; }
    public static KeyInfo Socket1 { get; protected set; }
    public static KeyInfo Socket2 { get; protected set; }
    public static KeyInfo HeatCarrier { get; protected set; }
    public static KeyInfo CalculatorType { get; protected set; }
    public static KeyInfo Parameterization { get; protected set; }
    public static KeyInfo Conformity { get; protected set; }
    public static KeyInfo Labeling { get; protected set; }
    public static KeyInfo Marking { get; protected set; }
    public static KeyInfo Branding { get; protected set; }
    public static KeyInfo EncryptionInfo { get; protected set; }

    /// <summary>
    /// Keyed by place. Each KeyCode holds the tag name, the default character, its index from
    /// EnumPlace and the character encoding table for that place.
    /// </summary>
    public static Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> KeyCatalog { get; protected set; }
#endregion // Static attributes

    public override Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> GetKeyCatalog()
    {
      // Returns the shared static dictionary itself rather than a copy, so a caller's changes to
      // it are seen by every instance.
      return KeyCatalog;
    }

    public override Dictionary<string, KeyInfo.EnumProductKeyPlaces> MappedKeys()
    {
      // Built fresh on each call as the reverse of KeyCatalog's names. It maps each of the fifteen
      // tags to its place, with Tag_13 mapped to SpecificLogo and Tag_14 to KeyManagement.
      Dictionary<string, KeyInfo.EnumProductKeyPlaces> mapped = new Dictionary<string, KeyInfo.EnumProductKeyPlaces>
      {
        { Tag_00_VER, KeyInfo.EnumProductKeyPlaces.Revision }
        ,
        { Tag_01_MOD, KeyInfo.EnumProductKeyPlaces.Model }
        ,
        { Tag_02_FUN, KeyInfo.EnumProductKeyPlaces.Function }
        ,
        { Tag_03_TEM, KeyInfo.EnumProductKeyPlaces.TemperatureSensor }
        ,
        { Tag_04_INS, KeyInfo.EnumProductKeyPlaces.InstallationSide }
        ,
        { Tag_05_OP1, KeyInfo.EnumProductKeyPlaces.Socket1 }
        ,
        { Tag_06_OP2, KeyInfo.EnumProductKeyPlaces.Socket2 }
        ,
        { Tag_07_HEA, KeyInfo.EnumProductKeyPlaces.HeatCarrier }
        ,
        { Tag_08_CAL, KeyInfo.EnumProductKeyPlaces.CalculatorType }
        ,
        { Tag_09_PAR, KeyInfo.EnumProductKeyPlaces.Parameterization }
        ,
        { Tag_10_CON, KeyInfo.EnumProductKeyPlaces.Conformity }
        ,
        { Tag_11_LAB, KeyInfo.EnumProductKeyPlaces.Labeling }
        ,
        { Tag_12_MAR, KeyInfo.EnumProductKeyPlaces.Marking }
        ,
        { Tag_13_LOG, KeyInfo.EnumProductKeyPlaces.SpecificLogo }
        ,
        { Tag_14_KMS, KeyInfo.EnumProductKeyPlaces.KeyManagement }
      };

      return mapped;
    }

    /// <summary>
    /// Extract the article definitions from the product code itself.
    /// </summary>
    public override Tuple<EnumArticles, string> GetModel
    {
      get
      {
        // Uses the two-place ModelFunction table instead of Model, because only that table pairs
        // tokens with real EnumArticles values, for example "1B" with StandardFlow. This reads
        // Code directly and does not depend on Value having been filled by Initialize.
        KeyInfo model = ModelFunction;
        Tuple<EnumArticles, string> article = model.Decode(Code);
        return article;
      }
    }

    public override string GetFunction
    {
      get
      {
        string function = "invalid";
        // Value is filled by RevisionA, and entries are matched by Place (index 2) rather than by
        // reference. If Initialize was not run, or this place failed to resolve, the result stays
        // "invalid".
        KeyInfo info = Value.FirstOrDefault(a => a.Place == Function.Place);
        if (null != info)
        {
          function = info.ArticleText; ;
        }
        return function;
      }
    }


    /// <summary>
    /// Extract the article definitions from the product code itself.
    /// </summary>
    public override string[] GetSensors
    {
      get
      {
        string[] sensors = null;
        // Sensors are only reported when RevisionA resolved the sensor place. The array itself
        // comes from Articles, which decodes the whole Code.
        KeyInfo info = Value.FirstOrDefault(a => a.Place == TemperatureSensor.Place);
        if (null != info)
        {
          // Articles throws if any place of Code fails to decode, so this getter can throw even
          // when the sensor place was resolved. Articles holds one sensor entry, so exactly one
          // case can apply.
          foreach (var article in Articles)
          {
            switch (article.Item1)
            {
              // "No sensor" (key '1') leaves the result null, the same as when the sensor place
              // was not resolved. For example, key '2' gives SensorFree and all three sensor
              // names.
              case EnumArticles.SensorWithout:
                break;
              case EnumArticles.SensorFree:
                sensors = new string[] { "Pt100", "Pt500", "Pt1000" };
                break;
              case EnumArticles.SensorPt100:
                sensors = new string[] { "Pt100" };
                break;
              case EnumArticles.SensorPt500:
                sensors = new string[] { "Pt500" };
                break;
              case EnumArticles.SensorPt1000:
                sensors = new string[] { "Pt1000" };
                break;
            }
          }
        }

        return sensors;
      }
    }

    /// <summary>
    /// Returns the key generation specific
    /// attribute collection.
    /// </summary>
    public override List<KeyInfo> Attributes
    {
      get
      {
        // A new list of fifteen entries on every call, in place order 0 to 14. It uses Model and
        // Function separately, so RevisionA resolves each single place. The order fixes the order
        // of Value, of the debug output and of the joined error messages.
        return new List<KeyInfo> { KeyRevision, Model, Function, TemperatureSensor, InstallationSide, Socket1, Socket2,
                                   HeatCarrier, CalculatorType, Parameterization, Conformity, Labeling, Marking, Branding, EncryptionInfo };
      }
    }

    /// <summary>
    /// Retrieve the list of all calculator product options
    /// described by the Product key.
    /// </summary>
    public override List<Tuple<EnumArticles, string>> Articles
    {
      get
      {
        List<Tuple<EnumArticles, string>> results = null;
        KeyInfo info = null;
        // Clearing both first means the check after the try reflects only this call.
        LastException = null;
        LastErrorMessage = "";

        try
        {
          // Thirteen entries in fixed order: model and function first, then sensor, installation
          // side, sockets 1 and 2, carrier, calculator type, parameterization, conformity,
          // labeling, marking, logo and key management. The revision place is not included.
          results = new List<Tuple<EnumArticles, string>>();

          // info always holds the table being decoded, so the catch block can name the place that
          // failed.
          info = ModelFunction;
          results.Add(info.Decode(Code));
          info = TemperatureSensor;
          results.Add(info.Decode(Code));
          info = InstallationSide;
          results.Add(info.Decode(Code));
          info = Socket1;
          results.Add(info.Decode(Code));
          info = Socket2;
          results.Add(info.Decode(Code));
          info = HeatCarrier;
          results.Add(info.Decode(Code));
          info = CalculatorType;
          results.Add(info.Decode(Code));
          info = Parameterization;
          results.Add(info.Decode(Code));
          info = Conformity;
          results.Add(info.Decode(Code));
          info = Labeling;
          results.Add(info.Decode(Code));
          info = Marking;
          results.Add(info.Decode(Code));
          info = Branding;
          results.Add(info.Decode(Code));
          info = EncryptionInfo;
          results.Add(info.Decode(Code));
        }
        catch (Exception e)
        {
          LastException = e;
          if (null != info)
          {
            LastErrorMessage = "Exception caught while reading product key '" + Code + "', ";
            // Example: a failure in ModelFunction (Place 1, Length 2) appends "Model & Function :
            // Code[1 .. 2] = " followed by the token that info.Token returns. A one-place table
            // prints the single character Code[Place]. A Length below 1 matches neither branch, so
            // the message ends after ", ".
            if (1 == info.Length)
            {
              LastErrorMessage += string.Format("{0} : Code[{1}] = '{2}'", info.Description, info.Place, Code[info.Place]);
            }
            else if (1 < info.Length)
            {
              LastErrorMessage += string.Format("{0} : Code[{1} .. {2}] = '{3}'", info.Description, info.Place, info.Place + info.Length-1, info.Token(Code));
            }
          }
          else
          {
            LastErrorMessage = "Exception caught while reading product key '" + Code + "'.";
          }

          // Debug.WriteLine calls are compiled only into DEBUG builds, so this trace is absent
          // from release builds.
          Debug.WriteLine(e.ToString());
          results = null;
        }
        if (null != LastException)
        {
          // The thrown exception carries only a generic message. The failing place and the inner
          // exception are available only through LastErrorMessage and LastException, so callers
          // that need them must read those after catching.
          throw new Exception("Failed to get articles from product code.");
        }

        return results;
      }
    }

    /// <summary>
    /// Refine the list of key attributes from the passed code text.
    /// </summary>
    /// <param name="text">A properly formatted ProductKeySAP text</param>
    /// <returns>If the operation was successful</returns>
    public override bool Initialize(string text)
    {
      bool success = false;

      // RevisionA appends its per-place errors to this, so it must be cleared before each run.
      LastErrorMessage = "";

      // text must not be null, because text.Length is read before any other check.
      switch (text.Length)
      {
        case LENGTH:
          // A fourteen-character key gets the revision 'A' prefixed, so RevisionA always sees
          // fifteen characters with the revision at index 0, matching EnumPlace.
          success = RevisionA("A" + text);
          break;
        case 1 + LENGTH:
          // A fifteen-character key is passed unchanged. Its first character is not checked here
          // and is left to the KeyRevision table during RevisionA.
          success = RevisionA(text);
          break;
        default:
          // Only the empty string gets the "must not be empty" message. Every other wrong length
          // gets the length message, which is formatted with the instance's Length.
          if (string.IsNullOrEmpty(text))
          {
            throw new Exception("Product Key must not be empty!");
          }
          throw new Exception(string.Format("Product Key must have {0} characters!", Length));
      }


      return success;
    }

    /// <summary>
    /// Resolves every attribute of the normalized text and rebuilds Value, returning false if any
    /// place failed. The loop never stops early, so the errors for all bad places are collected in
    /// one pass.
    /// </summary>
    protected bool RevisionA(string text)
    {
      bool success = true;
      // Reflection supplies the trace prefix, giving "ProductKeySAP14.RevisionA" here.
      MethodBase method = MethodInfo.GetCurrentMethod();
      string className = method.DeclaringType.Name;
      string traceMethod = className + "." + method.Name;

      // Value is replaced, not extended, so results from an earlier Initialize are discarded.
      // Places that fail to resolve get no entry at all.
      Value = new List<KeyInfo>();

      Debug.WriteLine(string.Format("\n{0}({1}): Initialize Product Key (1+{2} places).", traceMethod, text, LENGTH));
      foreach (var attribute in Attributes)
      {
        // A null result marks this place as invalid; the attribute's LastErrorMessage is then
        // appended below.
        KeyInfo found = attribute.KeyFromProductCode(text);
        // These substrings run in every build, because they sit outside the Debug.WriteLine calls.
        // Each requires Place + Length to be at most text.Length, or Substring throws. Example:
        // Length 1 at Place 5 in a fifteen-character text gives left of 5 characters, a token of 1
        // and right of 9.
        string left = text.Substring(0, attribute.Place);
        string token = text.Substring(attribute.Place, attribute.Length);
        string right = text.Substring(attribute.Place + attribute.Length, text.Length - (attribute.Place + attribute.Length));
        Debug.WriteLine("  " + attribute.Description);
        // The null-conditional operators keep this trace from throwing when the place did not
        // resolve.
        Debug.WriteLine("  Code " + left + "[" + token + "]" + right + "      " + token + " -> " + attribute.Description + " = " + found?.ArticleText);
        Debug.WriteLine("    " + found?.DebugText);

        if (null != found)
        {
          Value.Add(found);
        }
        else
        {
          success = false;
          // Messages from several failing places are joined with ", ", with no leading separator
          // before the first.
          if (!string.IsNullOrEmpty(LastErrorMessage))
          {
            LastErrorMessage += ", ";
          }
          LastErrorMessage += attribute.LastErrorMessage;
        }
        // Slots are chosen by comparing places, Socket1 at index 5 and Socket2 at index 6, and
        // found is passed even when it is null. The two slot indices match MAX_SLOT_COUNT.
        if (Socket1.Place == attribute.Place)
        {
          Slot(0, found);
        }
        else if (Socket2.Place == attribute.Place)
        {
          Slot(1, found);
        }
      }

      return success;
    }

    #region Member variables
    /// <summary>
    /// The instance initializer reads MAX_SLOT_COUNT at construction time, after static
    /// initialization has finished, so it starts at 2.
    /// </summary>
    private byte m_SlotCount = MAX_SLOT_COUNT;
    #endregion // Member variables

    public override byte SlotCount
    {
      get => m_SlotCount;
      set
      {
        // Clamps to the maximum: 5 becomes 2, while 0 and 1 stay as they are. The setter does not
        // resize the Slots array.
        m_SlotCount = Math.Min(value, MAX_SLOT_COUNT);
      }
    }

    /// <summary>
    /// Starts as 'A'. The string constructor overwrites it from the code.
    /// </summary>
    public override char Revision { get; protected set; } = REVISION;

    /// <summary>
    /// Assigning this field runs InitialiseStatic during static initialization, in textual order.
    /// The Tag fields above are already set, but MAX_SLOT_COUNT below is not yet assigned, so
    /// InitialiseStatic would read it as 0.
    /// </summary>
    public static readonly bool INITIALIZED = InitialiseStatic();

    public static readonly byte MAX_SLOT_COUNT = 2;
    /// <summary>
    /// Builds every static table and always returns true. It is public, and calling it again
    /// replaces KeyCatalog and every KeyInfo with new objects, which breaks reference comparisons
    /// against tables held from before.
    /// </summary>
    public static bool InitialiseStatic()
    {
      #region Char encodings

      // Each encoding pairs a string name with the key character allowed at that place; the arrays
      // become KeyCode.Encoding below.
      Tuple<string, char>[] encodingRevision = new Tuple<string, char>[]
      {
        new Tuple<string, char>("000_A", 'A')
      };
      Tuple<string, char>[] encodingModel = new Tuple<string, char>[]
      {
        new Tuple<string, char>("100_1", '1'),
        new Tuple<string, char>("100_2", '2'),
        new Tuple<string, char>("100_3", '3'),
        new Tuple<string, char>("100_4", '4'),
      };
      Tuple<string, char>[] encodingFunction = new Tuple<string, char>[]
      {
        new Tuple<string, char>("110_A", 'A'),
        new Tuple<string, char>("110_B", 'B')
      };
      Tuple<string, char>[] encodingSensor = new Tuple<string, char>[]
      {
        new Tuple<string, char>("120_1", '1'),
        new Tuple<string, char>("120_2", '2'),
        new Tuple<string, char>("120_3", '3'),
        new Tuple<string, char>("120_4", '4'),
        new Tuple<string, char>("120_5", '5')
      };
      Tuple<string, char>[] encodingInstallation = new Tuple<string, char>[]
      {
        new Tuple<string, char>("130_C", 'C'),
        new Tuple<string, char>("130_H", 'H'),
        new Tuple<string, char>("130_F", 'F')
      };
      Tuple<string, char>[] encodingSocket = new Tuple<string, char>[]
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
        new Tuple<string, char>("200_P", 'P')
      };
      Tuple<string, char>[] encodingSocket2 = new Tuple<string, char>[]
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
        new Tuple<string, char>("210_P", 'P')
      };
      // Both CUSTOM_GLYCOL and GENERIC map to '3', so the character '3' carries two encoding
      // names.
      Tuple<string, char>[] encodingCarrier = new Tuple<string, char>[]
      {
        new Tuple<string, char>("300_1", '1'),
        new Tuple<string, char>("300_2", '2'),
        new Tuple<string, char>(CUSTOM_GLYCOL, '3'),
        new Tuple<string, char>(GENERIC, '3')
      };
      Tuple<string, char>[] encodingCalculator = new Tuple<string, char>[]
      {
        new Tuple<string, char>("310_A", 'A'),
        new Tuple<string, char>("310_B", 'B'),
        new Tuple<string, char>("310_C", 'C'),
        new Tuple<string, char>("310_D", 'D'),
        new Tuple<string, char>("310_E", 'E'),
        new Tuple<string, char>("310_F", 'F'),
        new Tuple<string, char>("310_G", 'G'),
        new Tuple<string, char>("310_H", 'H'),
        new Tuple<string, char>("310_I", 'I'),
        new Tuple<string, char>("310_J", 'J'),
        new Tuple<string, char>("310_K", 'K')
      };
      Tuple<string, char>[] encodingParametrization = new Tuple<string, char>[]
      {
        new Tuple<string, char>("320_1", '1'),
        new Tuple<string, char>("320_2", '2'),
        new Tuple<string, char>("320_3", '3')
      };
      Tuple<string, char>[] encodingConformity = new Tuple<string, char>[]
      {
        new Tuple<string, char>("330_A", 'A'),
        new Tuple<string, char>("330_B", 'B'),
        new Tuple<string, char>("330_C", 'C'),
        new Tuple<string, char>("330_D", 'D'),
        new Tuple<string, char>("330_E", 'E'),
        new Tuple<string, char>("330_F", 'F'),
        new Tuple<string, char>("330_G", 'G'),
        new Tuple<string, char>("330_H", 'H'),
        new Tuple<string, char>("330_I", 'I'),
        new Tuple<string, char>("330_J", 'J'),
        new Tuple<string, char>("330_K", 'K'),
        new Tuple<string, char>("330_L", 'L'),
        new Tuple<string, char>("330_M", 'M'),
        new Tuple<string, char>("330_N", 'N'),
        new Tuple<string, char>("330_O", 'O')
      };
      Tuple<string, char>[] encodingLabeling = new Tuple<string, char>[]
      {
        new Tuple<string, char>("350_0", '0'),
        new Tuple<string, char>("350_1", '1'),
        new Tuple<string, char>("350_2", '2')
      };
      Tuple<string, char>[] encodingMarking = new Tuple<string, char>[]
      {
        new Tuple<string, char>("360_0", '0'),
        new Tuple<string, char>("360_1", '1')
      };
      Tuple<string, char>[] encodingSpecific = new Tuple<string, char>[]
      {
        new Tuple<string, char>("370_0", '0'),
        new Tuple<string, char>("370_1", '1'),
        new Tuple<string, char>("370_2", '2')
      };
      Tuple<string, char>[] encodingEncryption = new Tuple<string, char>[]
      {
        new Tuple<string, char>("400_0", '0'),
        new Tuple<string, char>("400_1", '1'),
        new Tuple<string, char>("400_2", '2')
      };
      #endregion // Char encodings

      // Each entry takes its Place from EnumPlace, so the catalog's indices follow the enum order.
      // Only the revision place is marked Optional.
      KeyCatalog = new Dictionary<KeyInfo.EnumProductKeyPlaces, KeyCode> {

        { KeyInfo.EnumProductKeyPlaces.Revision,          new KeyCode { Name = Tag_00_VER, Default = 'A', Place = (int)EnumPlace.Revision, Encoding = encodingRevision , Optional = true} }
        ,
        { KeyInfo.EnumProductKeyPlaces.Model,             new KeyCode { Name = Tag_01_MOD, Default = '1', Place = (int)EnumPlace.Model, Encoding = encodingModel } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Function,          new KeyCode { Name = Tag_02_FUN, Default = 'A', Place = (int)EnumPlace.Function, Encoding = encodingFunction } }
        ,
        { KeyInfo.EnumProductKeyPlaces.TemperatureSensor, new KeyCode { Name = Tag_03_TEM, Default = '3', Place = (int)EnumPlace.TemperatureSensor, Encoding = encodingSensor } }
        ,
        { KeyInfo.EnumProductKeyPlaces.InstallationSide,  new KeyCode { Name = Tag_04_INS, Default = 'C', Place = (int)EnumPlace.InstallationSide, Encoding = encodingInstallation } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Socket1,           new KeyCode { Name = Tag_05_OP1, Default = 'A', Place = (int)EnumPlace.Socket1, Encoding = encodingSocket } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Socket2,           new KeyCode { Name = Tag_06_OP2, Default = 'A', Place = (int)EnumPlace.Socket2, Encoding = encodingSocket2 } }
        ,
        { KeyInfo.EnumProductKeyPlaces.HeatCarrier,       new KeyCode { Name = Tag_07_HEA, Default = '1', Place = (int)EnumPlace.HeatCarrier, Encoding = encodingCarrier } }
        ,
        { KeyInfo.EnumProductKeyPlaces.CalculatorType,    new KeyCode { Name = Tag_08_CAL, Default = 'A', Place = (int)EnumPlace.CalculatorType, Encoding = encodingCalculator } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Parameterization,  new KeyCode { Name = Tag_09_PAR, Default = '1', Place = (int)EnumPlace.Parameterization, Encoding = encodingParametrization } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Conformity,        new KeyCode { Name = Tag_10_CON, Default = 'B', Place = (int)EnumPlace.Conformity, Encoding = encodingConformity } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Labeling,          new KeyCode { Name = Tag_11_LAB, Default = '0', Place = (int)EnumPlace.Labeling, Encoding = encodingLabeling } }
        ,
        { KeyInfo.EnumProductKeyPlaces.Marking,           new KeyCode { Name = Tag_12_MAR, Default = '0', Place = (int)EnumPlace.Marking, Encoding = encodingMarking } }
        ,
        { KeyInfo.EnumProductKeyPlaces.SpecificLogo,      new KeyCode { Name = Tag_13_LOG, Default = '0', Place = (int)EnumPlace.SpecificLogo, Encoding = encodingSpecific } }
        ,
        { KeyInfo.EnumProductKeyPlaces.KeyManagement,     new KeyCode { Name = Tag_14_KMS, Default = '0', Place = (int)EnumPlace.KeyManagement, Encoding = encodingEncryption } }
      };

      #region KeyInfo tuples

      // One place wide, with "A" as its only code.
      KeyRevision = new KeyInfo
      {
        Description = "Revision",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Revision].Place,
        Length = 1,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>> {
          new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.Revision, "Initial Version"))
        }
      };


      // Place 1 with Length 2 covers indices 1 and 2 together. "3A" and "4A" both map to
      // EnergyBox, and "3B" and "4B" both map to FlowBox; the entries differ only in their texts.
      ModelFunction = new KeyInfo
      {
        Description = "Model & Function",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Model].Place,
        Length = 2,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>> {

          new KeyValuePair<string, Tuple<EnumArticles, string>>("1A", new Tuple<EnumArticles, string>(EnumArticles.StandardEnergy, "Standard Energy")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2A", new Tuple<EnumArticles, string>(EnumArticles.SmartEnergy, "Smart Energy")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3A", new Tuple<EnumArticles, string>(EnumArticles.EnergyBox, "Standard Energy RW")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("4A", new Tuple<EnumArticles, string>(EnumArticles.EnergyBox, "Smart Energy RW")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1B", new Tuple<EnumArticles, string>(EnumArticles.StandardFlow, "Standard Flow")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2B", new Tuple<EnumArticles, string>(EnumArticles.SmartFlow, "Smart Flow")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3B", new Tuple<EnumArticles, string>(EnumArticles.FlowBox, "Standard Flow RW")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("4B", new Tuple<EnumArticles, string>(EnumArticles.FlowBox, "Smart Flow RW"))
        }
      };

      // No Length is set here. All entries are Undefined, so this table supplies only the text
      // that RevisionA stores in Value.
      Model = new KeyInfo
      {
        Description = "Model",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Model].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>> {
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Standard")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Smart")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Box Standard RW")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("4", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Box Smart RW"))
        }
      };

      Function = new KeyInfo
      {
        Description = "Calculator Function",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Function].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Energy")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.Undefined, "Flow"))
        }
      };

      // These codes drive GetSensors: '1' gives no sensors, '2' gives all three names, and '3' to
      // '5' give one name each.
      TemperatureSensor = new KeyInfo
      {
        Description = "Temperature Sensor",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.TemperatureSensor].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>> {
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.SensorWithout, "No Sensor")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.SensorFree, "Free")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.SensorPt100, "Pt100")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("4", new Tuple<EnumArticles, string>(EnumArticles.SensorPt500, "Pt500")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("5", new Tuple<EnumArticles, string>(EnumArticles.SensorPt1000, "Pt1000"))
        }
      };
      InstallationSide = new KeyInfo
      {
        Description = "Installation Side",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.InstallationSide].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>> {
          new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.ColdSide, "Cold")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.HotSide, "Hot")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.InstallationFlow, "Irrelevant (Flow)"))
        }
      };
      // Socket1 and Socket2 hold the same sixteen codes as separate objects with different places.
      // RevisionA relies on those places to choose slot 0 or slot 1.
      Socket1 = new KeyInfo
      {
        Description = "Socket 1",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket1].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "No Module")),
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
          new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)"))
        }
      };
      Socket2 = new KeyInfo
      {
        Description = "Socket 2",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Socket2].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.EmptySlot, "No Module")),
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
          new KeyValuePair<string, Tuple<EnumArticles, string>>("P", new Tuple<EnumArticles, string>(EnumArticles.PulseOut, "2x Pulse Output (2DOU)"))
        }
      };
      // Three codes, matching the characters '1' to '3' in encodingCarrier.
      HeatCarrier = new KeyInfo
      {
        Description = "Medium",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.HeatCarrier].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.CarrierWater, "Water")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.CarrierGlycolSet, "Glycol List")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.CarrierGlycolList, "Customer Specific Glycol"))
        }
      };
      // Eleven codes, A to K, the same letters as encodingCalculator.
      CalculatorType = new KeyInfo
      {
        Description = "Calculator Type",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.CalculatorType].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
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
          new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.Type_8Tariffs, "8 Tariffs"))
        }
      };
      // Six codes for the parameterization place. This object is replaced by the assignment that
      // follows Conformity.
      Parameterization = new KeyInfo
      {
        Description = "Parameterization",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Parameterization].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.Standard1LPulse, "Standard")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.MeasuringPoint, "Measuring point with label")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.OnceAdjustable, "Pulse/Side once adjustable (IMP EBS)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("4", new Tuple<EnumArticles, string>(EnumArticles.OnceAdjustable, "Pulse/Side once adjustable (IMP EBS) + Labeling")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("5", new Tuple<EnumArticles, string>(EnumArticles.CustomerSpecific, "Customer-specific (additional, separate code)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("6", new Tuple<EnumArticles, string>(EnumArticles.AccordingAJ9_022, "Label according to AJ 9.022"))
        }
      };
      // Fifteen codes, A to O, the same letters as encodingConformity.
      Conformity = new KeyInfo
      {
        Description = "Conformity",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Conformity].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("A", new Tuple<EnumArticles, string>(EnumArticles.CE, "Standard CE")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("B", new Tuple<EnumArticles, string>(EnumArticles.CE_MID, "CE M (MID)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("C", new Tuple<EnumArticles, string>(EnumArticles.CoolingDE, "Cooling DE")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("D", new Tuple<EnumArticles, string>(EnumArticles.CoolingCH, "Cooling CH")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("E", new Tuple<EnumArticles, string>(EnumArticles.CE_MID_CoolingDE, "CE M (MID) + Cooling DE")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("F", new Tuple<EnumArticles, string>(EnumArticles.CE_MID_CoolingCH, "CE M (MID) + Cooling CH")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("G", new Tuple<EnumArticles, string>(EnumArticles.SCS, "SCS")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("H", new Tuple<EnumArticles, string>(EnumArticles.VerificationCH, "Verification CH")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("I", new Tuple<EnumArticles, string>(EnumArticles.VerificationDE, "Verification DE")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("J", new Tuple<EnumArticles, string>(EnumArticles.BrivoTec_CE, "MID/CE – Northgate Utility (DE)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("K", new Tuple<EnumArticles, string>(EnumArticles.BrivoTec_Cooling, "Cooling/CE – Northgate Utility (DE)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("L", new Tuple<EnumArticles, string>(EnumArticles.BrivoTec_BDE, "BDE/CE – Northgate Utility (DE)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("M", new Tuple<EnumArticles, string>(EnumArticles.NorsaNo_CE, "MID/CE – NorsaNo (DE)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("N", new Tuple<EnumArticles, string>(EnumArticles.NorsaNo_Cooling, "Cooling/CE – NorsaNo (DE)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("O", new Tuple<EnumArticles, string>(EnumArticles.NorsaNo_BDE, "BDE/CE – NorsaNo (DE)"))
        }
      };
      // Being assigned after the six-code table above, this three-code table is the one that
      // Attributes, Articles and RevisionA use. Its codes '1' to '3' match the three entries of
      // encodingParametrization.
      Parameterization = new KeyInfo
      {
        Description = "Parameterization",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Parameterization].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.Standard1LPulse, "Standard")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.OnceAdjustable, "Pulse/Side once adjustable (IMP EBS)")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("3", new Tuple<EnumArticles, string>(EnumArticles.CustomerSpecific, "Customer-specific (additional, separate code)"))
        }
      };
      // Codes '0' to '2', matching encodingLabeling.
      Labeling = new KeyInfo
      {
        Description = "Labeling",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Labeling].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.StandardLabels, "No specific labels")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.MeasuringPoint, "Measuring Point + Label")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.AccordingAJ9_022, "Label according to AJ 9.022"))
        }
      };
      // Codes '0' and '1', matching encodingMarking.
      Marking = new KeyInfo
      {
        Description = "Marking",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.Marking].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.WithoutMarking, "No specific marking")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.MarkingDIN43863_5, "Marking according to DIN 43863-5"))
        }
      };
      // Takes its place from SpecificLogo. Codes '0' to '2' match encodingSpecific.
      Branding = new KeyInfo
      {
        Description = "Logo",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.SpecificLogo].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.CompanyLogo, "No specific logo")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.DradatiaLogo, "Dradatia Logo")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.LORBEFEN_Logo, "LORBEFEN-T Logo"))
        }
      };
      // Takes its place from KeyManagement. Codes '0' to '2' match encodingEncryption.
      EncryptionInfo = new KeyInfo
      {
        Description = "Key Management System",
        Place = KeyCatalog[KeyInfo.EnumProductKeyPlaces.KeyManagement].Place,
        KeyCodes = new List<KeyValuePair<string, Tuple<EnumArticles, string>>>{
          new KeyValuePair<string, Tuple<EnumArticles, string>>("0", new Tuple<EnumArticles, string>(EnumArticles.StandardRF_Keys, "Standard RF Keys")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("1", new Tuple<EnumArticles, string>(EnumArticles.CustomerRF_Keys, "Customers RF Keys")),
          new KeyValuePair<string, Tuple<EnumArticles, string>>("2", new Tuple<EnumArticles, string>(EnumArticles.IndividualRF_Keys, "Individual RF Keys with KMS Platform"))
        }
      };
      #endregion // KeyInfo tuples

      return true;
    }

    /// <summary>
    /// The character index of each place in the normalized fifteen-character key, from Revision at
    /// 0 to KeyManagement at 14. The values are consecutive, so inserting a member shifts every
    /// later place in KeyCatalog and in the KeyInfo tables.
    /// </summary>
    public enum EnumPlace
    {
      Revision = 0,
      Model,
      Function,
      TemperatureSensor,
      InstallationSide,
      Socket1,
      Socket2,
      HeatCarrier,
      CalculatorType,
      Parameterization,
      Conformity,
      Labeling,
      Marking,
      SpecificLogo,
      KeyManagement
    }
    // ------------------------------------------------------------------ Constructors ---

    public ProductKeySAP14()
      : base(LENGTH)
    {
      // SlotCount is 2 at this point, so the array has one element each for Socket1 and Socket2.
      Slots = new KeyInfo[SlotCount];
    }

    public ProductKeySAP14(string code) : base(code)
    {
      // An empty or fourteen-character code gets revision 'A'; any other code uses its first
      // character. Example: a fifteen-character code starting with 'A' also yields 'A'.
      Revision = code?.Length < 1 ? 'A' : LENGTH == code.Length ? 'A' : code[0];
      if (LENGTH == code.Length)
      {
        // Only a fourteen-character code is normalized here, after base(code) has already received
        // the unprefixed text.
        Code = "A" + code;
      }
    }
  }
}
