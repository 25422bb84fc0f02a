/*
 * Provides a plugin control for browsing and editing a meter's page matrix through the DorreLia
 * driver. connect reads column 0 of every row into the left-hand menu. Selecting an entry reads
 * that row's columns and shows each valid page as an input control; edits from those controls come
 * back through PageEvent, which writes to the driver and reloads the row. Export writes the
 * checked rows to a CSV file, stepping a MEMORY row's index page through its range. The record
 * buttons switch the driver's recording on and off and save or load records through XML file
 * dialogs. Every driver read is preceded by a 100 ms pause, and connect, Export and the
 * parameterless LoadPage share the m_Progress field, which each creates, shows and closes back to
 * null in a finally block.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Resources;
using System.Reflection;

using PluginInterface;
using IPageData;
using MySmartPage;
using Progress;

namespace DorreLia
{
    /// <summary>
    /// Plugin control placed in the host's window; Host is the base class's host reference, and it
    /// must be a Form for GetProgressBar to work.
    /// </summary>
    public class ControlDorreLia : PluginControl
    {
        #region Members

        /// <summary>
        /// Der eigene Treiber
        /// </summary>
        private DorreLia m_Device;
        /// <summary>
        /// Ein eigenes Progress-Element, da das Plugin innerhalb eines ShowBackground-Methoden-Aufrufes ausgeführt wird
        /// </summary>
        private CalculatedProgress m_Progress;
        /// <summary>
        /// Gibt wieviele Zeilen das Element "Globale Seite" hat
        /// </summary>
        private uint m_MaxRows;
        /// <summary>
        /// Gibt wieviele Spalten das Element "Globale Seite" hat
        /// </summary>
        private uint m_MaxColumns;
        /// <summary>
        /// Gibt die letzte ausgelöste Exception wieder
        /// </summary>
        private string m_LastError;
        /// <summary>
        /// Das Trennzeichen für den Export läßt der Benutzer wählen
        /// </summary>
        private char Separator = ';';
        /// <summary>
        /// Das "Globale Seiten" Menu
        /// </summary>
        private ListView DeviceMenu;
        /// <summary>
        /// Holds DeviceMenu in its fixed left panel (162 px wide) and PanelPages in the resizable
        /// right panel.
        /// </summary>
        private SplitContainer splitContainer1;
        /// <summary>
        /// Die Seite mit den Eingabefeldern
        /// </summary>
        private Panel PanelPages;
        /// <summary>
        /// Die Toolleiste
        /// </summary>
        private ToolStrip toolStrip1;
        /// <summary>
        /// Mit diesem Button läßt sich die primary Adresse des Zählers zentral einstellen
        /// </summary>
        private ToolStripButton BtnSetPrimaryAdr;
        /// <summary>
        /// Clears the driver's records and turns recording on; only BtnStopRecord stays enabled
        /// while recording.
        /// </summary>
        private ToolStripButton BtnRecord;
        /// <summary>
        /// Starts disabled and becomes enabled only while a recording runs; clicking it stops
        /// recording and asks where to save.
        /// </summary>
        private ToolStripButton BtnStopRecord;
        /// <summary>
        /// Loads records from a file chosen by the user and reloads the selected page afterwards.
        /// </summary>
        private ToolStripButton BtnPlayRecord;
        /// <summary>
        /// Exports the rows checked in DeviceMenu; hovering over it toggles the menu's check boxes.
        /// </summary>
        private ToolStripButton BtnExport;
        /// <summary>
        /// Speichert den Pfad in den Makros gesichert werden.
        /// </summary>
        public string MakroPath = Path.GetTempPath();

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls, creates the driver and sets a default matrix of 10 rows by 11
        /// columns, which connect later replaces with the device's values.
        /// </summary>
        public ControlDorreLia()
        {
            // Must come first, because cultureChanged sets tool tips on buttons that
            // InitializeComponent creates.
            InitializeComponent();

            m_Device = new DorreLia();

            m_Progress = null;
            m_MaxRows = 10;
            m_MaxColumns = 11;

            cultureChanged();

            // Hands PrepareWrite to the driver, so an index page at row 7, column 1 leads to a
            // primary address change through SetPrimaryAddress.
            m_Device.PrepareWriteHandler = PrepareWrite;
        }
        #endregion

        #region Translation
        /// <summary>
        /// Reads strings from the embedded resource named after the assembly plus ".Text", for
        /// example "DorreLia.Text" when the assembly is called DorreLia.
        /// </summary>
        private static System.Resources.ResourceManager s_ResourceManager = new System.Resources.ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Text", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Diese Methode lädt einen Ressourcentext und übersetzt die steuerenen Zeichen.
        /// </summary>
        /// <param name="id">Der Zugriffsschlüssel auf die Ressource.</param>
        /// <returns>Der Text.</returns>
        public static string T(string id)
        {
            // Stays empty if the lookup throws, so callers get "" rather than an exception.
            string strReturnValue = "";
            try
            {
                // ResourceManager.GetString returns null for a key that is not in the resources,
                // so callers can receive null as well as "".
                strReturnValue = s_ResourceManager.GetString(id);
            }
            catch (System.Exception ex)
            {
                // A failed lookup is shown to the user in a message box instead of being passed
                // on.
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "ControlDorreLia - Text Ressource laden");
            }
            return strReturnValue;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Exposes the base class's Host under a public name; the getter and setter act on the same
        /// reference.
        /// </summary>
        public IPluginHost PluginHost
        {
            get { return Host; }
            set { Host = value; }
        }

        /// <summary>
        /// Liefert / setzt den Fortschrittsbalken
        /// </summary>
        public CalculatedProgress ProgressBar
        {
            get { return m_Progress; }
            set { m_Progress = value; }
        }

        /// <summary>
        /// Liefert / setzt die Anzahl Rows im GlobalPage Menu
        /// </summary>
        public uint MaxRows
        {
            // connect overwrites the backing field by reference through getMatrixInformation, so
            // this value reflects the connected device afterwards.
            get { return m_MaxRows; }
            set { m_MaxRows = value; }
        }

        /// <summary>
        /// Liefert / setzt die Anzahl Columns im GlobalPage Menu
        /// </summary>
        public uint MaxColumns
        {
            // Used as the exclusive upper column bound when pages are loaded or exported; with the
            // default 11, columns 1 to 10 are read.
            get { return m_MaxColumns; }
            set { m_MaxColumns = value; }
        }

        /// <summary>
        /// Liefert / setzt den zuletzt aufgetretenen Fehler
        /// </summary>
        public string LastError
        {
            // Holds the text of the last exception caught in LoadPage, ExportPage or PageEvent;
            // those methods report errors only here, not to the host.
            get { return m_LastError; }
            internal set { m_LastError = value; }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Forwards an error to the host with this control as its source; PageEvent uses its
        /// WriteAction value as the number.
        /// </summary>
        private void DorreLiaError(int number, string description)
        {
            Host.Error(number, description, this);
        }
        #endregion

        #region Application implementation

        #region Connection and disconnection commands

        /// <summary>
        /// Übernimmt die Verbindungsparameter
        /// </summary>
        public override void Initialize(int intConnectionCategory, int intConnectionType, string strDeviceName, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer)
        {
            // Only copies the parameters onto the driver; no connection is opened until connect
            // runs.
            m_Device.ConnectionCategory = intConnectionCategory;
            m_Device.ConnectionType = intConnectionType;
            m_Device.COMPort = strDeviceName;
            m_Device.Baudrate = intBaudRate;
            m_Device.PrimaryAddress = intPrimaryAddress;
            m_Device.SecondaryAddress = intSecondaryAddress;
            m_Device.TimeoutOffset = intTimeoutOffset;
        }

        /// <summary>
        /// Neue Katur setzen
        /// </summary>
        public override void cultureChanged()
        {
            // Reloads the tool tips from resources for the current culture through T.
            BtnSetPrimaryAdr.ToolTipText = T("BtnSetPrimaryAdr");
            BtnRecord.ToolTipText = T("BtnRecord");
            BtnPlayRecord.ToolTipText = T("BtnPlayRecord");
            BtnStopRecord.ToolTipText = T("BtnStopRecord");
        }

        /// <summary>
        /// Verbindung mit dem Gerät aufbauen
        /// </summary>
        public override void connect()
        {
            // Any exception is reported to the host as error 1000, and the finally block still
            // closes the progress window.
            try
            {
                // Creates the shared progress window before connecting; ProgressTick relies on it
                // being non-null until the finally block runs.
                m_Progress = GetProgressBar();

                // Connects the driver using the settings stored by Initialize.
                m_Device.connect();

                m_Progress.Show();

                // Passes the fields by reference so the device's column and row counts replace the
                // defaults of 11 and 10.
                m_Device.getMatrixInformation(ref m_MaxColumns, ref m_MaxRows, m_Progress);

                m_Progress.SubProgressStartValue = 0;
                // One step per row, matching the row loop below; for example, 8 rows gives a range
                // of 0 to 8.
                m_Progress.SubProgressEndValue = (int)MaxRows;
                m_Progress.SubProgressStepValue = 1;

                m_Progress.Show();

                ValidPage validPage = null;
                // DeviceMenu.Items.Clear() just below keeps a repeated connect from listing the
                // rows twice.
                IPage page = null;
                // A reconnect (the host's Cancel in the connection dialog) builds the menu anew.
                DeviceMenu.Items.Clear();
                // Reads the page in column 0 of each row; its identifier becomes the menu text,
                // and the page itself goes into the item's Tag for LoadPage and Export.
                for (uint index = 0; index < MaxRows; index++)
                {
                    // Pause einlegen zwischen dem lesen
                    System.Threading.Thread.Sleep(100);
                    // The driver takes the column first and the row second.
                    page = m_Device.readPage(0, (int)index);
                    m_Progress.SubProgressNextStep();
                    if (null == page)
                    {
                        // A null page ends the scan with error 5000; rows already added stay in
                        // the menu.
                        Host.Error(5000, m_Device.LastError, this);
                        break;
                    }

                    // Pages that are not ValidPage instances are skipped without an error and do
                    // not appear in the menu.
                    validPage = page as ValidPage;
                    if (null != validPage)
                        DeviceMenu.Items.Add(validPage.Identifier).Tag = validPage;
                }
            }
            catch (Exception e)
            {
                // Error code 1000 marks a failure during connect.
                Host.Error(1000, e.ToString(), this);
            }
            finally
            {
                // Resetting to null lets the next operation create its own progress window.
                if (null != m_Progress) { m_Progress.Close(); m_Progress = null; }
            }
        }

        /// <summary>
        /// Verbindung trennen
        /// </summary>
        public override void disconnect()
        {
            // A failure while disconnecting is reported to the host as error 2000.
            try
            {
                m_Device.disconnect();
            }
            catch (Exception e)
            {
                Host.Error(2000, e.ToString(), this);
            }
        }

        #endregion

        #region Progress Handling
        /// <summary>
        /// Fortschrittsbalken um einen Schritt weitersetzen
        /// </summary>
        public void ProgressTick()
        {
            // Valid only while a method holds an open m_Progress; outside such an operation the
            // field is null.
            m_Progress.SubProgressNextStep();
        }
        /// <summary>
        /// Gibt eine neue Instanz des standard Fortschrittszählers
        /// in fensterzentrierter Form zurück
        /// </summary>
        /// <returns>Fortschrittszähler</returns>
        internal CalculatedProgress GetProgressBar()
        {
            // einen calculated progress bar erzeugen, in eine backgroundworker arbeitet oder ein eigener thread
            CalculatedProgress progress = new CalculatedProgress(false);
            // Formularinstanz des StatusWindow
            Form main = (Form)Host;
            // kopieren der Fensterposition
            Point locationProgress = main.Location;
            // fensterzentriert verschieben der Fensterposition des Progress
            locationProgress.Offset((main.Width - progress.Width) / 2, (main.Height - progress.Height) / 2);
            // Desktos-Position setzen
            progress.SetDesktopLocation(locationProgress.X, locationProgress.Y);

            // The window is positioned but not shown; each caller sets the step range and calls
            // Show. Example: host 800 px wide and progress 300 px wide gives an X offset of 250.
            return progress;
        }

        #endregion

        #region Components Builder
        /// <summary>
        /// Diese Methode fügt eine UserInterFace control auf einen zu übergebenen Container ein
        /// </summary>
        /// <param name="taget">Der Container, der die Eingabefelder aufnimmt</param>
        /// <param name="row">Die Zeile</param>
        /// <param name="columnFirst">Die 1. Spalte</param>
        /// <param name="columnLast">Die letzte Spalte</param>
        /// <param name="progress">Ein Fortschrittszähler</param>
        internal void LoadPage(ref Panel taget, uint row, uint columnFirst, uint columnLast, ref CalculatedProgress progress)
        {
            // An exception stops the loop and is stored in LastError; controls added before it
            // stay on the panel.
            try
            {
                // ein vorhandenes GUI löschen
                PanelPages.Controls.Clear();

                ValidPage validPage = null;
                // columnLast is exclusive, so with columnFirst 1 and columnLast 11 this reads
                // columns 1 to 10.
                for (uint column = columnFirst; column < columnLast; column++)
                {
                    // Pause einlegen zwischen dem lesen
                    System.Threading.Thread.Sleep(100);
                    // Reads column by column within the given row, advancing the progress bar once
                    // per read.
                    IPage page = m_Device.readPage((int)column, (int)row);
                    progress.SubProgressNextStep();
                    validPage = page as ValidPage;
                    if (null != validPage)
                    {
                        // Edits made in the built control arrive in PageEvent, which writes the
                        // page and rebuilds the panel through this method again.
                        validPage.writePage += new PageEventHandler(PageEvent);
                        Control control = GUIMatrixPageBuilder.getPageControl(validPage);
                        // Stacks controls vertically by column number, x = 2. With a control
                        // height of 30, column 1 sits at y = 35 and column 3 at y = 95.
                        control.Location = new Point(2, (int)(unchecked(column) * control.Size.Height + 5));

                        taget.Controls.Add(control);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are only stored; the caller's finally block still closes the progress
                // window.
                LastError = ex.ToString();
            }
        }

        #endregion

        #region Export

        /// <summary>
        /// Liest das MEMORY, berechnet die errechneten Werte und stellt sie sofort auch dar
        /// Liest je nach <paramref name="pages"/> verschiedene Seiten aus. Es wird
        /// geprüft, ob die <paramref name="pages"/> einen gültigen Wert hat. Die GUI aber
        /// immer. Die GUI muß von führenden und nachfolgenden Leerstellen gereinigt werden.
        /// Werden die Leerzeichen nicht übergeben, so versagt die Erkennung zwischen den
        /// einzelnen Feldern.
        /// </summary>
        /// <param name="pages">Wird von der HauptAPP gesetzt, der Benutzer wählt welche
        /// Seiten gedruckt werden sollen.</param>
        internal void Export(List<ValidPage> pages)
        {
            // The dialog is only shown when pages is non-null and non-empty, because the condition
            // below checks those first.
            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            dlgSaveFile.AddExtension = true;
            dlgSaveFile.CheckPathExists = true;
            dlgSaveFile.DefaultExt = "csv";
            dlgSaveFile.Filter = "csv files (*.csv)|*.csv|txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dlgSaveFile.FilterIndex = 1;
            // Suggests a name made of a fixed prefix and the secondary address, for example
            // "ValritixMAG_Smart_12345678.csv".
            dlgSaveFile.FileName = string.Format("{0}_{1}.csv", "ValritixMAG_Smart", m_Device.SecondaryAddress);
            dlgSaveFile.OverwritePrompt = true;
            dlgSaveFile.ValidateNames = true;

            // Short-circuit order means an empty or null list returns without any dialog and
            // without creating a file.
            if (null != pages && 0 < pages.Count && DialogResult.OK == dlgSaveFile.ShowDialog())
            {
                string pathFile = dlgSaveFile.FileName;
                // Creates or overwrites the file at once, before the separator is chosen;
                // UTF8Encoding(true) writes a byte order mark at the start.
                StreamWriter sw = new StreamWriter(pathFile, false, new System.Text.UTF8Encoding(true));
                try
                {
                    // Lets the user choose comma, tab, semicolon or another character; the choice
                    // is kept in Separator for later exports too.
                    ExportData dlg = new ExportData(T("ExportData_Title"), T("ExportData_Comma"), T("ExportData_Tab"), T("ExportData_Semicolon"), T("ExportData_SeparatorChar"));

                    if (DialogResult.OK == dlg.ShowDialog())
                    {
                        // Everything written below, including each page line, uses this separator.
                        Separator = dlg.Separator;
                        // Schreibt den Zählertyp als Kopf der Datei
                        sw.WriteLine("Sample Meter Works");
                        sw.WriteLine("Valritix MAG Smart");
                        // The serial line, for example "SN;12345678" with ';' as separator.
                        sw.WriteLine(string.Format("SN{0}{1}", Separator, m_Device.SecondaryAddress));

                        m_Progress = GetProgressBar();
                        m_Progress.SubProgressStartValue = 1;
                        // One step per column per page, for example 11 columns × 3 pages = 33.
                        // ExportPage raises the end value further when it expands a MEMORY row.
                        m_Progress.SubProgressEndValue = (int)(MaxColumns * (Int64)pages.Count);
                        m_Progress.SubProgressStepValue = 1;

                        m_Progress.Show();

                        // Alle Seiten einzeln ausdrucken
                        foreach (ValidPage p in pages)
                        {
                            // Every page is exported over columns 1 to MaxColumns - 1 of its own
                            // row; the identifier is written as that block's heading.
                            ExportPage(sw, p.Identifier, (uint)p.Row, 1, MaxColumns, ref m_Progress);
                        }
                    }
                }
                catch (System.Exception)
                { }
                finally
                {
                    // Closing flushes the writer, so whatever was written before an exception
                    // stays in the file.
                    if (null != sw)
                        sw.Close();

                    // Closes the shared progress window whether or not the export finished.
                    if (null != m_Progress) { m_Progress.Close(); m_Progress = null; }
                }
                // The file is opened with its associated program even when the separator dialog
                // was cancelled. In that case it only contains what the writer has flushed.
                // Without an associated program (Mono without xdg-open) Process.Start throws;
                // the file is written then all the same.
                try { Process.Start(pathFile); }
                catch (System.ComponentModel.Win32Exception) { }
            }
        }
        /// <summary>
        /// Liest das aktuelle MEMORY und hängt die Daten unten an die Datei an. Es wird
        /// geprüft, ob die Daten einen gültigen Wert hat. Die GUI aber immer. Die GUI
        /// muß von führenden und nachfolgenden Leerstellen gereinigt werden. Werden die
        /// Leerzeichen nicht übergeben, so versagt die Erkennung zwischen den einzelnen
        /// Feldern.
        /// </summary>
        /// <param name="summary">Die StreamWriter Variable</param>
        /// <param name="row">Die zu Druckende Zeile</param>
        /// <param name="columnFirst">Die 1. Spalte</param>
        /// <param name="columnLast">Die letzte Spalte</param>
        /// <param name="progress">Der Fortschrittszähler</param>
        internal void ExportPage(StreamWriter summary, string identifier, uint row, uint columnFirst, uint columnLast, ref CalculatedProgress progress)
        {
            // Any exception ends the row and is stored in LastError; lines already written stay in
            // the file.
            try
            {
                ValidPage validPage = null;
                string strValue = "";

                // Write Data
                summary.WriteLine("");
                // Each row starts with a blank line and then its identifier, which separates the
                // blocks in the file.
                summary.WriteLine(identifier);
                for (uint column = columnFirst; column < columnLast; column++)
                {
                    // Reset per column, so a column that yields no text writes no line.
                    strValue = "";

                    // Pause einlegen zwischen dem lesen
                    System.Threading.Thread.Sleep(100);
                    IPage page = m_Device.readPage((int)column, (int)row);
                    progress.SubProgressNextStep();
                    validPage = page as ValidPage;
                    if (null != validPage)
                    {
                        // Version pages write only their identifier, with every space turned into
                        // the separator, e.g. "Ver 1 2" becomes "Ver;1;2".
                        if (validPage.Identifier.Contains("Ver"))
                        {
                            strValue = validPage.Identifier.Replace(' ', Separator);
                        }
                        else if (identifier == "MEMORY" && validPage is IndexPage)
                        {
                            // A MEMORY row is expanded by writing each index from intLowerValue to
                            // intUpperValue into the index page and reading the whole row back
                            // after each write.
                            IndexPage indexPage = (IndexPage)validPage;
                            // Die Seite MEMORY etvl. auslesen
                            int intLowerValue = indexPage.intLowerValue;
                            int intUpperValue = indexPage.intUpperValue;

                            // One more than the columns actually read; with columns 1 to 11 this
                            // is 11 slots per table row, although only 10 are filled.
                            int intColumns = 1 + (int)columnLast - (int)columnFirst;
                            // Inclusive count, e.g. lower 1 and upper 3 gives 3 table rows.
                            int intRows = 1 + intUpperValue - intLowerValue;

                            int intIndex = 0;
                            string strLabel = "";
                            // Row 0 holds the column identifiers and rows 1 to intRows hold the
                            // values; for intColumns 11 and intRows 3 the array has 44 slots.
                            string[] strValues = new string[(intRows + 1) * intColumns]; // auch die Kopfzeile

                            // Adds one step per index write so the progress bar covers the extra
                            // work.
                            progress.SubProgressEndValue += intRows;

                            // Each pass writes index intIndex to the meter and then rereads every
                            // column of the row.
                            for (intIndex = intLowerValue; intIndex <= intUpperValue; intIndex++)
                            {
                                // Pause einlegen zwischen dem lesen
                                System.Threading.Thread.Sleep(100);
                                // Die integrale Seite wird von der GUI ausgelesen um im speicher
                                // eine gesetzten Wert zu erhalten
                                indexPage.intValue = intIndex;
                                // Der gesetzte Wert wird an den Zähler gesendet
                                m_Device.writePage(indexPage);
                                // Der miniumum reading delay beträgt 100ms
                                System.Threading.Thread.Sleep(100);
                                // Advances the progress once per index, matching the steps added
                                // above.
                                progress.SubProgressNextStep();
                                // Reuses the outer loop variable, so after this branch column
                                // equals columnLast and the outer loop ends; the MEMORY branch
                                // covers the whole row by itself.
                                for (column = columnFirst; column < columnLast; column++)
                                {
                                    // Pause einlegen zwischen dem lesen
                                    System.Threading.Thread.Sleep(100);
                                    IPage pg = m_Device.readPage((int)column, (int)row);
                                    // Das UI liest den gesetzten Wert aus der Integralseite und die Userseite aus
                                    validPage = pg as ValidPage;
                                    if (null != validPage)
                                    {
                                        string str_validPage = validPage.ValueToString(' ');
                                        // Slot = (1 + intIndex - lower) × intColumns + (column -
                                        // columnFirst). Example: lower 1, intIndex 2, intColumns
                                        // 11, column 4, columnFirst 1 gives 2 × 11 + 3 = 25.
                                        strValues[((1 + intIndex - intLowerValue) * intColumns) + (column - columnFirst)] = str_validPage;
                                        // The identifier goes into row 0, overwritten with the
                                        // same column's identifier on each pass.
                                        strValues[column - columnFirst] = validPage.Identifier;
                                    }
                                }
                            }

                            string strPhysicalId = "";
                            // Builds one output line per column that has an identifier, the label
                            // followed by that column's value at each index.
                            for (column = columnFirst; column < columnLast; column++)
                            {
                                strLabel = strValues[column - columnFirst];
                                // Columns that never returned a valid page have no label and are
                                // left out.
                                if (!string.IsNullOrEmpty(strLabel))
                                {
                                    // Only the column at columnFirst starts without a line break;
                                    // if it has no label, the text begins with "\n".
                                    if (column == columnFirst)
                                    {
                                        // Die erste Zeile
                                        strValue = (strLabel);
                                    }
                                    else
                                    {
                                        // Die zweite Zeile
                                        strValue += string.Format("\n{0}", strLabel);
                                    }
                                    strPhysicalId = strLabel;
                                    // Die Memoryseiten
                                    for (intIndex = intLowerValue; intIndex <= intUpperValue; intIndex++)
                                    {
                                        int index = (1 + intIndex - intLowerValue) * intColumns + (int)(column - columnFirst);
                                        string val = strValues[index];
                                        // Appends each value with leading and trailing spaces
                                        // removed, e.g. label "Flow" with values " 1.2 " and "3"
                                        // gives "Flow;1.2;3"; a missing value leaves an empty
                                        // field.
                                        strValue += string.Format("{0}{1}"
                                            , Separator
                                            , string.IsNullOrEmpty(val) ? "" : val.TrimStart(' ').TrimEnd(' ')
                                        ); // Trimmen wegen Anzeigeauthentifizierung
                                        strPhysicalId += string.Format("{0}{1}"
                                            , '|'
                                            , string.IsNullOrEmpty(val) ? " " : val.TrimStart(' ').TrimEnd(' ')
                                        ); // Trimmen wegen Anzeigeauthentifizierung
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The separator replaces the ';' in the format, so a tab separator
                            // gives "identifier<TAB>values", and the page formats its values with
                            // the same separator.
                            strValue = string.Format("{0};{1}".Replace(';', Separator), validPage.Identifier, validPage.ValueToString(Separator));
                        }
                    }
                    // Empty results, such as invalid pages, write no line.
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        summary.WriteLine(strValue);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.ToString();
            }
        }

        #endregion

        #region Page Action Handlers

        /// <summary>
        /// Wird vom PageHandler aufgerufen, um einen Datensatz zu speichern.
        /// </summary>
        public void PageEvent(IPage page)
        {
            // Uses its own local progress window, so the shared m_Progress field is not touched.
            CalculatedProgress progress = null;
            try
            {
                progress = GetProgressBar();
                progress.SubProgressStartValue = 1;
                progress.SubProgressEndValue = (int)MaxColumns;
                progress.SubProgressStepValue = 1;

                progress.Show();

                int WriteAction = 0;
                // Only a NumberPage at row 7, column 2 selects case 2; every other page takes case
                // 0.
                if (7 == page.Row && 2 == page.Column && page is NumberPage)
                    WriteAction = 2;

                switch (WriteAction)
                {
                    case 0:
                        // Writes the edited page, then rebuilds the panel for its row so the
                        // controls show the values read back from the meter.
                        m_Device.writePage(page);
                        LoadPage(ref PanelPages, (uint)page.Row, 1, MaxColumns, ref progress);
                        break;
                    // Kalibrier-Zähler
                    case 1:
                        // Asks for confirmation with a Yes/No message box; only Yes writes the
                        // page and reloads the row.
                        string strHead = T("calibrationviolationshort");
                        string strMsg = T("calibrationviolationlong");
                        string strAsk = T("continueaction");
                        if (MessageBox.Show(strMsg + "\n\n" + strAsk, strHead, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            m_Device.writePage(page);
                            LoadPage(ref PanelPages, (uint)page.Row, 1, MaxColumns, ref progress);
                        }
                        break;
                    case 2:
                        try
                        {
                            // Reads both addresses before the write so they can be reported as the
                            // meter's old identity.
                            int primaryAdress = m_Device.PrimaryAddress;
                            int secondaryAdress = m_Device.SecondaryAddress;

                            m_Device.writePage(page);

                            // Reports the addresses read before the write as the old pair and the
                            // driver's current ones as the new pair, with "AMT" as the
                            // manufacturer on both sides.
                            Host.MeterChanged(primaryAdress, secondaryAdress, "AMT", m_Device.VersionByte, m_Device.PrimaryAddress, m_Device.SecondaryAddress, "AMT", m_Device.VersionByte);

                            m_Device.disconnect();
                            // Disconnects and reconnects the driver after the write; the panel is
                            // not reloaded in this case.
                            m_Device.connect();                            
                        }
                        catch (Exception ex)
                        {
                            // Errors here reach the host with number 2, the WriteAction value,
                            // instead of going to LastError.
                            DorreLiaError(WriteAction, ex.ToString());
                        }
                        break;
                    default:
                        // Reloads the row without writing anything.
                        LoadPage(ref PanelPages, (uint)page.Row, 1, MaxColumns, ref progress);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Only stored in LastError; the host is not told.
                LastError = ex.ToString();
            }
            finally
            {
                // Always closes the local progress window, including after a failed write.
                if (null != progress) { progress.Close(); progress = null; }
            }
        }

        /// <summary>
        /// Wird vom PageHandler aufgerufen, sobald ein Datensatz gespeichert wird
        /// </summary>
        /// <param name="page">Der Datensatz</param>        
        public void PrepareWrite(ValidPage page)
        {
            // Only an IndexPage at row 7, column 1 triggers this; its integer value is passed as
            // text through the same validation as the toolbar dialog.
            if (7 == page.Row
                && 1 == page.Column
                && page is IndexPage)
                SetPrimaryAddress(((IndexPage)page).intValue.ToString());

        }
        #endregion

        #region Dynamic Metering Interface Functions - Setter

        private void SetPrimaryAddress(string primaryAddress)
        {
            try
            {
                // Kept so the host can be told both the old and the new primary address.
                int oldMeterAddress = m_Device.PrimaryAddress;
                // Strips non-digits and clamps the value to 0 to 250 before it reaches the meter.
                Byte meterAddress = checkPrimaryAddress(primaryAddress);
                // The driver's property is updated only after the meter accepts the new address;
                // otherwise the driver's LastError is reported as error 6000.
                if (m_Device.setPrimaryAddress(meterAddress))
                {
                    m_Device.PrimaryAddress = meterAddress;
                    Host.MeterChanged(oldMeterAddress, m_Device.SecondaryAddress, m_Device.Manufacturer, m_Device.VersionByte, m_Device.PrimaryAddress, m_Device.SecondaryAddress, m_Device.Manufacturer, m_Device.VersionByte);
                }
                else
                    Host.Error(6000, m_Device.LastError, this);


            }
            catch (System.Exception ex)
            {
                // The error number is the exception object's hash code, not a fixed code.
                Host.Error(ex.GetHashCode(), ex.ToString(), this);
            }
            finally
            {
                // Restores the default cursor whether or not the change worked.
                Cursor = Cursors.Default;
            }

        }

        #endregion

        #region Events

        /// <summary>
        /// Wird ausgelöst, wenn die Auswahl im Menu wechselt
        /// </summary>
        private void deviceMenu_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both a selection change and a double click rebuild the panel from the selected menu
            // entry.
            LoadPage(sender, e);
        }

        /// <summary>
        /// Wird ausgelöst, wenn ein Menu doppelklickt wird
        /// </summary>
        private void deviceMenu_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            LoadPage(sender, e);
        }

        /// <summary>
        /// Lädt die Seiten der Matrix
        /// Prüft, ob ein Fehler oder ein GUI vorliegt.
        /// Lädt das Gerätespezifischen Seitengerüst
        /// </summary>
        internal void LoadPage(object sender, EventArgs e)
        {
            // Ignores sender and event data; the selection is read from DeviceMenu itself.
            LoadPage();
        }
        internal void LoadPage()
        {
            try
            {
                ValidPage validpage = null;

                // No selection, or an item without a Tag, leaves the panel as it is.
                validpage = ((DeviceMenu.SelectedItems.Count > 0) && (DeviceMenu.SelectedItems[0].Tag != null)) ? (ValidPage)DeviceMenu.SelectedItems[0].Tag : null;

                if (validpage != null)
                {
                    m_Progress = GetProgressBar();
                    m_Progress.SubProgressStartValue = 1;
                    m_Progress.SubProgressEndValue = (int)MaxColumns;
                    m_Progress.SubProgressStepValue = 1;
                    m_Progress.Show();
                    // Loads columns 1 to MaxColumns - 1 of the row stored in the selected page.
                    LoadPage(ref PanelPages, (uint)validpage.Row, 1, MaxColumns, ref m_Progress);
                }
            }
            catch (Exception ex)
            {
                LastError = ex.ToString();
            }
            finally
            {
                // Closes the shared progress window even if loading failed.
                if (null != m_Progress) { m_Progress.Close(); m_Progress = null; }
            }
        }
        /// <summary>
        /// Öffnet einen Dialog zum Einstellen der Primäradresse des Zählers
        /// </summary>
        private void BtnSetPrimaryAdr_Click(object sender, EventArgs e)
        {
            //neue Dialog Box
            EditValue newValue = new EditValue(T("primaryaddress"));
            // Centres the dialog over this control on the screen.
            Point mainXY = PointToScreen(Location);
            newValue.SetDesktopLocation(mainXY.X + Width / 2 - newValue.Width / 2, mainXY.Y + Height / 2 - newValue.Height / 2);
            newValue.btnCancel.Text = T("cancel");
            newValue.btnParametrise.Text = T("parameterisation");

            newValue.tbxNewValue.Text = m_Device.PrimaryAddress.ToString();
            // Matches the upper limit that checkPrimaryAddress enforces.
            newValue.lblLimits.Text = "0 - 250";

            if (newValue.ShowDialog() == DialogResult.OK)
            {
                // Only OK applies the value; the text goes through checkPrimaryAddress inside
                // SetPrimaryAddress.
                SetPrimaryAddress(newValue.tbxNewValue.Text);
            }
        }
        /// <summary>
        /// Methode prüft die eingegebene Primäradresse und begrenzt sie auf 0 - 250.
        /// </summary>
        /// <param name="value">Wert als Text</param>
        /// <returns>Wert als Byte Nummer</returns>
        private Byte checkPrimaryAddress(string value)
        {
            Byte primaryAddress = 0;
            try
            {
                // Removes every character outside '0' to '9', stepping index back so the character
                // moved into that position is checked too; "12a3" becomes "123".
                for (var index = 0; index < value.Length; index++)
                {
                    if (value[index] < '0' || value[index] > '9')
                    {
                        value = value.Remove(index, 1);
                        index--;
                    }
                }

                // Input with no digits, such as "abc", becomes address 0.
                if (value.Length == 0)
                    value = "0";

                uint parsedAddress;
                // Values over 250 and digit strings too large for a uint both become 250; "300"
                // gives 250.
                if (!UInt32.TryParse(value, out parsedAddress) || parsedAddress > 250)
                    parsedAddress = 250;
                primaryAddress = (Byte)parsedAddress;

            }
            catch (Exception ex)
            {
                // A null argument throws on value.Length; it is reported to the host and 0 is
                // returned.
                Host.Error(ex.GetHashCode(), ex.ToString(), this);
            }
            return primaryAddress;
        }

        /// <summary>
        /// Es wurde der Button zum Record gedrückt oder schon am Bildschirm angezeigt
        /// </summary>
        private void BtnRecord_Click(object sender,System.EventArgs e)
        {
            // Leaves only Stop enabled so a recording must be ended before playback or a new
            // recording.
            BtnRecord.Enabled = false;
            BtnStopRecord.Enabled = true;
            BtnPlayRecord.Enabled = false;

            if (null != m_Device)
            {
                // Old records are cleared before recording starts, so each recording begins empty.
                m_Device.ClearRecords();
                m_Device.Record = true;
            }
        } 
        /// <summary>
        /// Es wurde der Button gedrückt, der das recording stoppt
        /// </summary>
        private void BtnStopRecord_Click(object sender, System.EventArgs e)
        {
            // Re-enables Record and Play and disables Stop before the save dialog opens.
            BtnRecord.Enabled = true;
            BtnStopRecord.Enabled = false;
            BtnPlayRecord.Enabled = true;

            // stop record
            if (null != m_Device)
            {
                m_Device.Record = false;

            }

            // do save

            SaveFileDialog dlgRecordFile = new SaveFileDialog();
            dlgRecordFile.AddExtension = true;
            dlgRecordFile.CheckPathExists = true;
            dlgRecordFile.DefaultExt = "xml";
            dlgRecordFile.Filter = "xml files (*.xml)|*.xml|txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dlgRecordFile.FilterIndex = 1;
            // Only the secondary address goes into the name, giving DorreLia_<secondary>.xml.
            dlgRecordFile.FileName = string.Format("DorreLia_{1}.xml", Path.GetTempPath(), m_Device.SecondaryAddress.ToString());
            // The save dialog starts in the temp folder; MakroPath changes only after a successful
            // choice below.
            dlgRecordFile.InitialDirectory = Path.GetTempPath();
            dlgRecordFile.OverwritePrompt = true;
            dlgRecordFile.ValidateNames = true;

            DialogResult dlgResult = DialogResult.Cancel;
            // Zeitdelay solange bis gesichert wurde oder abgebrochen
            int intJumpOver = 0;
            do
            {
                // The dialog is shown again until the user cancels or WriteRecords returns a
                // non-zero value.
                dlgResult = dlgRecordFile.ShowDialog();

                if (DialogResult.Cancel != dlgResult)
                {
                    // CheckPathExists was set to true above, so every choice other than Cancel
                    // reaches WriteRecords.
                    if (dlgRecordFile.CheckPathExists)
                    {
                        // Remembers the folder so playback opens its file dialog there.
                        MakroPath = Path.GetDirectoryName(dlgRecordFile.FileName);
                        intJumpOver = m_Device.WriteRecords(dlgRecordFile.FileName);
                    }
                }
            } while (DialogResult.Cancel != dlgResult && 0 == intJumpOver); // Zeitdelay solange bis gesichert wurde

        } 
        /// <summary>
        /// Es wurde der Button zum abspielen der Records geklickt
        /// </summary>
        private void BtnPlayRecord_Click(object sender, System.EventArgs e)
        {
            // Disables all three buttons during playback; the lines at the end restore Record and
            // Play and keep Stop disabled.
            BtnRecord.Enabled = false;
            BtnStopRecord.Enabled = false;
            BtnPlayRecord.Enabled = false;

            OpenFileDialog dlgRecordFile = new OpenFileDialog();
            dlgRecordFile.AddExtension = true;
            dlgRecordFile.CheckPathExists = true;
            dlgRecordFile.DefaultExt = "xml";
            dlgRecordFile.Filter = "xml files (*.xml)|*.xml|txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dlgRecordFile.FilterIndex = 1;
            dlgRecordFile.FileName = string.Format("DorreLia_{1}.xml", Path.GetTempPath(), m_Device.SecondaryAddress.ToString());
            // Starts in the folder the last recording was saved to, or the temp folder if nothing
            // has been saved.
            dlgRecordFile.InitialDirectory = MakroPath;
            dlgRecordFile.ValidateNames = true;

            DialogResult dlgResult = DialogResult.Cancel;
            int intJumpOver = 0;
            do
            {
                dlgResult = dlgRecordFile.ShowDialog();

                // CheckFileExists is not set here, so the OpenFileDialog default applies.
                if (DialogResult.Cancel != dlgResult && dlgRecordFile.CheckFileExists)
                {
                    // After each read the selected page is reloaded so the panel shows the meter's
                    // current values.
                    intJumpOver = m_Device.ReadRecords(dlgRecordFile.FileName);
                    LoadPage();
                }
            } while (DialogResult.Cancel != dlgResult && 0 == intJumpOver);

            BtnRecord.Enabled = true;
            BtnStopRecord.Enabled = false;
            BtnPlayRecord.Enabled = true;
        }

        /// <summary>
        /// Exportiert die im Meterdata Menu markierten Seiten
        /// </summary>
        private void BtnExport_Click(object sender, EventArgs e)
        {
            // Collects the ValidPage of every checked menu item and unchecks the items while doing
            // so.
            List<ValidPage> pages = new List<ValidPage>();
            foreach (ListViewItem Item in DeviceMenu.Items)
            {
                if (Item.Checked)
                {
                    ValidPage validpage = (Item.Tag is ValidPage) ? (ValidPage)Item.Tag : null;
                    if (null != validpage) pages.Add(validpage);
                    Item.Checked = false;
                }
            }
            // Nothing is exported when no item was checked, and the check boxes then stay visible.
            if (0 < pages.Count)
            {
                Export(pages);
                // Hides the check boxes again after an export.
                DeviceMenu.CheckBoxes = false;
            }
        }
        private void BtnExport_MouseHover(object sender, EventArgs e)
        {
            // Each hover toggles the check boxes: the first hover shows them so rows can be
            // picked, the next hides them.
            DeviceMenu.CheckBoxes = !DeviceMenu.CheckBoxes;
        }

        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlDorreLia));
            this.DeviceMenu = new System.Windows.Forms.ListView();
            this.PanelPages = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.BtnExport = new System.Windows.Forms.ToolStripButton();
            this.BtnSetPrimaryAdr = new System.Windows.Forms.ToolStripButton();
            this.BtnRecord = new System.Windows.Forms.ToolStripButton();
            this.BtnStopRecord = new System.Windows.Forms.ToolStripButton();
            this.BtnPlayRecord = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // DeviceMenu
            //
            this.DeviceMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeviceMenu.FullRowSelect = true;
            this.DeviceMenu.HideSelection = false;
            this.DeviceMenu.Location = new System.Drawing.Point(0, 0);
            this.DeviceMenu.MultiSelect = false;
            this.DeviceMenu.Name = "DeviceMenu";
            this.DeviceMenu.Size = new System.Drawing.Size(162, 365);
            this.DeviceMenu.TabIndex = 2;
            this.DeviceMenu.UseCompatibleStateImageBehavior = false;
            this.DeviceMenu.View = System.Windows.Forms.View.List;
            this.DeviceMenu.SelectedIndexChanged += new System.EventHandler(this.deviceMenu_SelectedIndexChanged);
            this.DeviceMenu.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.deviceMenu_MouseDoubleClick);
            //
            // PanelPages
            //
            this.PanelPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelPages.Location = new System.Drawing.Point(0, 0);
            this.PanelPages.Name = "PanelPages";
            this.PanelPages.Size = new System.Drawing.Size(532, 365);
            this.PanelPages.TabIndex = 3;
            //
            // splitContainer1
            //
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 35);
            this.splitContainer1.Name = "splitContainer1";
            //
            // splitContainer1.Panel1
            //
            this.splitContainer1.Panel1.Controls.Add(this.DeviceMenu);
            //
            // splitContainer1.Panel2
            //
            this.splitContainer1.Panel2.Controls.Add(this.PanelPages);
            this.splitContainer1.Size = new System.Drawing.Size(698, 365);
            this.splitContainer1.SplitterDistance = 162;
            this.splitContainer1.TabIndex = 4;
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnExport,
            this.BtnSetPrimaryAdr,
            this.BtnRecord,
            this.BtnStopRecord,
            this.BtnPlayRecord});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(698, 32);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            //
            // BtnExport
            //
            this.BtnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BtnExport.Image = global::DorreLia.Properties.Resources.Export;
            this.BtnExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BtnExport.ImageTransparentColor = System.Drawing.Color.White;
            this.BtnExport.Name = "BtnExport";
            this.BtnExport.Size = new System.Drawing.Size(29, 29);
            this.BtnExport.Text = "toolStripButton1";
            this.BtnExport.Click += new System.EventHandler(this.BtnExport_Click);
            this.BtnExport.MouseHover += new System.EventHandler(this.BtnExport_MouseHover);
            //
            // BtnSetPrimaryAdr
            //
            this.BtnSetPrimaryAdr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BtnSetPrimaryAdr.Image = global::DorreLia.Properties.Resources.PrimaryAdr;
            this.BtnSetPrimaryAdr.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BtnSetPrimaryAdr.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnSetPrimaryAdr.Name = "BtnSetPrimaryAdr";
            this.BtnSetPrimaryAdr.Size = new System.Drawing.Size(29, 29);
            this.BtnSetPrimaryAdr.Text = "SetPrimaryAddress";
            this.BtnSetPrimaryAdr.ToolTipText = "Set MBus Primary Address";
            this.BtnSetPrimaryAdr.Click += new System.EventHandler(this.BtnSetPrimaryAdr_Click);
            //
            // BtnRecord
            //
            this.BtnRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BtnRecord.Image = ((System.Drawing.Image)(resources.GetObject("BtnRecord.Image")));
            this.BtnRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BtnRecord.ImageTransparentColor = System.Drawing.Color.White;
            this.BtnRecord.Name = "BtnRecord";
            this.BtnRecord.Size = new System.Drawing.Size(29, 29);
            this.BtnRecord.Text = "toolStripButton1";
            this.BtnRecord.Click += new System.EventHandler(this.BtnRecord_Click);
            //
            // BtnStopRecord
            //
            this.BtnStopRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BtnStopRecord.Enabled = false;
            this.BtnStopRecord.Image = ((System.Drawing.Image)(resources.GetObject("BtnStopRecord.Image")));
            this.BtnStopRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BtnStopRecord.ImageTransparentColor = System.Drawing.Color.White;
            this.BtnStopRecord.Name = "BtnStopRecord";
            this.BtnStopRecord.Size = new System.Drawing.Size(29, 29);
            this.BtnStopRecord.Text = "toolStripButton3";
            this.BtnStopRecord.Click += new System.EventHandler(this.BtnStopRecord_Click);
            //
            // BtnPlayRecord
            //
            this.BtnPlayRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BtnPlayRecord.Image = ((System.Drawing.Image)(resources.GetObject("BtnPlayRecord.Image")));
            this.BtnPlayRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BtnPlayRecord.ImageTransparentColor = System.Drawing.Color.White;
            this.BtnPlayRecord.Name = "BtnPlayRecord";
            this.BtnPlayRecord.Size = new System.Drawing.Size(29, 29);
            this.BtnPlayRecord.Text = "toolStripButton2";
            this.BtnPlayRecord.Click += new System.EventHandler(this.BtnPlayRecord_Click);
            //
            // ControlDorreLia
            //
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Name = "ControlDorreLia";
            this.Size = new System.Drawing.Size(698, 407);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
