using System;
using System.Collections.Generic;
using System.Windows.Forms;               //UserControl
using System.IO;                          //StreamWriter
using System.Text;                        //Encoding
using GalvoRix;
using IData;
using MyPage;

namespace DataExportCSV
{
  public class CSVDataExport : IDataExport
  {
    public string Name
    {
        get { return ResourceFormatter.CreateInstance().getString("CSV"); }
    }

    public string[] FileEndings
    {
        get { return new string[] { ".csv", ".txt" }; }
    }

    public UserControl ConfiguratorControl
    {
        get { return _depConfigurator; }
    }

    public void writeHeader(List<IPage> cmpHeaderData)
    {
      string [] strHeader = new string[cmpHeaderData.Count];

      //Header generieren
      for (int i = 0; i < cmpHeaderData.Count; i++)
      {
        try
        {
          // A page whose header cannot be built puts the exception text in its header cell, so the
          // row keeps one cell per page.
          strHeader[i] = (cmpHeaderData[i]).getHeader(_depConfigurator.Separator);
        }
        catch (Exception exc)
        {
          strHeader[i] = exc.ToString();
        }
      }
      
      //Header zur Datenliste hinzufügen
      _arlCollectedData.Add(strHeader);

      // writeHeader adds a null group marker after the header row. Data collected afterwards
      // begins at index 2, which writeLoggerFormat relies on.
      startNewGroup();

    }

    public void collectData(IPage cmpGetDataFromPage)
    {
      Type type = cmpGetDataFromPage.GetType();

      //Daten aus entsprechendem Page-Typ absaugen
      try 
      {
        // Matching is by exact type, so subclasses of these page types match nothing and add no
        // row.
        if (type == typeof(NoPage))
        {
          getCNoPageData((NoPage)cmpGetDataFromPage);
        }
        else if (type == typeof(InfoPage))
        {
          getCInfoPageData((InfoPage)cmpGetDataFromPage);
        }
        else if (type == typeof(TextPage))
        {
          getCTextPageData((TextPage)cmpGetDataFromPage);
        }
        else if (type == typeof(IndexPage))
        {
          getCIndexPageData((IndexPage)cmpGetDataFromPage);
        }
        else if (type == typeof(MeterPage))
        {
          getCMeterPageData((MeterPage)cmpGetDataFromPage);
        }
        else if (type == typeof(DatePage))
        {
          getCDatePageData((DatePage)cmpGetDataFromPage);
        }
        else if (type == typeof(FloatPage))
        {
          getCFloatPageData((FloatPage)cmpGetDataFromPage);
        }
        else if (type == typeof(ListPage))
        {
          getCListPageData((ListPage)cmpGetDataFromPage);
        }
        else if (type == typeof(DoubleListPage))
        {
          getCDoubleListPageData((DoubleListPage)cmpGetDataFromPage);
        }
        else if (type == typeof(NumberPage))
        {
          getCNumberPageData((NumberPage)cmpGetDataFromPage);
        }
        else if (type == typeof(LinkPage))
        {
          getCLinkPageData((LinkPage)cmpGetDataFromPage);
        }

      }
      catch (Exception exc)
      {
        // Any failure while reading a page becomes an error row instead of aborting the whole
        // export. The exception text lands in the sixth cell.
        NoPage cmpErrorPage = new NoPage();
        cmpErrorPage.Exception = exc;
        getCNoPageData(cmpErrorPage);
      }

    }

    /// <summary>
    /// Starts a new group of data
    /// </summary>
    public void startNewGroup()
    {
      //Leere Zeile einfügen für neue Datengruppe
      _arlCollectedData.Add(null);
    }

    /// <summary>
    /// saves the collected data into the given file
    /// </summary>
    public void saveData(string strPathAndFileName)
    {
      FileStream fstStream = null;
      StreamWriter stwStreamWriter = null;

      try
      {
        //wenn keine Endung vorgeben wir eine
        string strExtension = Path.GetExtension(strPathAndFileName);
        // A missing extension gets ".csv". An existing extension, such as ".txt", is kept as
        // given.
        if( strExtension == null || strExtension == "" )
        {
          strPathAndFileName += ".csv";
        }

        //Datei öffnen & StreamWriter anhängen
        fstStream = File.Open(strPathAndFileName, FileMode.Create);
        // Encoding.Default is the system ANSI code page, so the file's bytes depend on the
        // machine's regional settings.
        stwStreamWriter = new StreamWriter(fstStream, Encoding.Default);

        if (_depConfigurator.RowBasedFormat)
        {
          writeRowBasedFormat(fstStream, stwStreamWriter);
        }
        else
        {
          writeLoggerFormat(fstStream, stwStreamWriter);
        }
      }
      finally
      {
        // The writer is closed before the stream so that its buffered text is flushed into the
        // still-open file.
        if (stwStreamWriter != null)
          stwStreamWriter.Close();

        if (fstStream != null)
          fstStream.Close();
      }

    }


    /// <summary>
    /// method to write contens into file in row-based format
    /// </summary>
    private void writeRowBasedFormat(FileStream fstStream, StreamWriter stwStreamWriter)
    {
      foreach (string[] row in _arlCollectedData)
      {
        if (row != null)
        {
          foreach (string s in row)
          {
            // Each cell is followed by the separator, so every row ends with a trailing separator.
            // A null cell throws here.
            stwStreamWriter.Write(s.Trim() + _depConfigurator.Separator);
          }
          stwStreamWriter.Write(Environment.NewLine);
        }
        else
        {
          // A null entry is a group marker and becomes an empty line in the row-based file.
          stwStreamWriter.Write(Environment.NewLine);
        }
      }
      stwStreamWriter.Flush();
      fstStream.Flush();
    }

    /// <summary>
    /// writes the contents into the file, the same way as the old SWNavigator did. This was created for a customer.
    /// </summary>
    private void writeLoggerFormat(FileStream fstStream, StreamWriter stwStreamWriter)
    {
      //Parameterdatei anlegen im Header steht Name des Boards und Version des Autarcs
      if (_arlCollectedData.Count > 0 && _arlCollectedData[0] != null && _arlCollectedData[0].Length > 1)
      {
        // Logger layout starts with the first two cells of the first collected row, normally the
        // header row written by writeHeader, followed by a blank line. A header row with fewer
        // than two cells skips this line.
        stwStreamWriter.Write(_arlCollectedData[0][0] + _depConfigurator.Separator + _arlCollectedData[0][1] + Environment.NewLine + Environment.NewLine);
      }

      //Erste Zeile mit x (y) befüllen - in den Datenzeilen stehen (in dieser Reihenfolge):
      //Identifier; Name Parameter; Value; Unit(leer falls nicht vorhanden)
      int i = 3;
      // Title line: walks data rows from index 3 upward and stops at the first row that is null or
      // has three or fewer cells, so the titles come only from the first data group.
      while (i >= 0)
      {
        if (i < _arlCollectedData.Count && _arlCollectedData[i] != null && _arlCollectedData[i].Length > 2)
        {
          // erste Zeile
          stwStreamWriter.Write(_arlCollectedData[i][0].Trim());
          if (_arlCollectedData[i].Length > 3)
          {
            // A fourth cell, the unit, is appended in brackets, e.g. "T1" with unit "°C" gives "T1
            // (°C)".
            stwStreamWriter.Write(" (" + _arlCollectedData[i][3].Trim() + ")");
          }
          // Trenner
          stwStreamWriter.Write(_depConfigurator.Separator);
          i++;
        }
        else
        {
          // No header information available
          i = -1;
        }

      }
      stwStreamWriter.Write(Environment.NewLine);


      // alle weiteren Zeilen füllen; nur die Zeilen, die auch was zu schreiben haben werden gefüllt.
      string strBuffer = "";
      string strSeperator = _depConfigurator.Separator;
      // Starts at index 2 so that the header row at 0 and the group break added by writeHeader at
      // 1 are skipped. Rows are gathered in strBuffer and written when a null group marker
      // arrives or, for the last group, after the final row.
      for (i = 2; i < _arlCollectedData.Count; i++)
      {
        // Rows with exactly two cells are dropped. Rows still in the buffer after the last null
        // marker are written after the loop.
        if (_arlCollectedData[i] != null)
        {
          if (_arlCollectedData[i].Length > 2)
          {
            //Name (Identifier) | Value | unit
            strBuffer = strBuffer + _arlCollectedData[i][1] + " (" + _arlCollectedData[i][0].Trim() + ")" + strSeperator + _arlCollectedData[i][2] + strSeperator;//Name, Identifier und Value + Trenner
            if (_arlCollectedData[i].Length > 3)
            {
              strBuffer = strBuffer + _arlCollectedData[i][3] + strSeperator; //Einheit falls vorhanden
            }
          }
          else if (_arlCollectedData[i].Length == 1)
          {
            // wenn in der logger-Datei eine Zeile für sich alleine steht, als ob es ein Fehlertext wäre
            // (z.B. InfoFiles)
            stwStreamWriter.Write(_arlCollectedData[i][0]);
            // A one-cell row, such as an info page identifier, is written straight away on its own
            // line. It therefore comes out before the buffered line of its group.
            stwStreamWriter.Write(Environment.NewLine);
          }
        }
        else
        {
          //Zeile komplett schreiben und neue anfangen
          stwStreamWriter.Write(strBuffer);
          stwStreamWriter.Write(Environment.NewLine);
          strBuffer = "";
        }
      }
      if (strBuffer != "")
      {
        stwStreamWriter.Write(strBuffer);
        stwStreamWriter.Write(Environment.NewLine);
      }

      stwStreamWriter.Flush();
      fstStream.Flush();

    }

    // methods to react on the different page-types:

    private void getCNoPageData(NoPage cmpGetDataFromPage)
    {
      // if there is an exception to note
      if (cmpGetDataFromPage.Exception != null)
      {
        // Only pages that carry an exception produce a row. A plain NoPage adds nothing.
        _arlCollectedData.Add(new String[] { "", "", "", "", "", cmpGetDataFromPage.Exception.ToString() });
      }
    }

    private void getCInfoPageData(InfoPage cmpGetDataFromPage)
    {
      _arlCollectedData.Add(new String[] { cmpGetDataFromPage.Identifier });
    }

    private void getCTextPageData(TextPage cmpGetDataFromPage)
    {
      String[] strNewLine = new String[4];
      strNewLine[0] = cmpGetDataFromPage.Identifier;
      strNewLine[1] = cmpGetDataFromPage.AssistanceText;
      // When the text count is neither 1 nor 2, cells 2 and 3 stay null, which fails later on
      // Trim.
      switch (cmpGetDataFromPage.IntNumberOfTexts)
      {
        case 1:
          strNewLine[2] = cmpGetDataFromPage.Text[0];
          strNewLine[3] = "";
          break;
        case 2:
          strNewLine[2] = cmpGetDataFromPage.Text[0];
          strNewLine[3] = cmpGetDataFromPage.Text[1];
          break;
      }
      _arlCollectedData.Add(strNewLine);
    }

    private void getCIndexPageData(IndexPage cmpGetDataFromPage)
    {
      _arlCollectedData.Add(new String[] { cmpGetDataFromPage.Identifier, cmpGetDataFromPage.AssistanceText, cmpGetDataFromPage.Value.ToString() });
    }

    private void getCMeterPageData(MeterPage cmpGetDataFromPage)
    {
      String[] strNewLine = new String[4];
      strNewLine[0] = cmpGetDataFromPage.Identifier;
      strNewLine[1] = cmpGetDataFromPage.AssistanceText;
      // The fraction is appended with a "." only if the reading has none yet and there is a
      // fraction, e.g. "-", "123", "45" gives "-123.45".
      if (cmpGetDataFromPage.MeterReading.Contains(".") || cmpGetDataFromPage.HighSolutionRest == "" )
        strNewLine[2] = cmpGetDataFromPage.Sign + cmpGetDataFromPage.MeterReading + cmpGetDataFromPage.HighSolutionRest; 
      else
        strNewLine[2] = cmpGetDataFromPage.Sign + cmpGetDataFromPage.MeterReading + "." + cmpGetDataFromPage.HighSolutionRest; 
      strNewLine[3] = cmpGetDataFromPage.Unit;
      _arlCollectedData.Add(strNewLine);
    }

    private void getCDatePageData(DatePage cmpGetDataFromPage)
    {
      _arlCollectedData.Add(new String[] { cmpGetDataFromPage.Identifier, cmpGetDataFromPage.AssistanceText, cmpGetDataFromPage.DateAndTime.ToString() });
    }

    private void getCFloatPageData(FloatPage cmpGetDataFromPage)
    {
      String[] strNewLine = new String[4];
      strNewLine[0] = cmpGetDataFromPage.Identifier;
      strNewLine[1] = cmpGetDataFromPage.AssistanceText;
      strNewLine[2] = cmpGetDataFromPage.CurrentValue;
      strNewLine[3] = cmpGetDataFromPage.Unit;
      _arlCollectedData.Add(strNewLine);
    }

    private void getCListPageData(ListPage cmpGetDataFromPage)
    {
      // The selected entry is looked up by index, so a CurrentElement outside Elements throws, and
      // collectData then records it as an error row.
      _arlCollectedData.Add(new String[] { cmpGetDataFromPage.Identifier, cmpGetDataFromPage.AssistanceText, cmpGetDataFromPage.Elements[cmpGetDataFromPage.CurrentElement]});
    }

    private void getCDoubleListPageData(DoubleListPage cmpGetDataFromPage)
    {
      String[] strNewLine = new String[4];
      strNewLine[0] = cmpGetDataFromPage.Identifier;
      strNewLine[1] = cmpGetDataFromPage.AssistanceText;
      strNewLine[2] = cmpGetDataFromPage.ElementListOne[cmpGetDataFromPage.CurrentElementOne];
      strNewLine[3] = cmpGetDataFromPage.ElementListTwo[cmpGetDataFromPage.CurrentElementTwo];
      _arlCollectedData.Add(strNewLine);
    }

    private void getCNumberPageData(NumberPage cmpGetDataFromPage)
    {
      String[] strNewLine = new String[4];
      strNewLine[0] = cmpGetDataFromPage.Identifier;
      strNewLine[1] = cmpGetDataFromPage.AssistanceText;
      strNewLine[2] = cmpGetDataFromPage.Value.ToString();
      strNewLine[3] = cmpGetDataFromPage.Unit;
      _arlCollectedData.Add(strNewLine);

    }

    private void getCLinkPageData(LinkPage cmpGetDataFromPage)
    {
      //keine Daten vorhanden
    }

    #region membervariables

    /// <summary>
    /// Holds the separator and the format choice, and is also handed out as the configuration
    /// control.
    /// </summary>
    DataExportCSV _depConfigurator = new DataExportCSV();
    // Daten, die exportiert werden sollen
    List<String[]> _arlCollectedData = new List<string[]>();

    #endregion membervariables

  }

}
