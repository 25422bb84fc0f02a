/*
 * Drives a device through the static DeviceAdministrator. It reads pages addressed by matrix,
 * channel, row and column, turns the raw telegrams into IPage objects through MyPageFactory, and
 * writes telegrams back. A caller sets the connection properties, calls connect(), and then uses
 * the readers built on loadPage (matrix information, row or column ranges, export collection,
 * wiring plan) and the writers built on write, LLWrite or LLFunction. Clone jobs run on one
 * BackgroundWorker and report through WorkFinishedEvent. Most failures of single reads or writes
 * are raised through CommunicationError rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Text;
using System.IO;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.ComponentModel;

using MyPage;
using IData;
using PageMacro;
using Progress;

namespace MatrixAdministrator
{
    //Handler Klasse definition
    public partial class PageHandler
    {
        //Einige Konstanten
        public const int LINKPAGEMATRIX = 0;
        /// <summary>
        /// Coordinates of the information pages read by getMatrixInformation. LINKPAGEMATRIX and
        /// LINKPAGECHANNEL are both 0, and LINKPAGEROW has the same value as INFOPAGEROW.
        /// </summary>
        public const int LINKPAGECHANNEL = 0;
        public const int LINKPAGECOLUMN = 1;
        public const int LINKPAGEROW = 12;

        /// <summary>
        /// Number of attempts loadPage and write make before they accept a non-zero result code.
        /// loadPage also sleeps 40 ms after every attempt, so a read that fails each time costs
        /// three attempts and at least 120 ms of sleeping.
        /// </summary>
        private const int NUMBEROFMBUSRETRIES = 3;

        //Konstante für maximum von Spalte 16 und Zeile 17 innerhalb dieser Matrix
        private const int INFOPAGEROW = 12;
        /// <summary>
        /// getMatrixInformation reads these as IndexPage values from INFOPAGEROW.
        /// createConnectionDiagram also uses MAXROWSCOLUM as the module-number column of row 5.
        /// </summary>
        private const int MAXCOLUMSCOLUM = 16;
        private const int MAXROWSCOLUM = 17;

        //Hauptmenü beginnt in Spalte 6
        private const int MAINMENUCOLUM = 6;

        //Innerhalt der Rechenwerksmatrix in Zeile 9 
        //sind die primäre und sekundäre Adresse in Spalte 1 bzw. 2
        private const int BUSADRESSROW = 9;
        /// <summary>
        /// getRWDatas only handles edits at these two columns of BUSADRESSROW, and only on channels
        /// 0 to 2.
        /// </summary>
        private const int PRIMARYADDRESSCOLUMN = 1;
        private const int SECONDARYADDRESSCOLUMN = 2;

        /// <summary>
        /// Cell that both calibration overloads write their ASCII string to, on channel 0, before
        /// they call any device function.
        /// </summary>
        private const int PROGRAMMODEROW = 11;
        private const int PROGRAMMODECOLUMN = 8;

        /// <summary>
        /// Column of the text page on SYSTEMROW whose first line getMatrixInformation parses into a
        /// Version.
        /// </summary>
        private const int VERSINCOLUMN = 4;

        /// <summary>
        /// Has the same value as PROGRAMMODEROW. getHeaderPages reads columns 1 and 2 of this row,
        /// and the date calibration also passes it as the command byte of its first doLLFunction
        /// call.
        /// </summary>
        private const int SYSTEMROW = 11;

        //Klasse muss aufjden Fall eine Verbindung zu eimem Gerät haben
        //daher muss vom Programm die connect() und disconnect() methode aufgerufen werden
        private int _intConnectionCategory;
        private int _intConnectionType;

        /// <summary>
        /// Port, baud rate, category and type are passed unchanged to
        /// DeviceAdministrator.initConnection, both in connect() and in changeActivePrimaryAddress.
        /// The constructor sets them to -1 or an empty string until the properties are assigned.
        /// </summary>
        private string _strCOMPort;
        private int _intBaudrate;
        /// <summary>
        /// Passed to DeviceAdministrator.setTimeoutOffset on every connect(). The constructor does
        /// not set it, so it is 0 until assigned.
        /// </summary>
        private int _intTimeoutOffset;

        /// <summary>
        /// Bus addresses used to open the connection. changeActivePrimaryAddress replaces the
        /// primary one once the device has accepted the new value.
        /// </summary>
        private int _intPrimaryAddress;
        private int _intSecondaryAddress;

        //flag hat gerade eine verbiundung
        private bool _bolConnected;

        //flag man nimmt gerade eine Macro auf,
        //wenn dieser Flag auf True steht werden alle LL-Write Operationen mitgeschrieben
        //durch die Polymorphie muss man bei dem LL-Write nur bedenken,  dass man nicht mehr direkt _comDevice anspricht sondern
        //die write() methode des _hanHandler Objekts
        private bool _bolRecord;

        //Flag zeigt an ob gerade ein Daten ausgelsesen werden
        private bool _bolReadOutRunning;

        //Die Liste von Makros
        private MacroAdministrator _masMacroHandler;

        //Hier werden alle 3 möglichen Rechenwerksdaten gespeichert
        private RW[] _rwsRechenwerk;

        /// <summary>
        /// Print state shared with pd_PrintPage. createConnectionDiagram sets the font and a reader
        /// over the generated text before Print, and each PrintPage call reads on from where the
        /// previous page stopped.
        /// </summary>
        private System.Drawing.Font m_printFont;
        private System.IO.StreamReader m_streamToPrint;

        /// <summary>
        /// Holds at most one job. startWorker stops any earlier job first, and stopWork sets the
        /// field back to null.
        /// </summary>
        private BackgroundWorker _bgwWorker;

        /// <summary>
        /// Event handler that catches swallowed communication errors and maybe do something more spectacular with them
        /// </summary>
        public event PageHandlerError CommunicationError;

        /// <summary>
        /// Event handler that catches and handle the end of working processes
        /// </summary>
        public event WorkFinishedEventHandle WorkFinishedEvent;

        /// <summary>
        /// Leaves the handler unconnected with every connection setting unset, so connect() must be
        /// called after the properties are assigned. All three RW slots are filled here, so the
        /// VersionByte and Manufacturer accessors and the address loads find an object in each of
        /// indices 0 to 2.
        /// </summary>
        public PageHandler()
        {
            _intConnectionCategory = -1;
            _intConnectionType = -1;

            this._strCOMPort = "";
            this._intBaudrate = -1;

            this._intPrimaryAddress = -1;
            this._intSecondaryAddress = -1;

            this._masMacroHandler = new MacroAdministrator();

            this._rwsRechenwerk = new RW[3];
            for (int i = 0; i < 3; i++)
            {
                this._rwsRechenwerk[i] = new RW();
            }
        }

        #region Properties

        public int ConnectionCategory
        { set { _intConnectionCategory = value; } get { return _intConnectionCategory; } }
        public int ConnectionType
        { set { _intConnectionType = value; } get { return _intConnectionType; } }

        public string COMPort
        { set { _strCOMPort = value; } get { return _strCOMPort; } }
        public int Baudrate
        { set { _intBaudrate = value; } get { return _intBaudrate; } }

        public int TimeoutOffset
        { set { _intTimeoutOffset = value; } get { return _intTimeoutOffset; } }

        public int PrimaryAddress
        { set { _intPrimaryAddress = value; } get { return _intPrimaryAddress; } }
        public int SecondaryAddress
        { set { _intSecondaryAddress = value; } get { return _intSecondaryAddress; } }

        /// <summary>
        /// Setting writes the same string into all three RW entries. Getting returns the value of
        /// entry 0 only.
        /// </summary>
        public string VersionByte
        {
            set
            {
                for (int i = 0; i < 3; i++)
                {
                    this._rwsRechenwerk[i].VersionByte = value;
                }
            }
            get { return this._rwsRechenwerk[0].VersionByte; }
        }
        /// <summary>
        /// Same pattern as VersionByte: it is set on all three RW entries and read from entry 0.
        /// </summary>
        public string Manufacturer
        {
            set
            {
                for (int i = 0; i < 3; i++)
                {
                    this._rwsRechenwerk[i].ManufacturerCode = value;
                }
            }
            get { return this._rwsRechenwerk[0].ManufacturerCode; }
        }

        /// <summary>
        /// True only while getColumnPages or getRowPages is looping. A second call made in the
        /// meantime, for example from an event handled during Application.DoEvents, finds the flag
        /// set and returns an empty list.
        /// </summary>
        public bool ReadOutRunning
        {
            get { return _bolReadOutRunning; }
        }

        #endregion

        #region Device connection handle

        //Diese Methode stellt die Verbindung zum Gerät her
        public void connect()
        {
            // initConnection reports its result through intHLCode. A code of 0 sets _bolConnected.
            // Any other code is thrown as an Exception whose message is the code, a colon and the
            // last error text, so code 7 gives a message starting with "7: ".
            int intHLCode = 0;

            DeviceAdministrator.setTimeoutOffset(_intTimeoutOffset);
            DeviceAdministrator.initConnection(ref intHLCode, this._intConnectionCategory, this._intConnectionType, this._strCOMPort, this._intBaudrate, this._intPrimaryAddress, this._intSecondaryAddress);

            if (intHLCode == 0)
            {
                this._bolConnected = true;
            }
            else
            {
                throw new Exception(intHLCode.ToString() + ": " + DeviceAdministrator.getLastErrorMessage());
            }
        }

        //Diese Methode trennt die Verbindung
        public void disconnect()
        {
            // Does nothing when no connection is open. If closeConnection reports a non-zero code,
            // _bolConnected stays true and the code and last error text are thrown, so a later
            // disconnect() tries to close again.
            if (this._bolConnected)
            {
                int intHLCode = 0;
                DeviceAdministrator.closeConnection(ref intHLCode);

                if (intHLCode == 0)
                {
                    this._bolConnected = false;
                }
                else
                {
                    throw new Exception(intHLCode.ToString() + ": " + DeviceAdministrator.getLastErrorMessage());
                }
            }
        }

        #endregion

        #region Get Page methods

        //Methode liesst die maximale Spalte und Zeile aus Matrix0/Spalte0/Zeile12/Spalte16 und Zeile17
        //holt die Matrizen Liste aus Spalte6
        public void getMatrixInformation(ref int intMaxColumns, ref int intMaxRows, ref string[] strMatrices, ref Version vsnVersion, CalculatedProgress clpProgress)
        {
            //als ersten als lediglich eine Rechenwerk initialisieren
            int intRecordingWorkCount = 1;

            // Reads in a fixed order: maximum columns, maximum rows, matrix list, version, then
            // the RW bus addresses. The progress sub-range 0 to 7 gets one step per read plus one
            // per RW channel loaded. The outputs are ref parameters, so any value the code does
            // not reach keeps what the caller passed in, for example vsnVersion when the version
            // text is missing.
            try
            {
                clpProgress.SubProgressStartValue = 0;
                clpProgress.SubProgressEndValue = 7;
                clpProgress.SubProgressStepValue = 1;

                //Erst die grundlegenden Informationen aus der Matrix 0 (MatrixInfo) auslesen
                IData.IPage pagToHandle = null;
                string[] strVersionText = null;

                bool bolReadOk = true;

                // bolReadOk is true while every read so far returned the expected page type; it is
                // reassigned by each step, so once one read fails the later reads are skipped and
                // their outputs stay -1 or null.
                pagToHandle = (bolReadOk ? this.loadPage(LINKPAGEMATRIX, LINKPAGECHANNEL, INFOPAGEROW, MAXCOLUMSCOLUM) : null);
                // Example: an IndexPage with Value 40 gives intMaxColumns 40. A NoPage, which
                // loadPage returns after failed reads, gives -1.
                intMaxColumns = (bolReadOk = pagToHandle is IndexPage) ? ((IndexPage)pagToHandle).Value : -1;
                clpProgress.SubProgressNextStep();

                pagToHandle = (bolReadOk ? this.loadPage(LINKPAGEMATRIX, LINKPAGECHANNEL, INFOPAGEROW, MAXROWSCOLUM) : null);
                intMaxRows = (bolReadOk = pagToHandle is IndexPage) ? ((IndexPage)pagToHandle).Value : -1;
                clpProgress.SubProgressNextStep();

                pagToHandle = (bolReadOk ? this.loadPage(LINKPAGEMATRIX, LINKPAGECHANNEL, INFOPAGEROW, MAINMENUCOLUM) : null);
                // The elements of the list page become the caller's matrix names. They are null
                // when the page is of another type.
                strMatrices = (bolReadOk = pagToHandle is ListPage) ? ((ListPage)pagToHandle).Elements : null;
                clpProgress.SubProgressNextStep();

                //Dann aus Matrix 0 , Channel 0, Reihe 11 der Spalte 4 die Versionsnummer
                pagToHandle = (bolReadOk ? this.loadPage(LINKPAGEMATRIX, LINKPAGECHANNEL, SYSTEMROW, VERSINCOLUMN) : null);
                // TextPage.Text holds lines of text. A null value here skips the version parse
                // below, but the progress step after it is still counted.
                strVersionText = (bolReadOk = pagToHandle is TextPage) ? ((TextPage)pagToHandle).Text : null;

                //Check if its a valid result 
                if (strVersionText != null && strVersionText.Length >= 1)
                {
                    // Only the first line is parsed, and the first "V " found in it is cut out.
                    // For example, "V 2.10" becomes "2.10", so Version gets major 2 and minor 10.
                    // Text without the marker is parsed as it stands, and text that Version
                    // rejects throws into the catch below.
                    string strTmp = strVersionText[0];
                    int intIndex = strTmp.IndexOf("V ");
                    if (intIndex >= 0)
                    {
                        strTmp = strTmp.Remove(intIndex, 2);
                    }
                    vsnVersion = new Version(strTmp);
                }
                clpProgress.SubProgressNextStep();

                //abschliessend wir über matrix 0, Channel 0-2(alle) Zeile 9 (Primär-Sekundär Adresse) Spalte 1+2 (Infopage)
                //alle drei Rechenwerksdaten geholt
                for (int channel = 0; channel < intRecordingWorkCount && bolReadOk; channel++)
                {
                    // Each loadRWData call replaces the loop bound with its return value, so
                    // channel 0's NumberOfChannels decides how many more channels are read.
                    // Starting from 1, a reply of 3 makes the loop read channels 1 and 2 as well.
                    // A failed read of channel n returns n, which ends the loop.
                    intRecordingWorkCount = this.loadRWData(channel);
                    clpProgress.SubProgressNextStep();
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above resets every output and all three stored RW
                // addresses to their unset values, with Version becoming 0.0, before the exception
                // is passed on. The caller therefore gets no mix of new and old values.
                intMaxColumns = -1;
                intMaxRows = -1;
                strMatrices = null;
                vsnVersion = new Version();

                for (int i = 0; i < 3; i++)
                {
                    this._rwsRechenwerk[i].PrimaryAddress = -1;
                    this._rwsRechenwerk[i].SecondaryAddress = -1;
                }

                throw ex;
            }
        }

        /// <summary>
        /// Loads the primary address (an IndexPage) and the secondary address (a NumberPage) of RW
        /// entry intRWNumber from BUSADRESSROW of matrix 0. It returns the channel count reported
        /// by the primary page. If the first read gives another page type, the cast throws and the
        /// method returns intRWNumber itself, which stops the channel loop in getMatrixInformation.
        /// </summary>
        public int loadRWData(int intRWNumber)
        {
            int numberOfChannels = intRWNumber;
            IndexPage currentPage = null;

            try
            {
                // A reply that is not an IndexPage, such as a NoPage after failed reads, makes
                // this cast throw, and the catch below handles it.
                currentPage = (IndexPage)this.loadPage(0, intRWNumber, BUSADRESSROW, PRIMARYADDRESSCOLUMN);
                numberOfChannels = currentPage.NumberOfChannels;
                _rwsRechenwerk[intRWNumber].PrimaryAddress = currentPage.Value;
                // A failure here happens after the primary address was stored. The catch then sets
                // both addresses back to -1, while the returned channel count stays the one
                // already read.
                _rwsRechenwerk[intRWNumber].SecondaryAddress = ((NumberPage)loadPage(0, intRWNumber, BUSADRESSROW, SECONDARYADDRESSCOLUMN)).Value;
            }
            catch (Exception)
            {
                //If its possible, set RW address to -1 if an exception occurs because of an invalid or missing page
                //Exception is swallow because user can still create a list without the device
                if (intRWNumber < 3)
                {
                    // Only reached for entries 0 to 2. For a higher number, the failure was the
                    // array index itself, and the exception is simply dropped.
                    _rwsRechenwerk[intRWNumber].PrimaryAddress = -1;
                    _rwsRechenwerk[intRWNumber].SecondaryAddress = -1;
                }
            }

            return numberOfChannels;
        }

        /// <summary>
        /// Methode die von einem beliebigen Start- zu Endindex liest die Index werte von einer Spalte
        /// </summary>
        public List<IPage> getColumnPages(int matrix, int channel, int column, int startIndex, int stopIndex, CalculatedProgress clpProgress)
        {
            // Reads rows startIndex to stopIndex inclusive at one column and returns one page per
            // row, NoPage included, so list index i - startIndex belongs to row i. Nothing is read
            // when the handler is not connected or another readout is running, and the list is
            // then empty. The finally clears the busy flag even if loadPage or a progress call
            // throws.
            List<IPage> arrPages = new List<IPage>();
            try
            {
                if (_bolConnected && !_bolReadOutRunning)
                {
                    _bolReadOutRunning = true;

                    clpProgress.SubProgressStartValue = 0;
                    clpProgress.SubProgressEndValue = stopIndex - startIndex;
                    clpProgress.SubProgressStepValue = 1;

                    for (int i = startIndex; i <= stopIndex; i++)
                    {
                        IPage result = this.loadPage(matrix, channel, i, column);
                        // Lets the UI process queued messages between device reads, so the window
                        // stays responsive during a long readout.
                        Application.DoEvents();

                        // A failed row is reported through CommunicationError, but its NoPage is
                        // still added to the list. The event is invoked directly, so a handler
                        // must be attached before this runs.
                        if (result is NoPage && ((NoPage)result).Exception != null)
                        {
                            CommunicationError(new CommunicationErrorArgument(matrix, channel, i, column, new byte[] { 0x20 }, i, ((NoPage)result).Exception.ToString()));
                        }
                        arrPages.Add(result);

                        clpProgress.SubProgressNextStep();
                    }
                }
            }
            finally
            {
                _bolReadOutRunning = false;
            }

            return arrPages;
        }

        /// <summary>
        /// Row counterpart of getColumnPages. It reads columns startIndex to stopIndex inclusive of
        /// one row, with one list entry per column and the same connection and busy-flag guard. It
        /// does not raise CommunicationError for NoPage results; it just returns them.
        /// </summary>
        public List<IPage> getRowPages(int matrix, int channel, int row, int startIndex, int stopIndex, CalculatedProgress clpProgress)
        {
            List<IPage> arrPages = new List<IPage>(); ;
            try
            {
                if (this._bolConnected && !this._bolReadOutRunning)
                {
                    _bolReadOutRunning = true;

                    clpProgress.SubProgressStartValue = 0;
                    // The end value equals the number of columns read: columns 2 to 5 give 5 - 2 +
                    // 1 = 4 steps.
                    clpProgress.SubProgressEndValue = stopIndex - startIndex + 1;
                    clpProgress.SubProgressStepValue = 1;

                    for (int i = startIndex; i <= stopIndex; i++)
                    {
                        arrPages.Add(loadPage(matrix, channel, row, i));

                        clpProgress.SubProgressNextStep();
                        Application.DoEvents();
                    }
                }
            }
            finally
            {
                _bolReadOutRunning = false;
            }

            return arrPages;
        }

        /// <summary>
        /// Turns a write to a bus-address cell into an old and new RW pair. Only channels 0 to 2,
        /// row BUSADRESSROW and the primary or secondary address column are handled; otherwise both
        /// refs stay as passed. rwsNewRWData must already hold an object, since only its properties
        /// are set.
        /// </summary>
        public void getRWDatas(int intChannel, int intRow, int intColumn, ref RW rwsOldRWData, ref RW rwsNewRWData, byte[] btyMBusTelegram)
        {
            int intAdress = -1;
            string strDigits = "";
            // The telegram is decoded with the system default code page, and every character that
            // is not numeric is dropped below.
            string strTmp = Encoding.Default.GetString(btyMBusTelegram);

            if (intChannel < 3 && intRow == BUSADRESSROW)
            {
                if (intColumn == PRIMARYADDRESSCOLUMN || intColumn == SECONDARYADDRESSCOLUMN)
                {
                    rwsOldRWData = _rwsRechenwerk[intChannel];

                    //Diese Schleife entfernt alle Zeichen ausser den Nummern
                    for (int i = 0; i < strTmp.Length; i++)
                    {
                        if (char.IsNumber(strTmp, i))
                        {
                            strDigits += strTmp[i].ToString();
                        }
                    }

                    // The digits are joined in order, so a telegram text such as "A=12;" gives 12.
                    // With no digits at all, or more digits than an int holds, int.Parse throws to
                    // the caller.
                    intAdress = int.Parse(strDigits);

                    // Manufacturer and version are copied from the stored entry, so only the
                    // edited address differs between old and new.
                    rwsNewRWData.ManufacturerCode = rwsOldRWData.ManufacturerCode;
                    rwsNewRWData.VersionByte = rwsOldRWData.VersionByte;

                    if (intColumn == PRIMARYADDRESSCOLUMN)
                    {
                        rwsNewRWData.PrimaryAddress = intAdress;
                        rwsNewRWData.SecondaryAddress = rwsOldRWData.SecondaryAddress;
                    }
                    if (intColumn == SECONDARYADDRESSCOLUMN)
                    {
                        rwsNewRWData.PrimaryAddress = rwsOldRWData.PrimaryAddress;
                        rwsNewRWData.SecondaryAddress = intAdress;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one page with up to NUMBEROFMBUSRETRIES LLRead attempts, stopping at the first
        /// result code 0. On success the 256-byte buffer goes to MyPageFactory.getPage. A final
        /// non-zero code or an exception from the factory becomes a NoPage carrying an Exception.
        /// LLRead takes the column before the row, the reverse of this method's parameters.
        /// </summary>
        public IPage loadPage(int matrix, int channel, int row, int column)
        {
            IPage pagCurrent = null;
            int intHLCode = -1;
            int intCount = 0;
            byte[] btyTelegram = new byte[256];

            // intHLCode starts at -1, so the loop runs at least once. Example: codes 5 and then 0
            // give two attempts, each followed by 40 ms of sleep, and a successful read.
            for (; intHLCode != 0 && intCount < NUMBEROFMBUSRETRIES; intCount++)
            {
                DeviceAdministrator.LLRead(ref intHLCode, btyTelegram, matrix, channel, column, row);
                Thread.Sleep(40);
            }

            try
            {
                if (intHLCode == 0)
                {
                    pagCurrent = MyPageFactory.getPage(btyTelegram);
                }
                else
                {
                    // The exception text holds the last code and DeviceAdministrator's last error
                    // message, each after a label and a tab.
                    pagCurrent = new NoPage();
                    ((NoPage)pagCurrent).Exception = new Exception("ERROR:\t" + intHLCode.ToString() + "\r\nMessage:\t" + DeviceAdministrator.getLastErrorMessage());
                }

            }
            catch (Exception ex)
            {
                pagCurrent = new NoPage();
                ((NoPage)pagCurrent).Exception = ex;
            }

            return pagCurrent;
        }

        #endregion

        #region Write methods

        /// <summary>
        /// Public write path. It passes the telegram to write() and reports any non-zero code
        /// through CommunicationError with matrix 0; nothing is thrown. A telegram rejected by the
        /// length check comes back as -1 and is reported the same way.
        /// </summary>
        public void writePage(int intChannel, int intRow, int intColumn, byte[] btyMBusTelegram)
        {
            int intLLCode = write(intChannel, intRow, intColumn, btyMBusTelegram);
            if (intLLCode != 0)
            {
                CommunicationError(new CommunicationErrorArgument(0, intChannel, intRow, intColumn, btyMBusTelegram, intLLCode, DeviceAdministrator.getLastErrorMessage()));
            }
        }

        /// <summary>
        /// Sends the telegram with up to NUMBEROFMBUSRETRIES LLWrite attempts, stopping at code 0,
        /// with no pause between attempts. It returns 0 on success, the last device code on
        /// failure, or -1 when the telegram was not sent.
        /// </summary>
        private int write(int intChannel, int intRow, int intColumn, byte[] btyMBusTelegram)
        {
            int intLLCode = -1;

            // Only telegrams of 1 to 239 bytes are sent. An empty or longer telegram returns -1
            // without calling the device.
            if (btyMBusTelegram.Length > 0 && btyMBusTelegram.Length < 240)//240 ist der maximal 
            {
                for (int count = 0; intLLCode != 0 && count < NUMBEROFMBUSRETRIES; count++)
                {
                    // LLWrite takes the column before the row, the reverse of this method's
                    // parameters.
                    DeviceAdministrator.LLWrite(ref intLLCode, intChannel, intColumn, intRow, btyMBusTelegram, btyMBusTelegram.Length);
                }

                if (intLLCode == 0) //wenn kein ERROR
                {
                    //sollte grade ein Vorgang aufgenommen werden wird der Schreibvorgang in das Macro mitgeschrieben
                    if (_bolRecord)
                    {
                        // Only successful writes made between startRecord and stopRecord end up in
                        // the macro.
                        this._masMacroHandler.addWritePageData(new WritePageData(intChannel, intRow, intColumn, btyMBusTelegram));
                    }
                }
            }

            return intLLCode;
        }

        /// <summary>
        /// Clears any earlier macro before setting the flag, so a recording holds only the writes
        /// made after this call.
        /// </summary>
        public void startRecord()
        {
            this._masMacroHandler.clearMacro(); //erstmal die Macroliste leeren
            this._bolRecord = true;
        }

        /// <summary>
        /// Recording ends before the list is saved, so no further writes are added while saving. A
        /// null path just stops recording without saving.
        /// </summary>
        public void stopRecord(string strSavePath)
        {
            this._bolRecord = false;

            //wenn der Savepath nicht null ist
            if (strSavePath != null)
            {
                this._masMacroHandler.saveMacroList(strSavePath); //dann Liste mitteilen, das sie abspeichern soll
            }
        }

        /// <summary>
        /// Runs four steps, each only if the one before succeeded: the program-mode write, then the
        /// functions with command bytes SYSTEMROW, 8 and 24. The last function carries the six
        /// bytes from getCalibrationDate. Each failure is reported through CommunicationError under
        /// the step's name. The steps are followed by pauses of 500, 500, 1000 and 0 ms.
        /// </summary>
        public void calibration(string strYearStart, string strYearEnd, int intID)
        {
            //Erstmal ins Programmmode wechseln
            if (doLLWrite(PROGRAMMODECOLUMN, PROGRAMMODEROW, "3132;", 500, "ProgramMode"))
            {
                if (doLLFunction(SYSTEMROW, new byte[0], 500, "GoProductionMode"))
                {
                    if (doLLFunction(8, new byte[0], 1000, "ResetTrailingPointer"))
                    {
                        doLLFunction(24, getCalibrationDate(strYearStart, strYearEnd, intID), 0, "CEM_CALIBRATION");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a 17-byte payload. Byte 0 is 1, followed by four little-endian floats of four
        /// bytes each at offsets 1, 5, 9 and 13, in the order nominal 1, actual 1, nominal 2,
        /// actual 2. It is sent as function 15 only after the program-mode write succeeded.
        /// </summary>
        public void calibration(float fltNominalValue1, float fltActualValue1, float fltNominalValue2, float fltActualValue2)
        {
            //Erstmal ins Programmmode wechseln
            if (doLLWrite(PROGRAMMODECOLUMN, PROGRAMMODEROW, "3132;", 500, "ProgramMode"))
            {
                byte[] calibrationData = new byte[17];

                //erstmal den Command schreiben
                calibrationData[0] = 0x1;

                //dann die Float Werte
                addFloatToArray(calibrationData, fltNominalValue1, 1);
                addFloatToArray(calibrationData, fltActualValue1, 5);
                addFloatToArray(calibrationData, fltNominalValue2, 9);
                addFloatToArray(calibrationData, fltActualValue2, 13);

                doLLFunction(15, calibrationData, 0, "DryX_CALIBRATION");
            }
        }

        /// <summary>
        /// Writes an ASCII string to channel 0 in a single attempt. On a non-zero code it reports
        /// the step name (bytes in the default code page) and returns false. It sleeps intSleep ms
        /// in both cases. It does not go through write(), so it is neither retried nor added to a
        /// macro.
        /// </summary>
        private bool doLLWrite(int intColumn, int intRow, string strDataToSend, int intSleep, string strErrorMessage)
        {
            bool bolStatus = true;
            int intLLCode = 0;

            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strDataToSend);
            DeviceAdministrator.LLWrite(ref intLLCode, 0, intColumn, intRow, bytes, bytes.Length);

            if (intLLCode != 0)
            {
                bolStatus = false;
                CommunicationError(new CommunicationErrorArgument(0, 0, intRow, intColumn, Encoding.Default.GetBytes(strErrorMessage), intLLCode, DeviceAdministrator.getLastErrorMessage()));
            }
            Thread.Sleep(intSleep);

            return bolStatus;
        }

        /// <summary>
        /// Calls a device function in a single attempt and does not read the 20-byte reply buffer
        /// afterwards. On failure it reports the step name as ASCII bytes with all coordinates 0
        /// and returns false. The sleep runs either way, and btyData must not be null.
        /// </summary>
        private bool doLLFunction(byte btyCommand, byte[] btyData, int intSleep, string strErrorMessage)
        {
            bool bolStatus = true;
            int intLLCode = 0;

            byte[] recBuf = new byte[20];

            DeviceAdministrator.LLFunction(ref intLLCode, recBuf, btyCommand, btyData, btyData.Length);

            if (intLLCode != 0)
            {
                bolStatus = false;
                CommunicationError(new CommunicationErrorArgument(0, 0, 0, 0, System.Text.Encoding.ASCII.GetBytes(strErrorMessage), intLLCode, DeviceAdministrator.getLastErrorMessage()));
            }
            Thread.Sleep(intSleep);

            return bolStatus;
        }

        /// <summary>
        /// Six-byte layout: bytes 0 and 1 come from strDateLast, bytes 2 and 3 from strDateFirst,
        /// and bytes 4 and 5 hold the ID. The second date string is placed first.
        /// </summary>
        private byte[] getCalibrationDate(string strDateFirst, string strDateLast, int intID)
        {
            byte[] btyDateArray = new byte[6];

            getSingleDate(ref btyDateArray, 0, strDateLast);
            getSingleDate(ref btyDateArray, 2, strDateFirst);

            getCalibrator(ref btyDateArray, 4, intID);

            return btyDateArray;
        }

        /// <summary>
        /// Packs four digit characters as two BCD bytes in reversed pair order. Characters 2 and 3
        /// form the byte at the offset, and characters 0 and 1 form the next byte. Example: "4821"
        /// gives 0x21 and then 0x48. The string needs at least four characters, or indexing throws.
        /// </summary>
        private void getSingleDate(ref byte[] btyReturnValue, int intOffset, string strDate)
        {
            char x = (char)(strDate[3] - 48);
            x += (char)((strDate[2] - 48) * 16);
            btyReturnValue[0 + intOffset] = (byte)(x);

            x = (char)(strDate[1] - 48);
            x += (char)((strDate[0] - 48) * 16);
            btyReturnValue[1 + intOffset] = (byte)(x);
        }

        /// <summary>
        /// Stores the low 16 bits of intID, low byte first: 0x1234 gives 0x34 and then 0x12. Higher
        /// bits are dropped.
        /// </summary>
        private void getCalibrator(ref byte[] btyReturnValue, int intOffset, int intID)
        {
            btyReturnValue[0 + intOffset] = (byte)(intID & 0xFF);
            btyReturnValue[1 + intOffset] = (byte)((intID & 0xFF00) / 0x100);
        }

        /// <summary>
        /// Writes the four IEEE bytes of fltValue in little-endian order whatever the machine's
        /// byte order, so 1.0f becomes 00 00 80 3F. If the bytes would not fit at intOffset, the
        /// array is left unchanged without any signal.
        /// </summary>
        private void addFloatToArray(byte[] btyDestinationArray, float fltValue, int intOffset)
        {
            byte[] value = BitConverter.GetBytes(fltValue);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(value);

            if (intOffset >= 0 && intOffset + value.Length <= btyDestinationArray.Length)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    btyDestinationArray[intOffset + i] = value[i];
                }
            }
        }

        #endregion

        #region Export, Print, Clone, Calibration methods

        /// <summary>
        /// Methode die für Datenexport alle Parameter der übergebenen Reihen sammelt
        /// </summary>
        public void collectData(IDataExport devVisitor, int intMatrix, List<int> arlRows, int intMaxColumns, CalculatedProgress clpProgress)
        {
            // For each requested row, reads every column of matrix intMatrix channel by channel
            // and hands each page, NoPage included, to devVisitor. Channel 0 is always read. A
            // ValidPage reporting more channels extends the loop for that row, so a row whose
            // pages report 3 channels is read on channels 0, 1 and 2.
            int intMaxChannel;
            // Each row starts with an assumed 15 channels for the progress total. After each
            // channel pass, the row's entry becomes the channel count known so far. Example: two
            // rows and 10 columns give 2 × 15 × 10 = 300 at first; once row 0 turns out to have 1
            // channel, row 1 starts with 1 × 10 + 15 × 10 = 160.
            int[] intNumberOfChannels = getDefaultMaxChannelArray(arlRows.Count);

            IPage pagCurrent = null;
            ValidPage vldCurrentPage = null;

            for (int iMyrow = 0; iMyrow < arlRows.Count; iMyrow++)
            {

                intMaxChannel = 1;
                for (int channel = 0; channel < intMaxChannel; channel++)
                {
                    clpProgress.SubProgressEndValue = CalcualteEndValue(intMaxColumns, intNumberOfChannels);

                    for (int column = 0; column < intMaxColumns; column++)
                    {
                        pagCurrent = this.loadPage(intMatrix, channel, arlRows[iMyrow], column);
                        Application.DoEvents();

                        // Every page reaches the visitor before the type check, so the export also
                        // sees failed reads.
                        pagCurrent.takeVisitor(devVisitor);

                        // The catch only guards reading NumberOfChannels; an exception there
                        // leaves the channel count for this row unchanged.
                        try
                        {
                            if (pagCurrent is ValidPage)
                            {
                                vldCurrentPage = (ValidPage)pagCurrent;

                                //Wird geguckt ob ein Rechenwerk mehrere Kanäle hat (dann Schleife verlängern)
                                if (vldCurrentPage.NumberOfChannels > intMaxChannel)
                                {
                                    intMaxChannel = vldCurrentPage.NumberOfChannels;
                                }
                            }
                        }
                        catch (Exception) { }

                        clpProgress.SubProgressNextStep();
                    }
                    intNumberOfChannels[iMyrow] = intMaxChannel;

                    // A group break follows each channel pass and another follows the whole row,
                    // so a one-channel row ends with two breaks in a row.
                    devVisitor.startNewGroup();
                }

                devVisitor.startNewGroup();
            }
        }

        /// <summary>
        /// Returns intSize entries, each 15, used as the channel estimate for each row before it is
        /// read.
        /// </summary>
        private int[] getDefaultMaxChannelArray(int intSize)
        {
            int[] intRetVal = new int[intSize];
            for (int i = 0; i < intSize; i++)
            {
                intRetVal[i] = 15; //f = 15
            }
            return intRetVal;
        }

        /// <summary>
        /// Sum over the rows of channels × columns; for example, channel counts {1, 15} with 10
        /// columns give 10 + 150 = 160.
        /// </summary>
        private int CalcualteEndValue(int intMaxColumns, int[] intNumberOfChannels)
        {
            int intRetVal = 0;

            foreach (int item in intNumberOfChannels)
            {
                intRetVal += item * intMaxColumns;
            }
            return intRetVal;
        }

        /// <summary>
        /// Reads columns 1 and 2 of SYSTEMROW on matrix 0, channel 0, and returns them in that
        /// order. A failed read appears in the list as a NoPage.
        /// </summary>
        public List<IPage> getHeaderPages()
        {
            List<IPage> arlPages = new List<IPage>();

            arlPages.Add(this.loadPage(0, 0, SYSTEMROW, 1));
            arlPages.Add(this.loadPage(0, 0, SYSTEMROW, 2));

            return arlPages;
        }

        //Ein PCMCIA Macro wird von einer Datei der Festplatte geladen und in den VELNEFEN Master gespielt
        public List<CommunicationErrorArgument> executeMacro(string strFilePath, int intTomeoutBetweenCommands, ProgressBar pgbProgress)
        {
            // Hands the file path, the pause between commands and the progress bar to the macro
            // administrator and returns its error list unchanged.
            return _masMacroHandler.executeMacro(strFilePath, intTomeoutBetweenCommands, pgbProgress);
        }

        /// <summary>
        /// Asks for a printer first and does nothing unless the dialog returns OK. It then collects
        /// the wiring data of four module types from matrix 0, renders it with GetKlemmenTxt into
        /// an in-memory text, and prints it with the chosen printer settings. Any exception in this
        /// part is swallowed, and the finally closes the stream and the progress window in every
        /// case.
        /// </summary>
        public void createConnectionDiagram(CalculatedProgress clpProgress, int intAction, string strOutput)
        {
            PrintDialog pd = new PrintDialog();
            MemoryStream ms = null;

            if (DialogResult.OK == pd.ShowDialog())
            {
                // Ten slots, indexed by module number minus one as GetModuleInfo fills them. The
                // text builders treat a slot without a channel array as the end of the module
                // list.
                Modul[] hardware = new Modul[10];
                TabellenText text = new TabellenText();

                try
                {
                    clpProgress.Show();
                    clpProgress.SubProgressStartValue = 0;
                    clpProgress.SubProgressEndValue = 5;
                    clpProgress.SubProgressStepValue = 1;

                    GetTabellenText(ref text);
                    clpProgress.SubProgressNextStep();

                    // Each call scans one row of matrix 0 for one module type: row 5 for inputs, 6
                    // for Pt100, 7 for outputs and 8 for bus modules. The two numbers are the
                    // columns of the module number and of the terminal text. Bus modules skip the
                    // active check.
                    GetModuleInfo(5, MAXROWSCOLUM, 18, true, ref hardware, ModulTyp.Input);
                    clpProgress.SubProgressNextStep();

                    GetModuleInfo(6, 6, 7, true, ref hardware, ModulTyp.Pt100);
                    clpProgress.SubProgressNextStep();

                    GetModuleInfo(7, 14, 15, true, ref hardware, ModulTyp.Output);
                    clpProgress.SubProgressNextStep();

                    GetModuleInfo(8, 4, 5, false, ref hardware, ModulTyp.Bus);
                    clpProgress.SubProgressNextStep();

                    // The text is encoded as ASCII, so any character outside ASCII is printed as
                    // '?'.
                    ms = new MemoryStream();

                    String strWriteTxt = GetKlemmenTxt(ref hardware, ref text);
                    Byte[] arrWrite = System.Text.Encoding.ASCII.GetBytes(strWriteTxt);
                    ms.Write(arrWrite, 0, arrWrite.Length);
                    // Rewinds so the reader created next starts at the first character written.
                    ms.Seek(0, SeekOrigin.Begin);

                    m_streamToPrint = new StreamReader(ms);
                    // Print raises pd_PrintPage for every page before it returns, so the reader
                    // can be closed in the finally right after it.
                    try
                    {
                        m_printFont = new Font("Courier New", 10);
                        PrintDocument pd1 = new PrintDocument();
                        pd1.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
                        pd1.PrinterSettings = pd.PrinterSettings;
                        pd1.Print();
                    }
                    finally
                    {
                        m_streamToPrint.Close();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (ms != null)
                    {
                        ms.Close();
                    }

                    clpProgress.Close();
                }
            }
        }

        //Methode die eine Seite des Klemmenplans druckt
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Prints as many lines as fit into the margin height, one font height apart. It sets
            // HasMorePages while the last read returned a line, so the next call continues from
            // the shared reader. Example: a margin height of 900 with a line height of 15 gives 60
            // lines per page. fltYPositionToPrint holds the left margin and is used as x, and
            // fltXPosition holds the top margin.
            float fltLineNumberInProPage = 0.0F;
            float fltXPositionToPrint = 0.0F;
            int intLineCounterInRun = 0;
            float fltYPositionToPrint = ev.MarginBounds.Left;
            float fltXPosition = ev.MarginBounds.Top;

            string line = null;
            // Calculate the number of lines per page.

            fltLineNumberInProPage = ev.MarginBounds.Height / m_printFont.GetHeight(ev.Graphics);

            // Print each line of the file.
            while (intLineCounterInRun < fltLineNumberInProPage
                && ((line = m_streamToPrint.ReadLine()) != null))
            {
                fltXPositionToPrint = fltXPosition + (intLineCounterInRun
                   * m_printFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, m_printFont, Brushes.Black, fltYPositionToPrint,
                   fltXPositionToPrint, new StringFormat());
                intLineCounterInRun++;
            }

            // If more lines exist, print another page.
            ev.HasMorePages = (line != null);
        }

        //Tab die den kompletten Klemmenplan zurückgibt
        internal string GetKlemmenTab(ref Modul[] hardware, ref TabellenText text)
        {
            // Builds a tab-separated list with one line per channel that has a terminal string.
            // Each line holds the module number counted from 1, the type name from text, then the
            // terminals and signal, or "x" and "inaktiv" for an empty terminal string. Unlike the
            // two other builders, it skips module slots without channels instead of stopping at
            // the first one.
            string retVal = "Klemmenplan VELNEFEN Master\r\n";

            for (int m = 0; m < hardware.Length; m++)
            {
                if (hardware[m].kanal != null)
                {
                    for (int k = 0; k < hardware[m].kanal.Length; k++)
                    {
                        if (hardware[m].kanal[k].klemmen != null)
                        {
                            retVal += "Modul " + (m + 1).ToString() + "\t";
                            switch (hardware[m].typ)
                            {
                                case ModulTyp.Input:
                                    retVal += text.eingang + "\t";
                                    break;
                                case ModulTyp.Output:
                                    retVal += text.ausgang + "\t";
                                    break;
                                case ModulTyp.Pt100:
                                    retVal += text.pt100 + "\t";
                                    break;
                                case ModulTyp.Bus:
                                    retVal += text.bus + "\t";
                                    break;
                            }
                            if (0 < hardware[m].kanal[k].klemmen.Length)
                            {
                                retVal += hardware[m].kanal[k].klemmen + "\t";
                                retVal += hardware[m].kanal[k].signal;
                            }
                            else
                            {
                                retVal += "x\tinaktiv";
                            }
                            retVal += "\r\n";
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Renders the printed wiring plan as fixed-width text. It starts with a type and
        /// serial-number header, then for each module up to the first slot without channels a rule
        /// of 60 underscores, a title line and one line per terminal, and ends with a fixed
        /// power-supply block. Any exception returns the text built so far.
        /// </summary>
        internal string GetKlemmenTxt(ref Modul[] hardware, ref TabellenText text)
        {
            string retVal = "";
            string strTemp = "";
            string currZeile = "";
            int intSpaltePosition = 0;

            // Header
            try
            {
                // text is passed by ref, so the language check below also changes the caller's
                // value: any language above 2 becomes 1.
                retVal = text.typ + " \t# " + text.FabNr + "\r\n";

                // Sprache prüfen
                if (2 < text.sprache) { text.sprache = 1; }

                // Module
                for (int modul = 0; modul < hardware.Length; modul++)
                {
                    if (hardware[modul].kanal == null)
                    {
                        break; // no more valid hardware
                    }
                    retVal += new string('_', 60) + "\r\n";
                    currZeile = new string(' ', 60) + "\r\n";

                    // Überschrift
                    switch (text.sprache)
                    {
                        case 0: strTemp = "Modul "; break; // nach der Regel: 0=DE 1=GB 2=FR
                        case 1: strTemp = "Module "; break;
                        case 2: strTemp = "Module "; break;
                        default: strTemp = "Module "; break;
                    }
                    strTemp += (modul + 1).ToString();
                    // Centres the title in the first 15 characters: "Module 3" has 8 characters
                    // and starts at (15 - 8) / 2 = 3. The terminal caption is centred the same way
                    // in the 20 characters after index 15.
                    currZeile = currZeile.Insert((15 - strTemp.Length) / 2, strTemp);
                    strTemp = text.klemmen;
                    currZeile = currZeile.Insert(15 + (20 - strTemp.Length) / 2, strTemp);
                    currZeile = currZeile.Insert(15, "|");
                    currZeile = currZeile.Insert(15 + 20, "|");
                    // The inserts lengthen the padded line, so it is cut to 37 characters: bars at
                    // indexes 15 and 35 and one space after the second bar. This also drops the
                    // line's own line break before the type name is appended.
                    currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                    switch (hardware[modul].typ)
                    {
                        case ModulTyp.Input: currZeile += text.eingang; break;
                        case ModulTyp.Output: currZeile += text.ausgang; break;
                        case ModulTyp.Pt100: currZeile += text.pt100; break;
                        case ModulTyp.Bus: currZeile += text.bus; break;
                    }
                    retVal += currZeile + "\r\n";
                    currZeile = new string(' ', 60) + "\r\n";
                    currZeile = currZeile.Insert(15, "|");
                    currZeile = currZeile.Insert(15 + 20, "|");
                    currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                    retVal += currZeile + "\r\n";

                    // Kanäle
                    for (int channel = 0; channel < hardware[modul].kanal.Length; channel++)
                    {
                        if (hardware[modul].kanal[channel].klemmen != null)
                        {
                            if (0 < hardware[modul].kanal[channel].klemmen.Length)
                            {
                                // A terminal string such as "3-4" is split on '-' and written last
                                // part first, one line per part. Each number is padded to two
                                // digits, so "4" gives "04", while a part that is not an integer
                                // gives "xx". Every one of these lines repeats the channel's
                                // signal text.
                                string[] arr = hardware[modul].kanal[channel].klemmen.Split('-');
                                for (int i = arr.Length - 1; 0 <= i; i--)
                                {
                                    currZeile = new string(' ', 60) + "\r\n";
                                    // Odd channels of non-bus modules place the number at 15 + 14,
                                    // and all other channels at 15 + 3, before the bars are
                                    // inserted. This gives two terminal columns; bus modules keep
                                    // every channel in the left column.
                                    if (1 == channel % 2 && ModulTyp.Bus != hardware[modul].typ)
                                    {
                                        intSpaltePosition = 15 + 14;
                                    }
                                    else
                                    {
                                        intSpaltePosition = 15 + 3;
                                    }
                                    strTemp = "xx";
                                    try
                                    {
                                        strTemp = string.Format("{0:D2}", int.Parse(arr[i]));
                                    }
                                    catch (Exception) { }
                                    currZeile = currZeile.Insert(intSpaltePosition, strTemp);
                                    currZeile = currZeile.Insert(15, "|");
                                    currZeile = currZeile.Insert(15 + 20, "|");
                                    currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                                    currZeile += hardware[modul].kanal[channel].signal;
                                    retVal += currZeile + "\r\n";
                                }
                            }
                            else
                            {
                                // An empty terminal string still takes three lines of "xx" in the
                                // same column, with the signal text only on the first.
                                if (1 == channel % 2 && ModulTyp.Bus != hardware[modul].typ)
                                {
                                    intSpaltePosition = 15 + 14;
                                }
                                else
                                {
                                    intSpaltePosition = 15 + 3;
                                }
                                currZeile = new string(' ', 60) + "\r\n";
                                currZeile = currZeile.Insert(intSpaltePosition, "xx");
                                currZeile = currZeile.Insert(15, "|");
                                currZeile = currZeile.Insert(15 + 20, "|");
                                currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                                currZeile += hardware[modul].kanal[channel].signal;
                                retVal += currZeile + "\r\n";
                                currZeile = new string(' ', 60) + "\r\n";
                                currZeile = currZeile.Insert(intSpaltePosition, "xx");
                                currZeile = currZeile.Insert(15, "|");
                                currZeile = currZeile.Insert(15 + 20, "|");
                                currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                                retVal += currZeile + "\r\n";
                                currZeile = new string(' ', 60) + "\r\n";
                                currZeile = currZeile.Insert(intSpaltePosition, "xx");
                                currZeile = currZeile.Insert(15, "|");
                                currZeile = currZeile.Insert(15 + 20, "|");
                                currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                                retVal += currZeile + "\r\n";
                            }
                        }
                    }
                }

                // Netzteil
                retVal += "____________________________________________________________\r\n";
                // Fixed power-supply block: a title chosen by language, then three terminal lines
                // with "---" as the signal.
                currZeile = new string(' ', 60) + "\r\n";
                switch (text.sprache)
                {
                    case 0: strTemp = "Netzteil"; break; // nach der Regel: 0=DE 1=GB 2=FR
                    case 1: strTemp = "Power Supply"; break;
                    case 2: strTemp = "Alimentation"; break;
                    default: strTemp = "Power Supply"; break;
                }
                currZeile = currZeile.Insert((15 - strTemp.Length) / 2, strTemp);
                strTemp = text.klemmen;
                currZeile = currZeile.Insert(15 + (20 - strTemp.Length) / 2, strTemp);
                currZeile = currZeile.Insert(15, "|");
                currZeile = currZeile.Insert(15 + 20, "|");
                currZeile = currZeile.Substring(0, 15 + 20 + 1 + 1);
                retVal += currZeile + "\r\n";
                retVal += "               |                   |\r\n";
                retVal += "               |    x              | ---\r\n";
                retVal += "               |    N              | ---\r\n";
                retVal += "               |    L              | ---\r\n";
                retVal += "               |                   |\r\n";
            }
            catch (Exception) { }

            return retVal;
        }

        // Graphischer Klemmenplan als String zurückgeben
        internal string GetKlemmenTxt2(ref Modul[] hardware, ref TabellenText text)
        {
            // Alternative wiring-plan text with a 10-wide name column and a 9-wide terminal
            // column; it stops at the first module slot without channels. Terminal numbers move
            // three places right for even channels after the first module and for odd channels of
            // the first module; bus modules are exempt from the first rule. One-digit numbers get
            // a leading space, and the signal appears only on the first line printed for a
            // channel.
            string retVal = "Klemmenplan VELNEFEN Master\r\n";

            for (Int32 m = 0; m < hardware.Length; m++)
            {
                if (hardware[m].kanal == null)
                {
                    break;
                }
                retVal += "________________________________________\r\n";
                retVal += " Modul " + (m + 1).ToString() + "  | " + text.klemmen + " | ";
                switch (hardware[m].typ)
                {
                    case ModulTyp.Input:
                        retVal += text.eingang + "\r\n"; 
                        break;
                    case ModulTyp.Output:
                        retVal += text.ausgang + "\r\n";
                        break;
                    case ModulTyp.Pt100:
                        retVal += text.pt100 + "\r\n";
                        break;
                    case ModulTyp.Bus:
                        retVal += text.bus + "\r\n";
                        break;
                }
                retVal += "          |         |\r\n";
                for (Int32 k = 0; k < hardware[m].kanal.Length; k++)
                {
                    if (hardware[m].kanal[k].klemmen != null)
                    {
                        if (0 < hardware[m].kanal[k].klemmen.Length)
                        {
                            String ausg;
                            String[] arr = hardware[m].kanal[k].klemmen.Split('-');
                            for (Int32 j = arr.Length - 1; 0 <= j; j--)
                            {
                                ausg = "          |  ";
                                if ((0 != m && 0 == k % 2 && ModulTyp.Bus != hardware[m].typ) || (1 == k % 2 && 0 == m))
                                {
                                    ausg += "   ";
                                }
                                if (arr[j].Length < 2)
                                {
                                    ausg += " ";
                                }
                                ausg += arr[j];
                                ausg += "                 \r\n";
                                ausg = ausg.Insert(20, "|");
                                if (arr.Length - 1 == j)
                                {
                                    ausg = ausg.Insert(22, hardware[m].kanal[k].signal);
                                }
                                ausg = ausg.TrimEnd(' ');
                                retVal += ausg;
                            }
                        }
                        else
                        {
                            // An empty terminal string prints three "x" lines, or four for the
                            // first module. The word "inaktiv" appears only in the unshifted
                            // variant.
                            if ((0 != m && 0 == k % 2) || (1 == k % 2 && 0 == m))
                            {
                                retVal += "          |      x  | " + hardware[m].kanal[k].signal + "\r\n";
                                retVal += "          |      x  |\r\n";
                                retVal += "          |      x  |\r\n";
                                if (0 == m)
                                {
                                    retVal += "          |      x  |\r\n";
                                }
                            }
                            else
                            {
                                retVal += "          |   x     | " + hardware[m].kanal[k].signal + " inaktiv\r\n";
                                retVal += "          |   x     |\r\n";
                                retVal += "          |   x     |\r\n";
                                if (0 == m)
                                {
                                    retVal += "          |   x     |\r\n";
                                }
                            }
                        }
                    }
                }
                retVal += "          |         |\r\n";
                retVal += "¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯\r\n";
            }
            retVal += "\r\n________________________________________\r\n";
            retVal += " Netzteil | " + text.klemmen + " | Signal\r\n";
            retVal += "          |         |\r\n";
            retVal += "          |   x     | ---\r\n";
            retVal += "          |   N     | ---\r\n";
            retVal += "          |   L     | ---\r\n";
            retVal += "          |         |\r\n";
            retVal += "¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯¯\r\n";
            return retVal;
        }

        /// <summary>
        /// Scans channels 0, 1, 2 and on of row zeile in matrix 0 for one module type. The text at
        /// spalteModul gives a 1-based module number, and the first visit to a module sizes its
        /// channel array from NumberOfChannels. The channel number is both the device channel and
        /// the index into that module's channel array. The loop continues while intKanal is below
        /// intKanalMax and the last page read is not null.
        /// </summary>
        internal void GetModuleInfo(int zeile, int spalteModul, int spalteKlemmen, bool testAktiv, ref Modul[] hardware, ModulTyp typ)
        {
            ValidPage vld = null;
            Int32 intModul = 0;
            Int32 intKanal = 0;
            Int32 intKanalMax = 0;

            do
            {
                try
                {
                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, spalteModul);
                    if (vld != null)
                    {
                        intModul = int.Parse(((TextPage)vld).Text[0]) - 1;
                        hardware[intModul].typ = typ;
                        if (hardware[intModul].kanal == null)
                        {
                            intKanalMax = ((ValidPage)(TextPage)vld).NumberOfChannels;
                            hardware[intModul].kanal = new Kanal[intKanalMax];
                        }
                        if (testAktiv) // CHANNEL aktiv ?
                        {
                            vld = (ValidPage)this.loadPage(0, intKanal, zeile, 1);
                            // A list page whose current element is 0 marks the channel inactive,
                            // and inactive channels keep an empty signal text.
                            hardware[intModul].kanal[intKanal].activ = (0 == ((ListPage)vld).CurrentElement) ? false : true;
                        }
                        else
                        {
                            hardware[intModul].kanal[intKanal].activ = true;
                        }
                        vld = (ValidPage)this.loadPage(0, intKanal, zeile, spalteKlemmen);
                        hardware[intModul].kanal[intKanal].klemmen = ((TextPage)vld).Text[0];
                        hardware[intModul].kanal[intKanal].signal = "";
                        switch (typ)
                        {
                            case ModulTyp.Input:
                                if (hardware[intModul].kanal[intKanal].activ)
                                {
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 6); // Signalgruppe
                                    // The input signal text joins the selected list entries of
                                    // columns 6, 1, 2 and 3 in that order, separated by commas
                                    // without spaces.
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                    hardware[intModul].kanal[intKanal].signal += ",";
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 1); // Signalart
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                    hardware[intModul].kanal[intKanal].signal += ",";
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 2); // Signalbereich
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                    hardware[intModul].kanal[intKanal].signal += ",";
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 3); // Einheit
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                }
                                break;

                            case ModulTyp.Output:
                                if (hardware[intModul].kanal[intKanal].activ)
                                {
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 1); // Signalart
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                    hardware[intModul].kanal[intKanal].signal += ",";
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 2); // Signalbereich
                                    // The output range comes from the second list of a
                                    // DoubleListPage, using its second current element.
                                    hardware[intModul].kanal[intKanal].signal += ((DoubleListPage)vld).ElementListTwo[((DoubleListPage)vld).CurrentElementTwo];
                                } break;

                            case ModulTyp.Pt100:
                                if (hardware[intModul].kanal[intKanal].activ)
                                {
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 1); // Signaltyp
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                    hardware[intModul].kanal[intKanal].signal += ",";
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 2); // Offset
                                    hardware[intModul].kanal[intKanal].signal += ((TextPage)vld).Text[0];
                                } break;

                            case ModulTyp.Bus:
                                if (hardware[intModul].kanal[intKanal].activ)
                                {
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 1); // Primäradresse
                                    hardware[intModul].kanal[intKanal].signal += ((TextPage)vld).Text[0];
                                    hardware[intModul].kanal[intKanal].signal += ",";
                                    vld = (ValidPage)this.loadPage(0, intKanal, zeile, 2); // Sekundäradresse
                                    hardware[intModul].kanal[intKanal].signal += ((ListPage)vld).Elements[((ListPage)vld).CurrentElement];
                                }
                                break;
                        }
                        hardware[intModul].kanal[intKanal].signal = hardware[intModul].kanal[intKanal].signal.Trim();

                        // A successful channel advances here; after an exception, the catch
                        // advances instead.
                        intKanal++;
                    }
                }
                catch (Exception)
                {
                    // A failed read or cast still moves on to the next channel. intKanalMax is
                    // refreshed from the last page if it is a module text page, so one bad channel
                    // does not end the scan. If no page was ever read successfully, vld is still
                    // null and the loop ends.
                    intKanal++;
                    try
                    {
                        intKanalMax = ((ValidPage)((TextPage)vld)).NumberOfChannels;
                    }
                    catch (Exception) { }
                }
            } while (vld != null && intKanal < intKanalMax);
        }

        #endregion

        #region background works

        /// <summary>
        /// Starts the clone-file job on the background worker, stopping any running job first. The
        /// four values travel in one object array, in the order doWork_createCloneFile unpacks
        /// them, and the outcome arrives later through WorkFinishedEvent.
        /// </summary>
        public void createCloneFile(string strPath, List<ValidPage> arlCloneList, int intMaxColumns, int intTimeout)
        {
            object[] objArguments = new object[] { strPath, arlCloneList, intMaxColumns, intTimeout };
            startWorker(new DoWorkEventHandler(doWork_createCloneFile), objArguments);          
        }

        /// <summary>
        /// Runs on the worker thread. For each listed page it reads every column of that page's
        /// matrix and read row, starting at channel 0 and extending to the channels
        /// NumberOfChannels reports. It keeps each reply that casts to ValidPage and pauses
        /// intTimeout ms after each one kept. A NoPage carrying an Exception makes the cast fail
        /// and counts as one error.
        /// </summary>
        private void doWork_createCloneFile(object sender, DoWorkEventArgs e)
        {
            int intError = 0;
            BackgroundWorker bgwWorker = (BackgroundWorker)sender;

            object[] objArguments = (object[])e.Argument;
            string strPath = (string)objArguments[0];
            List<ValidPage> arlCloneList = (List<ValidPage>)objArguments[1];
            int intMaxColumns = (int)objArguments[2];
            int intTimeout = (int)objArguments[3];

            List<ValidPage> lstClone = new List<ValidPage>(200);

            int intMaxChannel = 1;
            IPage pgeTest = null;
            ValidPage vldTest = null;

            foreach (ValidPage vldItem in arlCloneList)
            {
                intMaxChannel = 1;
                for (int channel = 0; channel < intMaxChannel; channel++)
                {
                    for (int column = 0; column < intMaxColumns; column++)
                    {
                        try
                        {
                            pgeTest = this.loadPage(vldItem.Matrix, channel, vldItem.ReadRow, column);
                            vldTest = (ValidPage)pgeTest;

                            if (intMaxChannel < vldTest.NumberOfChannels)
                            {
                                intMaxChannel = vldTest.NumberOfChannels;
                            }
                            lstClone.Add(vldTest);

                            Thread.Sleep(intTimeout);
                        }
                        catch (Exception)
                        {
                            if (pgeTest != null && pgeTest.GetType().Equals(typeof(NoPage)) && ((NoPage)pgeTest).Exception != null)
                            {
                                intError++;
                            }
                        }

                        // Cancellation is checked after each column. Setting both loop counters to
                        // their limits leaves both inner loops, and the check after the channel
                        // loop leaves the outer one.
                        if (bgwWorker.CancellationPending)
                        {
                            column = intMaxColumns;
                            channel = intMaxChannel;
                        }
                    }
                }

                if (bgwWorker.CancellationPending)
                {
                    break;
                }
            }
            // The list is saved only when the job was not cancelled. A false return from
            // saveCloneList sets the result to -1, replacing any error count; otherwise the result
            // is the number of failed reads.
            if (!bgwWorker.CancellationPending && !MyPageFactory.saveCloneList(strPath, lstClone))
            {
                intError = -1;
            }
                    
            e.Result = intError;
        }

        /// <summary>
        /// Starts the job that writes a saved clone file back to the device, using the same
        /// single-worker mechanism as createCloneFile.
        /// </summary>
        public void createCloneDevice(string strPath, int intLocLevel, int intTimeout)
        {
            object[] objArguments = new object[] { strPath, intLocLevel, intTimeout };
            startWorker(new DoWorkEventHandler(doWork_createCloneDevice), objArguments);
        }

        /// <summary>
        /// Writes every entry whose Loclevel is at least intLocLevel through write(), so the writes
        /// are retried, added to the macro while recording, and each followed by an intTimeout
        /// pause. Example: with intLocLevel 2, entries at levels 1, 2 and 3 send only the last two.
        /// The result lists the entries whose write returned a non-zero code. Cancellation stops
        /// after the current entry.
        /// </summary>
        private void doWork_createCloneDevice(object sender, DoWorkEventArgs e)
        {
            List<ValidPage> arlError = new List<ValidPage>(50);
            BackgroundWorker bgwWorker = (BackgroundWorker)sender;

            object[] objArguments = (object[])e.Argument;
            string strPath = (string)objArguments[0];
            int intLocLevel = (int)objArguments[1];
            int intTimeout = (int)objArguments[2];

            // loadCloneList gives null for a missing or unreadable file: that ends the work with an error.
            List<ValidPage> arlCloneList = MyPageFactory.loadCloneList(strPath);
            if (arlCloneList == null)
            {
                // BackgroundWorker catches this exception on the worker thread and delivers it as
                // the Error of the completion.
                throw new FileNotFoundException(strPath);
            }
            foreach (ValidPage vldItem in arlCloneList)
            {
                if (vldItem.Loclevel >= intLocLevel)
                {
                    if (this.write(vldItem.Channel, vldItem.WriteRow, vldItem.WriteColumn, vldItem.getMBusData()) != 0)
                    {
                        arlError.Add(vldItem);
                    }
                    Thread.Sleep(intTimeout);
                }

                if (bgwWorker.CancellationPending)
                {
                    break;
                }
            }

            e.Result = arlError;
        }

        /// <summary>
        /// Requests cancellation of a busy worker, then polls every 10 ms while CancellationPending
        /// is true, for at most 100 rounds (about one second), and disposes it. The field is set to
        /// null whether or not a worker was running.
        /// </summary>
        public void stopWork()
        {
            //check if existing
            if (_bgwWorker != null && _bgwWorker.IsBusy)
            {
                const int intMaxWaitCount = 100;
                int intCount = 0;

                _bgwWorker.CancelAsync();

                //wait 1 second
                for (; _bgwWorker != null && _bgwWorker.CancellationPending && intCount < intMaxWaitCount; intCount++)
                {
                    System.Threading.Thread.Sleep(10);
                }

                _bgwWorker.Dispose();
            }
            _bgwWorker = null;
        }

        /// <summary>
        /// Stops and discards any earlier job, then creates a fresh worker with cancellation
        /// enabled. The work handler and RunWorkerCompleted are attached before RunWorkerAsync, so
        /// both are in place when the job starts.
        /// </summary>
        private void startWorker(DoWorkEventHandler doWork, object[] objArguments)
        {
            stopWork();
            _bgwWorker = new BackgroundWorker();
            _bgwWorker.WorkerSupportsCancellation = true;
            _bgwWorker.DoWork += doWork;
            _bgwWorker.RunWorkerCompleted += RunWorkerCompleted;
            _bgwWorker.RunWorkerAsync(objArguments);
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker is released before the event is raised. WorkFinishedEvent has no null
            // check, so a subscriber must be attached before a job is started. A failed job has no
            // result (reading it would throw); its exception is handed on instead.
            stopWork();
            WorkFinishedEvent(e.Error == null ? e.Result : null, e.Error);
        }
        #endregion

        #region Change Addresses

        /// <summary>
        /// Sends a four-byte HLFunction request whose last byte is the new primary address. Only
        /// the low 8 bits are kept, so 300 is sent as 44. On success it reconnects with the new
        /// address, stores it in PrimaryAddress and reloads all three RW entries. On failure it
        /// raises CommunicationError with strErrorMessage as ASCII and leaves the connection as it
        /// was.
        /// </summary>
        public void changeActivePrimaryAddress(int intPrimaryAddress, string strErrorMessage)
        {
            int intHLCode = 0;
            int intNrBytes = 0;
            byte[] recBuf = new byte[256];
            byte[] sendBuf = new byte[4];

            //LLMBusTelegram Stuff for writing the new primary adress
            sendBuf[0] = 0x51; //Write Request
            sendBuf[1] = 0x1; //Matrix
            sendBuf[2] = 0x7A; //Register address(122)
            sendBuf[3] = (byte)(intPrimaryAddress); //value

            DeviceAdministrator.HLFunction(ref intHLCode, ref intNrBytes, recBuf, sendBuf, sendBuf.Length, false);

            //if no error
            if (intHLCode == 0)
            {
                //wird die Verbindung geschlossen und mit der neuen PrimaryAdress wieder aufgebaut
                DeviceAdministrator.closeConnection(ref intHLCode);
                DeviceAdministrator.initConnection(ref intHLCode, this.ConnectionCategory, this.ConnectionType, this.COMPort, this.Baudrate, intPrimaryAddress, this.SecondaryAddress);
            
                //now write new primary address in handler                
                this.PrimaryAddress = intPrimaryAddress; 

                //neue Rechenwerksdaten holen
                for (int i = 0; i < _rwsRechenwerk.Length; i++)
                {
                    // Waits 200 ms before each load. The loop runs over the three stored entries,
                    // so channels 0 to 2 are reloaded whatever channel count the device reports.
                    Thread.Sleep(200);

                    this.loadRWData(i);
                }
            }
            else
            {
                CommunicationError(new CommunicationErrorArgument(0, 0, 0, 0, Encoding.ASCII.GetBytes(strErrorMessage), intHLCode, DeviceAdministrator.getLastErrorMessage()));
            }
        }

        #endregion
    }
}
