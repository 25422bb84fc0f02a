/*
 * Provides static setup for the library. Static initialization of the class runs Initialize_Static
 * through the Initialized field, which reads RegisteredTypeAndId on the listed page types so their
 * static initialization runs, and then builds the shared VelnefenST3Production config. Initialize
 * separately loads the embedded Cascadia Mono font when BaseLibrary.Fonts reports it is not
 * initialized. DeviceInFocus is a shared slot for the current device.
 */
using BaseLibrary;
using VelnefenLibrary.Properties;
using MathNet.Numerics.LinearAlgebra.Single;
using Newtonsoft.Json;
using PageTypeDefinition;
using System;
using System.CodeDom;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace VelnefenLibrary
{
  /// <summary>
  /// Hauptklasse für Velnefen-ST-spezifische Arbeiten
  /// </summary>
  public class VelnefenSTLibrary
  {
    #region Constructor VelnefenLibrary
    public VelnefenSTLibrary()
    {
      /// muss hoffentlich nicht verwendet werden
    }
    #endregion
    #region Initialisierer statisch
    /// <summary>
    /// Static field initializers run in textual order, so this check completes before
    /// VelnefenST3Production below is constructed.
    /// </summary>
    public readonly static bool Initialized = Initialize_Static();
    public static bool Initialize_Static()
    {
      Type current_type = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
      // Debug.WriteLine is conditional on DEBUG, so release builds omit this trace.
      System.Diagnostics.Debug.WriteLine($"Initialized {current_type.Name} in Assembly {current_type.Assembly}");

      // Because && short-circuits, once a check yields false the remaining page types are no
      // longer read here, and this method does not trigger their static initialization.
      bool ok = true;
      /// [1] erzwingt für statische Objekte den Konstruktor aufzurufen
      /// die Objekte mit [2] stehen in der Liste
      /// Wird der Konstruktor wegen (der verbotenen) Zweitinstanz nicht aufgerufen, fehlen die Objekte
      ok = ok && counter_pagetyp.RegisteredTypeAndId;          // [1]
      ok = ok && datum_pagetyp.RegisteredTypeAndId;            // [1]
      ok = ok && float_pagetyp.RegisteredTypeAndId;            // [1]
      ok = ok && index_pagetyp.RegisteredTypeAndId;            // [2]
      ok = ok && info_pagetyp.RegisteredTypeAndId;             // [2]
      ok = ok && index_pagetyp.RegisteredTypeAndId;            // [2]
      ok = ok && list_pagetyp.RegisteredTypeAndId;             // [1]
      ok = ok && no_pagetyp.RegisteredTypeAndId;               // [1]
      ok = ok && nummer_pagetyp.RegisteredTypeAndId;           // [1]
      ok = ok && text_pagetyp.RegisteredTypeAndId;             // [1]
      ok = ok && unit_list_pagetyp.RegisteredTypeAndId;        // [1]
      ok = ok && zeit_pagetyp.RegisteredTypeAndId;             // [1]
      return ok;
    }

    public static VelnefenST3Config VelnefenST3Production = new VelnefenST3Config(ArticleDevice.MAX_SOCKET_COUNT);
    #endregion
    #region Initialisierer statisch
    public static void Initialize()
    {
      // Checked first so the font is loaded only while Fonts.Initialized is false.
      if (!BaseLibrary.Fonts.Initialized)
        BaseLibrary.Fonts.LoadEmbeddedFont(Properties.Resources.CascadiaMono_Regular);
    }
    #endregion
    #region public Properties
    public static VelnefenST DeviceInFocus = null;
    public readonly static int JAHRESWENDE_MONTH = 7;
    #endregion
  }
}
