/*
 * Parses the shared header of a page telegram and provides the byte-splitting helpers that derived
 * pages reuse on the same telegram. The data constructor splits on byte value 59 and reads the
 * first five fields as hex numbers and the sixth as the identifier text. Derived constructors run
 * after it and read the later fields. Value changes are reported through the writePage event and
 * export goes through takeVisitor, while derived pages supply their own control, value text and
 * telegram answer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

namespace MySmartPage
{
  //
  // Diese Klasse stellt im allgemeinen nur eine Erweiterung dar, die prüft ob die Telegramme so ankommen wie es sein soll.
  // Dies ist in der Schutzklasse ValidPage realisiert.
  //
  // Jede Page besitzt einer Funktion zum berechnen der Page aus einem Telegram.
  //
  [Serializable]
  public abstract class ValidPage : IPageData.IPage 
  {
    public int m_PageType;

    public int m_Locklevel;

    public int m_CurrentLocklevel;

    public int m_Row = -1, m_Column = -1;

    public string m_Identifier;
    
    //
    // Den Wert aller Seiten als String ausgeben. (z.B. Messwert)
    //
    public abstract String ValueToString(char separator);    

    public event IPageData.PageEventHandler writePage;
    
    //
    // Position getter
    //
    public int Row
    {
      get
      {
        return m_Row;
      }
    }
    //
    // Position getter
    //
    public int Column
    {
      get
      {
        return m_Column;
      }
    }
    
    /// <summary>
    /// Without a telegram every number is -1 and the identifier is the text "-1".
    /// </summary>
    public ValidPage()
    {
      m_PageType = -1;
      m_Locklevel = -1;
      m_CurrentLocklevel = -1;
      m_Column = -1; 
      m_Row = -1;
      m_Identifier = "-1";
    }
    
    public ValidPage(byte[] dataMBus)
    {
      List<byte[]> plistPage;
      
      plistPage = splitArray(dataMBus, 59);
      
      // Field order is page type, lock level, current lock level, column, row, identifier. Column
      // comes before row.
      if (plistPage.Count >= 6)
      {
        m_PageType = HexString2Int(System.Text.Encoding.Default.GetString(plistPage[0]));
        m_Locklevel = HexString2Int(System.Text.Encoding.Default.GetString(plistPage[1]));
        m_CurrentLocklevel = HexString2Int(System.Text.Encoding.Default.GetString(plistPage[2]));
        m_Column = HexString2Int(System.Text.Encoding.Default.GetString(plistPage[3]));
        m_Row = HexString2Int(System.Text.Encoding.Default.GetString(plistPage[4]));
        m_Identifier = System.Text.Encoding.Default.GetString(plistPage[5]);
      }
      else
      {
        throw (new System.Exception("ValidPage: Zu wenige Parameter:\n" +
                                    System.Text.Encoding.Default.GetString(dataMBus) +
                                    "\n\n"));
      }
    }    
    
    //
    // Funktion die das Control der Page zurückgibt.
    //
    public virtual System.Windows.Forms.UserControl Control
    {
      get
      {
        return null;
      }
    }
    
    public int PageType
    { 
      get
      {
        return m_PageType;
      }
      set
      {
        m_PageType = value;
      }
    }
    
    public int Locklevel
    {
      get
      {
        return m_Locklevel;
      }
      set
      {
        m_Locklevel = value;
      }
    }
    
    public int CurrentLocklevel
    {
      get
      {
        return m_CurrentLocklevel;
      }
      set
      {
        m_CurrentLocklevel = value;
      }
    }
    
    public String Identifier
    {
      get
      {
        return m_Identifier;
      }
      set
      {
        m_Identifier = value;
      }
    }

    public override String ToString()
    {      
      return  "Page type:\t" + m_PageType.ToString() +
              "\nChange loclevel:\t" + m_Locklevel.ToString() +
              "\nCurrent loclevel:\t" + m_CurrentLocklevel.ToString() +
              "\nRow:\t" + m_Row.ToString() +
              "\nColumn:\t" + m_Column.ToString() +
              "\nIdentifier:\t" + m_Identifier;
    }    
    
    //
    // Geänderten Wert der Page über das Ereignis writePage melden.
    //
    protected void executeWritePage(IPageData.IPage page)
    {
      // Raises nothing when no handler is attached or page is null, so callers need not check
      // either.
      if ((writePage != null) && (page != null))
      {
        writePage(page);
      }
    }
    
    public void takeVisitor(IPageData.IDataExport devDataExporter)
    {
      // Passes this page to the exporter, which reads whatever it needs through the public
      // members.
      devDataExporter.collectData(this);
    }
    
    public virtual String getMBusData()
    {
      return "";
    }
    
    //
    //Functions
    //
    private int HexString2Int(String strHex)
    {
    	// Keeps only hex digits and drops every other character. For example, "0x1A" becomes
    	// "01A", which parses to 26.
    	string strCollection = "";

    	foreach (char c in strHex)
    	{
    		if (IsHexDigit(c))
    			strCollection += c.ToString();
    	}

    	// A field with no hex digit leaves an empty string, and int.Parse throws on it.
    	return int.Parse(strCollection, System.Globalization.NumberStyles.HexNumber);
    }
    
    private bool IsHexDigit(char c)
    {
        int intUpperCaseA = System.Convert.ToInt32('A');
        int intZero = System.Convert.ToInt32('0');

        // Upper-casing first lets 'a' to 'f' pass the same range test as 'A' to 'F'.
        c = Char.ToUpper(c);
        int intCharCode = System.Convert.ToInt32(c);

        if (intCharCode >= intUpperCaseA && intCharCode < intUpperCaseA + 6)
            return true;

        if (intCharCode >= intZero && intCharCode < intZero + 10)
            return true;

        return false;
    }
    
    public String[] splitStrings(byte[] btyTelegram, byte btySplitter)
    {
      int intLoop;
      int intCount = 0;
      
      //
      // Trennzeichen zählen
      //
      intLoop = 0;
      
      // Starts at one because n splitters separate n + 1 pieces, which sizes the array exactly for
      // the loop below.
      intCount = 1;
      for (; intLoop < btyTelegram.Length; intLoop++)
      {
        if (btySplitter == btyTelegram[intLoop])
        {
          intCount++;
        }
      }    
      
      //
      // Rückgabearray der privaten Funktion erstellen
      //
      String[] strElementArray = new String[intCount];
      
      int intLastSplitter = 0;
			int intCounter = 0;
			
			//
      // Jetzt durch alle Werte durchgehen und die Trennzeichen setzen
      //
      intLoop = 0;
      for (; intLoop < btyTelegram.Length; intLoop++)
      {
        if (btyTelegram[intLoop] == btySplitter)
        {
          // Each splitter ends a piece that starts after the previous splitter, so adjacent
          // splitters give an empty string.
          strElementArray[intCounter++] = 
                      System.Text.Encoding.Default.GetString(getSubArray(btyTelegram, intLastSplitter, intLoop));
					intLastSplitter = intLoop + 1;
        }
      }    
      
      //
      // Letztes Array, welches nicht mit einem Trennzeichen getrennt wurde, hinzufügen
      //
      if (intLastSplitter <= btyTelegram.Length)
      {
        // Always true, so the last piece is always added. A telegram ending in the splitter
        // therefore gets an empty last string, and an empty telegram gives one empty string.
        strElementArray[intCounter] = 
                    System.Text.Encoding.Default.GetString(getSubArray(btyTelegram, intLastSplitter, btyTelegram.Length));
      }      
      
      //
      // Fertiges gesplittetes Array zurückgeben
      //
      return strElementArray;
    }
    
    public List<byte[]> splitArray(byte[] btyTelegram, byte btySplitter)
    {
      List<byte[]> plistElement = new List<byte[]>(30);
      int intLastSplitter = 0;
                      
      for (int intLoop = 0; intLoop < btyTelegram.Length; intLoop++)
      {
        if (btyTelegram[intLoop] == btySplitter)
        {
          plistElement.Add(getSubArray(btyTelegram, intLastSplitter, intLoop));

          intLastSplitter = intLoop + 1;
        }
      }    
      
      // Unlike splitStrings, a trailing splitter adds no empty last entry. Empty fields between
      // two splitters still appear as empty arrays.
      if (intLastSplitter < btyTelegram.Length)
      {
        plistElement.Add(getSubArray(btyTelegram, intLastSplitter, btyTelegram.Length));
      }         
      
      return plistElement;
    }
    
    private byte[] getSubArray(byte[] btyTelegram, int intStart, int intEnd)
    {
      List<byte> plistByteList = new List<byte>(50);
      
      // Copies the half-open range from intStart up to but not including intEnd, so equal bounds
      // give an empty array.
      for (int intLoop = intStart; intLoop < intEnd; intLoop++)
      {
        plistByteList.Add(btyTelegram[intLoop]);
      }
      
      return plistByteList.ToArray();
    }
    
    public String[] getStringElements(List<byte[]> arlListList)
    {
      List<String> plistStringList = new List<String>(10);
      
      for (int intLoop = 0; intLoop < arlListList.Count; intLoop++)
      {
        // Each field is decoded with the system default encoding, the same encoding the
        // constructors use.
        plistStringList.Add(System.Text.Encoding.Default.GetString(arlListList[intLoop]));
      }

      return plistStringList.ToArray();
    }
  }
}
