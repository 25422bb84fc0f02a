/*
 * Builds a list-selection page from a telegram and keeps the selected index inside the list. The
 * base constructor parses the header fields first. This constructor then reads field 6 as the
 * element list and field 7 as the current index, and links itself to its user control. Index
 * changes go through checkDataCorectness, which reports them through the base writePage event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MySmartPage
{
  [Serializable]
  public class UnitListPage : ValidPage
  {
    public String[] strElements;
    public int intCurrentElement;
    
    private UnitListPageControl _upcControl = new UnitListPageControl();
    
    public UnitListPage()
    {}
    
    
    public UnitListPage(byte[] dataMBus) : base(dataMBus)
    {
      List<byte[]> plistPage;
      
      // The base constructor does not keep its field list, so the telegram is split again on byte
      // value 59 to reach fields 6 and 7.
      plistPage = splitArray(dataMBus, 59);
      
      // A telegram with six or seven fields passes the base constructor but is rejected here.
      if (plistPage.Count >= 8)
      {
        strElements = splitStrings(plistPage[6], 162);
        // int.Parse throws on text that is not a plain decimal number, so a bad index field aborts
        // construction.
        intCurrentElement = int.Parse(System.Text.Encoding.Default.GetString(plistPage[7]));
        //
        //  Plausibilitätsprüfung der CurrentElement
        //
        if (intCurrentElement < 0)
        {
          intCurrentElement = 0;
        }
        
        // Example with 5 elements: an index of 9 becomes 4, and -3 becomes 0 above. splitStrings
        // always returns at least one entry, so this bound is never negative.
        if (intCurrentElement > strElements.Length - 1)
        {
          intCurrentElement = strElements.Length - 1;
        }
        
      }
      else
      {
        throw (new System.Exception("ValidPage: Zu wenige Parameter:\n" +
                                    System.Text.Encoding.Default.GetString(dataMBus) +
                                    "\n\n"));
      }
      
      //
      // Setze Daten noch in das Control
      //
      
      
      _upcControl.PageData = this;
    }

    //
    // Control der Page zurückgeben
    //
    public override System.Windows.Forms.UserControl Control
    {
      get
      {
        return _upcControl;
      }
    }

//
// Strings ausgeben
//
    
    //
    // Eigene Überschreibung des ToString().
    //
    public override String ToString()
    {
      String strElementList = "[";
         
      for (int intIndex = 0; intIndex < strElements.Length; intIndex++)
      {
        strElementList = strElementList + strElements[intIndex] + ", ";
      }
         
      // Removes the trailing ", ". The list always has at least one entry, so the string is long
      // enough.
      strElementList = strElementList.Remove(strElementList.Length - 2, 2);
      strElementList += "]";
      
      String strPage = base.ToString();
      
      return  strPage +
              "\nElementlist:\t" + strElementList +
              "\nCurrent element:\t" + intCurrentElement;
    }
        
    //
    // Der Wert der Seite kann auch mit dieser Funktion geholt werden: (Noch nicht vollständig implementiert, nur der Current Wert wird geholt)
    //
    public override String ValueToString(char separator)
    {
      return intCurrentElement.ToString().TrimStart(' ').TrimEnd(' ');
    }
    
    //
    // Wert für den MBus senden
    //
    
    public override String getMBusData()
    {
      return intCurrentElement.ToString() + ";";
    }       
    
    /// <summary>
    /// Clamps the requested index as the constructor does, stores it and raises writePage before
    /// returning the clamped value. For example, 7 on a 3-element list stores and returns 2.
    /// </summary>
    public int checkDataCorectness(int intElement)
    {
      if (intElement < 0)
      {
        intElement = 0;
      }
      
      if (intElement > strElements.Length - 1)
      {
        intElement = strElements.Length - 1;
      }
      
      intCurrentElement = intElement;
      
      executeWritePage(this);

      return intElement;
      
    }
    
  }
}
