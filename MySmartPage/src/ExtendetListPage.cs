using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Klasse der erweiterbaren Listenseite im MyChallenger
  /// </summary>
  [Serializable]
  public class ExtendetListPage : ValidPage
  {
    public string strPreText;
    public string[] strElements;
    public int intCurrentElement;

    private ExtendetListPageControl _lpcControl = new ExtendetListPageControl();
    /// <summary>
    /// Konstruktor
    /// </summary>
    public ExtendetListPage()
      : base()
    { }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="dataMBus"></param>
    public ExtendetListPage(byte[] dataMBus)
      : base(dataMBus)
    {
      List<byte[]> Parameter = splitArray(dataMBus, 59);

      if (9 <= Parameter.Count)
      {
        this.strPreText = Encoding.Default.GetString(Parameter[6]);
        this.strElements = splitStrings(Parameter[7], 162);
        // int.Parse throws on a non-numeric field, so a malformed index aborts construction rather
        // than defaulting.
        this.intCurrentElement = int.Parse(Encoding.Default.GetString(Parameter[8]));

        //es wird auf allen seiten der höchste oder niedrigste Wert ausgewählt
        if (this.intCurrentElement < 0)
          this.intCurrentElement = 0;
        // Clamping to the top is done after the floor check, so with an empty element list the
        // index ends at -1; later indexing by it would then fail.
        if (this.intCurrentElement > this.strElements.Length - 1)
          this.intCurrentElement = this.strElements.Length - 1;
      }
      else
      {
        // Fewer than nine fields means the page cannot be built, so the constructor throws instead
        // of leaving the index, texts and element list unset.
        throw new Exception("ValidPage: Zu wenige Parameter:\n" + Encoding.Default.GetString(dataMBus) + "\n\n");
      }

      _lpcControl.PageData = this;  // Seite mit der UserControlleverbinden
    }

    /// <summary>
    /// Liefert das User Control der Seite
    /// </summary>
    public override UserControl Control
    {
      get { return _lpcControl; }
    }

    /// <summary>
    /// Liefert eine Stringdarstellung des Objekts
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      string strReturn, strPossibilitys;
      int intRun;

      strPossibilitys = "[";

      //Baut einen string mit den Möglichkeiten
      for (intRun = 0; intRun < this.strElements.Length; intRun++)
        strPossibilitys += (this.strElements[intRun] + ", ");

      //löscht das letzte Komma
      strPossibilitys = strPossibilitys.Remove(strPossibilitys.Length - 2, 2);

      strPossibilitys += "]";

      strReturn = base.ToString();
      strReturn += ("\nText:\t" + this.strPreText +
                    "\nElementlist:\t" + strPossibilitys +
                    "\nCurrent element:\t" + this.intCurrentElement.ToString());

      return strReturn;
    }

    /// <summary>
    /// Gibt die Aktuelle Eingabe zurück
    /// </summary>
    /// <returns></returns>
    public override string ValueToString(char separator)
    {
      // Elements may carry padding spaces, which are stripped only for display.
      return this.strElements[this.intCurrentElement].TrimStart(' ').TrimEnd(' ');
    }

    /// <summary>
    /// Gibt einen String zurück, der die Valide Page repräsentiert. Dieser String wird an den MyChallenger geschickt
    /// </summary>
    /// <returns></returns>
    public override string getMBusData()
    {
      // The device receives the index, not the element text, followed by a semicolon; for example
      // index 2 is sent as "2;".
      return intCurrentElement.ToString() + ";";
    }

    /// <summary>
    /// Liefert den zulässigen Wert
    /// </summary>
    /// <param name="intElement"></param>
    /// <returns></returns>
    public int checkDataCorectness(int intElement)
    {
      if (intElement < 0)       //Prüft auf zu kleine Werte
        intElement = 0;
      if (intElement > this.strElements.Length - 1)       //Prüft auf zu große Werte
        intElement = this.strElements.Length - 1;
      this.intCurrentElement = intElement;            //Schreibt das Ergebnis

      // The clamped index is stored before the write is triggered, so the page written always
      // carries a value in range.
      this.executeWritePage(this);
      return intElement;
    }
  }
}
