/*
 * Shows one meter's identity and standard readout in a WinForms control driven by a plugin host,
 * and lets the user change the meter's primary address. The host calls Initialize with serial
 * settings and the meter identity, which fill the read-only text boxes and the localized labels;
 * connect then reads the meter and fills the list. Every bus exchange runs in the same order:
 * initialiseCOMPort, initConnection, the request, then closeConnection and closeCOMPort in a
 * finally block. Each reply is awaited by polling APPReceiveTest every 10 ms while it reads 255.
 * Bus errors go to Host.Error; export errors go to a message box instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using PluginInterface;
using MBUSRACXCTRLLib;

namespace Default
{
	/// <summary>
	/// User control that the host embeds; it inherits ConnectionType, Port, BusSpeed, TimeoutOffset
	/// and the timing properties from PluginControl, and those are what initialiseCOMPort and
	/// initConnection read.
	/// </summary>
	public class DefaultPlugin : PluginInterface.PluginControl
	{
#region Attributen
		/// <summary>
		/// primary address
		/// </summary>
		private int PrimaryAddress;
		/// <summary>
		/// manufacturer of the meter
		/// </summary>
		private string _strManufacturer = "";
		/// <summary>
		/// secondary address
		/// </summary>
		private int SecondaryAddress;
		/// <summary>
		/// mbus versionbyte
		/// </summary>
		private string _strVersionByte = "";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Caption labels whose text is set in cultureChanged, so they follow the current culture
		/// rather than the designer defaults.
		/// </summary>
		private System.Windows.Forms.Label lblSecondaryAddress;
		private System.Windows.Forms.Label lblVersionByte;
		private System.Windows.Forms.Label lblManufacturer;
		private System.Windows.Forms.Label lblPrimaryAddress;
		/// <summary>
		/// The designer sets these text boxes ReadOnly, so their text changes only from code:
		/// Initialize fills them and btnEdit_Click rewrites the primary address. getMBusTelegram,
		/// initConnection and the export read their text rather than the private fields.
		/// </summary>
		private System.Windows.Forms.TextBox tbxSecondaryAddress;
		private System.Windows.Forms.TextBox tbxVersionByte;
		private System.Windows.Forms.TextBox tbxManufacturer;
		private System.Windows.Forms.TextBox tbxPrimaryAddress;
		/// <summary>
		/// Opens the primary-address dialog; its click handler is btnEdit_Click, wired in
		/// InitializeComponent.
		/// </summary>
		internal System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Label lblDeviceName;
		/// <summary>
		/// Each row holds Header as its text with Value and Unit as sub-items, and its Tag holds
		/// the regex Match that produced it; tsbExport_Click casts every Tag back to Match, so rows
		/// must only be added by loadStandartTelegramData.
		/// </summary>
		private System.Windows.Forms.ListView livStandartTelegram;
		private System.Windows.Forms.ColumnHeader cmhDescription;
		private System.Windows.Forms.ColumnHeader cmhValue;
		private System.Windows.Forms.ColumnHeader cmhUnit;
		/// <summary>
		/// Toolbar whose single button, tsbExport, runs tsbExport_Click.
		/// </summary>
		private System.Windows.Forms.ToolStrip tosToolBar;
		private System.Windows.Forms.ToolStripButton tsbExport;
#endregion
		
#region Konstruktoren,Destruktoren
		/// <summary>
		/// Controls must exist before Initialize or cultureChanged runs, because both write
		/// straight into them.
		/// </summary>
		public DefaultPlugin()
		{
			// Der Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}
#endregion

#region Public-Methoden

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="intConnectionCategory">connection category</param>
		/// <param name="intConnectionType">connection type</param>
		/// <param name="serialPort">serial port</param>
		/// <param name="intBaudRate">baud rate</param>
		/// <param name="intTimeoutOffset">timeout offset</param>
		/// <param name="intPrimaryAddress">primary address</param>
		/// <param name="intSecondaryAddress">secondary_address</param>
		/// <param name="strVersionByte">versionbyte</param>
		/// <param name="strManufacturer">manufacturer</param>
		public override void Initialize(int intConnectionCategory, int intConnectionType, string serialPort, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress, int intSecondaryAddress , string strVersionByte, string strManufacturer)
		{
			// Stored for initConnection, closeConnection and getMBusTelegram, which branch on it
			// against PluginInterface.ConnectionType values.
			ConnectionType = intConnectionType;
			// Drops the first three characters and parses the rest, e.g. "COM3" gives 3 and
			// "COM12" gives 12. A name shorter than three characters, or a non-numeric remainder,
			// throws, and Initialize does not catch it.
			Port = uint.Parse(serialPort.Substring(3, serialPort.Length - 3));
			// Any rate below 300 is replaced by 2400, e.g. 0 becomes 2400 while 9600 is kept.
			BusSpeed = (uint)(intBaudRate >= 300 ? intBaudRate : 2400);
			TimeoutOffset = intTimeoutOffset;
			PrimaryAddress = intPrimaryAddress;
			SecondaryAddress = intSecondaryAddress;
            // The manufacturer and version byte kept here drive getDeviceName; they change again
            // only after a successful address change in btnEdit_Click.
            _strManufacturer = strManufacturer;
            _strVersionByte = strVersionByte;

			// zeige die aktuellen Werte im Ansichtscontrol an
			tbxSecondaryAddress.Text = intSecondaryAddress.ToString();
			// The text boxes get their own copy of the values because later steps read them from
			// here, not from the fields.
			tbxVersionByte.Text = strVersionByte;
			tbxManufacturer.Text = strManufacturer;
			tbxPrimaryAddress.Text = intPrimaryAddress.ToString();

			// Called last so the device name is computed from the manufacturer and version byte
			// just stored.
			cultureChanged();
		}
		
		/// <summary>
		/// Disconnect
		/// </summary>
		public override void disconnect()
		{
		}

		/// <summary>
		/// Culture changed
		/// </summary>
		public override void cultureChanged()
		{
			// getDeviceName returns a fixed family name or the localized unknown-device text, so
			// this label shows only partly localized text.
			lblDeviceName.Text = getDeviceName();
			// getString builds a new ResourceManager on each call, so every label refresh does one
			// lookup per key.
			lblSecondaryAddress.Text= getString("secondaryaddress");
			lblVersionByte.Text= getString("versionbyte");
			lblManufacturer.Text = getString("manufacturer");
			lblPrimaryAddress.Text = getString("primaryaddress");

			// The column captions also serve as the column heading line in the exported file,
			// where they are looked up again.
			cmhDescription.Text = getString("description");
			cmhValue.Text		= getString("value");
			cmhUnit.Text		= getString("unit");

			tsbExport.ToolTipText=getString("export");
		}
		
		/// <summary>
		/// Connect
		/// </summary>
		public override void connect()
		{
			//get the values
			MBusRacX mbsMBus = null;
			// Stays -1 if initialiseCOMPort throws or the port check fails, and that value is what
			// the finally block passes to closeConnection.
			int intTelegramPrimAddress = -1;
			try
			{
				// initialize
				mbsMBus = initialiseCOMPort();  
				
				// The code treats 0 as an open port; any other value is reported with error code
				// 26 and no request is sent.
				if (mbsMBus.APPIsComOpen == 0)
				{
					// For a secondary-address connection this also selects the meter on the bus
					// before the data request below.
					intTelegramPrimAddress = initConnection(mbsMBus);

					// Sends the request to the address that initConnection returned, not to the
					// PrimaryAddress field, so All and secondary connections use their own
					// addresses.
					loadStandartTelegramData(mbsMBus, intTelegramPrimAddress);
				}
				else
				{
					// Error code 26 is shared by this connection failure, a failed data read and a
					// failed secondary-address selection.
					Host.Error(26,getString("connectionerror"),this);	
				}
			}
			catch(Exception ex)
			{
				// The exception's hash code is passed as the error number, so the number differs
				// from one failure to the next and carries no fixed meaning.
				Host.Error(ex.GetHashCode(),ex.ToString(), this);
			}
			finally
			{
				// Runs even after an exception; closeConnection and closeCOMPort both do nothing
				// when mbsMBus is null, which covers a failure inside initialiseCOMPort.
				closeConnection(mbsMBus,intTelegramPrimAddress);
				closeCOMPort(mbsMBus);
			}
		}
#endregion
		
#region Standard Telegram

        #region get standard telegram data
        /// <summary>
        /// get the standard telegram data and load them into the view
        /// </summary>
        /// <param name="mbsMBus">mbus component</param>
        /// <param name="intTelegramPrimAddress">prim. address</param>
        private void loadStandartTelegramData(MBusRacX mbsMBus, int intTelegramPrimAddress)
        {
            // Starts the data request; the reply is collected through APPReceiveTest and
            // APPRetrieveCookedDataDec.
            mbsMBus.APPREQUD2(intTelegramPrimAddress);
            // Blocks the UI thread with 10 ms sleeps for as long as the component reports 255;
            // there is no upper bound here beyond what the component's own timeouts make it
            // return.
            while (mbsMBus.APPReceiveTest == 255)
            {
                System.Threading.Thread.Sleep(10);
            }
            // Only results below 4 are read. Otherwise the list keeps its previous rows and the
            // host is told.
            if (mbsMBus.APPReceiveTest < 4)
            {
                // Decoded readout as one text block that the regex below cuts into records.
                string strFrameCook = mbsMBus.APPRetrieveCookedDataDec;
                // Each record must follow 36 digits; Type takes a letter plus four letters, digits
                // or spaces; Header lazily takes letters, spaces and '#'; the optional Unit starts
                // with '[' and runs lazily to a ']' and beyond; Value is the text between the next
                // two '|' characters. Matching ignores case and lets '.' cross line breaks.
                Regex reStandartTelegram = new Regex(@"[0-9]{36}(?<Type>[A-Za-z]{1}[A-Za-z0-9 ]{4})(?<Header>[A-Za-z #]*?)(?<Unit>\x5B{1}.*?\x5D{1}.*?){0,1}\x7C{1}(?<Value>.*?)\x7C{1}"
                                                    , RegexOptions.IgnoreCase | RegexOptions.Singleline);

                // A null readout leaves the list as it was; a readout with no matching records
                // clears the list and adds nothing.
                if (reStandartTelegram != null && strFrameCook != null)
                {
                    MatchCollection mcolData = reStandartTelegram.Matches(strFrameCook);

                    if (mcolData != null)
                    {
                        // Clears before adding so a second connect replaces the rows instead of
                        // appending to them.
                        livStandartTelegram.Items.Clear();
                        ListViewItem livDataRow = null;

                        foreach (Match mtsData in mcolData)
                        {
                            // Unit stays empty when the optional group did not match, so the unit
                            // column is blank for that row.
                            livDataRow = new ListViewItem(mtsData.Groups["Header"].Value);
                            livDataRow.SubItems.Add(mtsData.Groups["Value"].Value);
                            livDataRow.SubItems.Add(mtsData.Groups["Unit"].Value);
                            // Keeps the whole Match so the export can rebuild each line from the
                            // groups instead of from the displayed sub-items.
                            livDataRow.Tag = mtsData;

                            livStandartTelegram.Items.Add(livDataRow);
                        }
                    }
                }
            }
            else
            {
                // Reached for results of 4 or more; the list keeps whatever rows it held from a
                // previous read.
                Host.Error(26, getString("connectionerror"), this);
            }
        }
        #endregion
        
        #region get device name
        /// <summary>
        /// return the name of the device
        /// </summary>
        /// <returns>device name</returns>
        private string getDeviceName()
        {
            // The fallback when no list below matches, including any version byte written in lower
            // case, since every comparison is an exact, case-sensitive string match.
            string strDeviceName = getString("unknowndevice");

            #region AMT
            // The version lists below share no entries, so at most one assignment fires and their
            // order does not change the result.
            if (_strManufacturer == "AMT")
            {
                #region NW
                // Zähler der NW Familie
                if (_strVersionByte == "10" ||
                    _strVersionByte == "11" ||
                    _strVersionByte == "14" ||
                    _strVersionByte == "15" ||
                    _strVersionByte == "18" ||
                    _strVersionByte == "19" ||
                    _strVersionByte == "1C" ||
                    _strVersionByte == "1D")
                {
                    // One family covers the bytes 1x with second digit 0, 1, 4, 5, 8, 9, C or D;
                    // the next two lists split the 3x bytes between them in the same way.
                    strDeviceName = "VALRITIX N";
                }

                // Zähler der NW-A Familie
                if (_strVersionByte == "30" ||
                    _strVersionByte == "31" ||
                    _strVersionByte == "34" ||
                    _strVersionByte == "35" ||
                    _strVersionByte == "38" ||
                    _strVersionByte == "39" ||
                    _strVersionByte == "3C" ||
                    _strVersionByte == "3D")
                {
                    strDeviceName = "VALRITIX NW";
                }

                // Zähler der NW-C Familie
                if (_strVersionByte == "32" ||
                    _strVersionByte == "33" ||
                    _strVersionByte == "36" ||
                    _strVersionByte == "37" ||
                    _strVersionByte == "3A" ||
                    _strVersionByte == "3B" ||
                    _strVersionByte == "3E" ||
                    _strVersionByte == "3F")
                {
                    strDeviceName = "VALRITIX NW-C";
                }
                #endregion

                #region N
                // die Versionsnummer 0x40,0x44,0x48,0x4C gehören zur N Familie
                if (_strVersionByte == "40" ||
                    _strVersionByte == "44" ||
                    _strVersionByte == "48" ||
                    _strVersionByte == "4C")
                {
                    // Only four 4x values are listed; any other 4x byte keeps the fallback name.
                    strDeviceName = "SAPHIR N";
                }

                // Zähler der N-E Familie
                if (_strVersionByte == "50" ||
                    _strVersionByte == "51" ||
                    _strVersionByte == "54" ||
                    _strVersionByte == "55" ||
                    _strVersionByte == "58" ||
                    _strVersionByte == "59" ||
                    _strVersionByte == "5C" ||
                    _strVersionByte == "5D")
                {
                    strDeviceName = "SAPHIR NE";
                }
                #endregion

                #region IS
                // Zähler der iS Familie
                if (_strVersionByte == "60" ||
                    _strVersionByte == "61" ||
                    _strVersionByte == "62" ||
                    _strVersionByte == "63" ||
                    _strVersionByte == "64" ||
                    _strVersionByte == "65" ||
                    _strVersionByte == "66" ||
                    _strVersionByte == "67" ||
                    _strVersionByte == "68" ||
                    _strVersionByte == "69" ||
                    _strVersionByte == "6A" ||
                    _strVersionByte == "6B" ||
                    _strVersionByte == "6C" ||
                    _strVersionByte == "6D" ||
                    _strVersionByte == "6E" ||
                    _strVersionByte == "6F")
                {
                    // Covers all sixteen 6x bytes, as the list after it does for 7x.
                    strDeviceName = "AMBUS IS";
                }
                #endregion

                #region S
				// Zähler der S Familie                                      
				if (_strVersionByte == "70" ||
                    _strVersionByte == "71" ||
                    _strVersionByte == "72" ||
                    _strVersionByte == "73" ||
                    _strVersionByte == "74" ||
                    _strVersionByte == "75" ||
                    _strVersionByte == "76" ||
                    _strVersionByte == "77" ||
                    _strVersionByte == "78" ||
                    _strVersionByte == "79" ||
                    _strVersionByte == "7A" ||
                    _strVersionByte == "7B" ||
                    _strVersionByte == "7C" ||
                    _strVersionByte == "7D" ||
                    _strVersionByte == "7E" ||
                    _strVersionByte == "7F")
                {
                    strDeviceName = "VALRITIX SOLAR";
                }
                #endregion
            }

            #region VELNEFEN

            // Tests the same manufacturer code again, so bytes from 80 upward are resolved in this
            // second block.
            if (_strManufacturer == "AMT")
            {
                // Zähler der MBL Familie
                if (_strVersionByte == "81")
                {
                    // Only 81 maps here; 80, 82, 84 and 86 go to the next list.
                    strDeviceName = "VELNEFEN light";
                }

                // Zähler der MB Familie
                if (_strVersionByte == "80" ||
                    _strVersionByte == "82" ||
                    _strVersionByte == "84" ||
                    _strVersionByte == "86")
                {
                    strDeviceName = "VELNEFEN MB";
                }

                // Zähler der MB Twinv Familie
                if (_strVersionByte == "88" ||
                    _strVersionByte == "8A" ||
                    _strVersionByte == "8C" ||
                    _strVersionByte == "8E")
                {
                    strDeviceName = "VELNEFEN MB TWINV";
                }

                // Zähler der MB BDE Familie
                if (_strVersionByte == "90" ||
                    _strVersionByte == "92" ||
                    _strVersionByte == "94" ||
                    _strVersionByte == "96")
                {
                    strDeviceName = "VELNEFEN MB BDE";
                }

                // Zähler der MB BDV Familie
                if (_strVersionByte == "98" ||
                    _strVersionByte == "9A" ||
                    _strVersionByte == "9C" ||
                    _strVersionByte == "9E")
                {
                    strDeviceName = "VELNEFEN MB BDV";
                }

                // Zähler der MB TWINE Familie
                if (_strVersionByte == "A0" ||
                    _strVersionByte == "A2" ||
                    _strVersionByte == "A4" ||
                    _strVersionByte == "A6")
                {
                    strDeviceName = "VELNEFEN MB TWINE";
                }
                // Zähler der MB ISPC Familie
                if (_strVersionByte == "A8" ||
                    _strVersionByte == "AA" ||
                    _strVersionByte == "AC" ||
                    _strVersionByte == "AD")
                {
                    // This list holds AD rather than AE, so AE keeps the fallback name.
                    strDeviceName = "VELNEFEN MB ISPC";
                }

                // Zähler der MB DTF Familie
                if (_strVersionByte == "B0" ||
                    _strVersionByte == "B2" ||
                    _strVersionByte == "B4" ||
                    _strVersionByte == "B6")
                {
                    strDeviceName = "VELNEFEN MB DTF";
                }

                // Zähler der ST Volumen Familie
                if (_strVersionByte == "C0")
                {
                    // From here on the families C0, C1, C2, C4, C5 and E0 each own a single byte,
                    // while D0 to DB share one name.
                    strDeviceName = "VELNEFEN ST Volumen";
                }
                // Zähler der ST Masse Familie
                if (_strVersionByte == "C1")
                {
                    strDeviceName = "VELNEFEN ST Masse";
                }

                // Zähler der ST Flow Familie
                if (_strVersionByte == "C2")
                {
                    strDeviceName = "VELNEFEN ST Flow";
                }

                // Zähler der ST BDE Familie
                if (_strVersionByte == "C4")
                {
                    strDeviceName = "VELNEFEN ST BDE";
                }

                // Zähler der X50 Familie
                if (_strVersionByte == "C5")
                {
                    strDeviceName = "VALRITIX X50";
                }

                // Zähler der Master Familie
                if (_strVersionByte == "D0" ||
                    _strVersionByte == "D1" ||
                    _strVersionByte == "D2" ||
                    _strVersionByte == "D3" ||
                    _strVersionByte == "D4" ||
                    _strVersionByte == "D5" ||
                    _strVersionByte == "D6" ||
                    _strVersionByte == "D7" ||
                    _strVersionByte == "D8" ||
                    _strVersionByte == "D9" ||
                    _strVersionByte == "DA" ||
                    _strVersionByte == "DB")
                {
                    strDeviceName = "VELNEFEN master";
                }

                // Zähler der MID Familie
                if (_strVersionByte == "E0")
                {
                    strDeviceName = "VELNEFEN MID";
                }
            }
            #endregion
            #endregion

            // Returns the fallback text from getString when nothing matched, which is null if the
            // resource key is missing.
            return(strDeviceName);
        }
        #endregion

#endregion

#region BUTTON EVENTS

        #region edit
        /// <summary>
        /// edit the primary address
        /// </summary>
        private void btnEdit_Click(object sender, System.EventArgs e)
		{
			// Dialog
			EditValue dlgEditValue = new EditValue(getString("primaryaddress"));
            
			// das Dialogfenster soll rechts unter dem Button erscheinen
			Point ptnLocation = PointToScreen(this.btnEdit.Location);
			// Puts the dialog's bottom-right corner at the button's screen position, e.g. a button
			// at (500, 300) and a 200 by 100 dialog give (300, 200).
			dlgEditValue.SetDesktopLocation(ptnLocation.X - dlgEditValue.Width, ptnLocation.Y - dlgEditValue.Height);

			// Textbeschriftung einstellen, Wert setzen und Bereich anzeigen
			dlgEditValue.btnCancel.Text = getString("cancel");
			// The dialog's own control texts are set from this plugin's resources before it is
			// shown.
			dlgEditValue.btnParametrise.Text = getString("parameterisation");
			// Starts from the address in the field, which is the last value the meter accepted
			// rather than the text box.
			dlgEditValue.nudNewValue.Value = PrimaryAddress;
			// Only a caption; this line does not enforce the 0 to 250 range.
			dlgEditValue.lblLimits.Text = "0 - 250";

			// Dialog anzeigen lassen
			if(dlgEditValue.ShowDialog() == DialogResult.OK)
			{
				// The wait cursor covers the whole blocking exchange and is reset in the finally
				// block whatever the outcome.
				this.Cursor = Cursors.WaitCursor;
				MBusRacX mbsMBus = null;
				// Stays -1 when the value is unchanged or the port fails, and closeConnection
				// receives it in that case.
				int intConnectPrimAddress = -1;
				try
				{	// initialize	

					// die Änderung an den Geräteinfos ermitteln
					if(dlgEditValue.nudNewValue.Value != PrimaryAddress)
					{
						// das ViewControl wird aktualisiert
						tbxPrimaryAddress.Text = dlgEditValue.nudNewValue.Value.ToString();

						// The bus is opened only when the address actually changed, so choosing OK
						// with the same value does no bus traffic.
						mbsMBus = initialiseCOMPort();  
					
						// wenn der Com-Port offen ist dann Parametriere das/die ausgewählte(n) Gerät(e)
						if (mbsMBus.APPIsComOpen == 0)
						{
							// PrimaryAddress still holds the old address here, so a primary
							// connection reaches the meter at its current address.
							intConnectPrimAddress = initConnection(mbsMBus); // initialisiere die Verbindung zum Gerät
                            // getMBusTelegram reads the new address from tbxPrimaryAddress, which
                            // is why the text box was updated before this call.
                            mbsMBus.APPSNDUDHex(intConnectPrimAddress, getMBusTelegram(mbsMBus)); // datentelegramm an das Gerät senden

							// Same 10 ms polling as the other exchanges; the UI stays blocked
							// until the result is no longer 255.
							while(mbsMBus.APPReceiveTest == 255)
							{
								System.Threading.Thread.Sleep(10);
							}
							// Only a result of exactly 4 counts as failure here; other results are
							// taken as success.
							if (mbsMBus.APPReceiveTest == 4) // Gerät konnte nicht parametriert werden
							{
                                // Error code 25 is used only for this rejected address change.
                                Host.Error(25, getString("addresserror"), this);
							}
							else
							{
								// Passes the old identity from the fields first and the new one
								// from the text boxes second, so it must run before the fields are
								// overwritten below.
								Host.MeterChanged(PrimaryAddress, SecondaryAddress, _strManufacturer, _strVersionByte, int.Parse(tbxPrimaryAddress.Text), int.Parse(tbxSecondaryAddress.Text), tbxManufacturer.Text, tbxVersionByte.Text);

								// Updating the field before the second initConnection makes a
								// primary connection read back from the new address.
								PrimaryAddress = int.Parse(tbxPrimaryAddress.Text);
								SecondaryAddress = int.Parse(tbxSecondaryAddress.Text);
                                _strManufacturer = tbxManufacturer.Text;
                                _strVersionByte = tbxVersionByte.Text;

                                // Fixed 300 ms pause between the address change and the read-back,
                                // which goes to the meter's new address.
                                System.Threading.Thread.Sleep(300);
                                // Opens the connection again for the read-back on the same port
                                // object, so the finally block closes only this second connection.
                                intConnectPrimAddress = initConnection(mbsMBus);
                                // Refreshes the list from the meter at its new address; a failed
                                // read here goes to the host as error 26.
                                loadStandartTelegramData(mbsMBus, intConnectPrimAddress);

							}
						}
						else
						{
							// The port check failed; the text box already shows the new value
							// while PrimaryAddress keeps the old one.
							this.Host.Error(26, getString("connectionerror"), this);	
						}
					}
				}
				catch(Exception ex)
				{
					// Catches failures from parsing, the bus component or the host callbacks; the
					// finally block still closes the bus.
					Host.Error(ex.GetHashCode(),ex.ToString(), this);
				}
				finally
				{
					// Safe with a null component and -1 address when the value was unchanged,
					// since both helpers check for null first.
					closeConnection(mbsMBus,intConnectPrimAddress);
					closeCOMPort(mbsMBus);
					// Reset last so the cursor also returns after an exception.
					this.Cursor = Cursors.Default;
				}
			}
		}
        #endregion
#endregion

#region Private-Methoden

#region Common
		/// <summary>
		/// check the new prim. Address
		/// </summary>
		/// <param name="strFieldValue">field value</param>
		/// <returns>prim. address</returns>
		private int checkPrimaryAddress(string strFieldValue)
		{
			// Returned when parsing throws, so a failure yields address 0 after the host has been
			// told.
			int intPrimaryAddress = 0;
			try
			{
				// remove all char, accept only numbers
				for(int intPosition=0 ; intPosition < strFieldValue.Length; intPosition++)
				{
					// Keeps only the characters '0' to '9', e.g. "a1b2" becomes "12".
					if(!(strFieldValue[intPosition] >= 48 && strFieldValue[intPosition] <= 57)) // ascii numbers
					{
						// Removes in place, so the next character slides into this position.
						strFieldValue = strFieldValue.Remove(intPosition,1);
						// Steps back so the character that moved into the removed slot is tested
						// too.
						intPosition--;
					}
				}

				// A value with no digits at all, such as "" or "abc", becomes 0 instead of failing
				// the parse.
				if(strFieldValue.Length == 0)
				{
					strFieldValue = "0";
				}

				// Too many digits, e.g. "99999999999", overflow int and throw; the catch reports
				// it and 0 is returned.
				intPrimaryAddress = int.Parse(strFieldValue);
			
				// to big number, change the value to 250
				if(intPrimaryAddress > 250)
				{
					// Values above 250 are clamped, e.g. "300" gives 250; there is no lower clamp
					// because stripping leaves no minus sign.
					intPrimaryAddress = 250;
				}
			}
			catch(Exception ex)
			{
				// A null argument also lands here, since reading its Length throws.
				Host.Error(ex.GetHashCode(),ex.ToString(), this);
			}

			return intPrimaryAddress;
		}

		/// <summary>
		/// initialises the ocx component and set the communication properties.
		/// </summary>
		/// <returns></returns>
		private MBusRacX initialiseCOMPort()
		{
            // Each exchange creates a new component, so no port state carries over between connect
            // and the edit dialog.
            MBusRacX mbsMBusRacX = new MBusRacX();

			// All timing and FIFO settings are assigned before APPInitCom, using values stored in
			// the base class.
			mbsMBusRacX.COMTimeoutOffset = TimeoutOffset;
			mbsMBusRacX.COMTimeout = Timeout;
			mbsMBusRacX.COMTimeoutByte	= TimeoutByte;
			mbsMBusRacX.COMDeadtime = Deadtime;
			mbsMBusRacX.COMRetries = Retries;
            // The component takes an int flag, so the bool becomes 1 or 0.
            mbsMBusRacX.COMFIFOOn = UseFIFO ? 1:0;

            // Port and BusSpeed were parsed and defaulted in Initialize, e.g. "COM3" at 0 baud
            // arrives here as 3 and 2400.
            mbsMBusRacX.APPInitCom((int)Port, (int)BusSpeed);
            // Both control lines are set after the port is initialised, for every connection.
            mbsMBusRacX.COMSetRTS();
            mbsMBusRacX.COMSetDTR();

            // The caller owns the component and must pass it to closeCOMPort, which the finally
            // blocks do.
            return mbsMBusRacX;
		}

		/// <summary>
		/// close the com port
		/// </summary>
		/// <param name="mbsMBus">mbus component</param>
		private void closeCOMPort(MBusRacX mbsMBus)
		{
			// Null when initialiseCOMPort threw or no exchange was started.
			if(mbsMBus != null)
			{
				mbsMBus.COMClose();
			}
		}

		/// <summary>
		/// compose the mbus telegram from the centrale station to set the primary address
		/// to the unit
		/// </summary>
		/// <returns>mbus telegram</returns>
		private string getMBusTelegram(MBusRacX mbsMBus)
		{
			// The telegram is built as one hex text: a prefix chosen below followed by a
			// two-character new address.
			string	strSendChar;
			string	strAddress;
			string	strNewPrimAddr;
			
			//Full address processing, Secondary Address (BCD format)
			strAddress = getMBusSecondaryAddress(tbxSecondaryAddress.Text);

			// Tests only the first character of the version byte together with the manufacturer
			// code; a version byte starting with 2, C, D or E, or an empty version text, is not
			// covered by this list.
			if(( tbxVersionByte.Text.Substring(0,1) == "1" && tbxManufacturer.Text == "AMT" ) ||
				( tbxVersionByte.Text.Substring(0,1) == "3" && tbxManufacturer.Text == "AMT" ) || 
				( tbxVersionByte.Text.Substring(0,1) == "4" && tbxManufacturer.Text == "AMT" ) ||
				( tbxVersionByte.Text.Substring(0,1) == "5" && tbxManufacturer.Text == "AMT" ) ||
				( tbxVersionByte.Text.Substring(0,1) == "6" && tbxManufacturer.Text == "AMT" ) ||
				( tbxVersionByte.Text.Substring(0,1) == "7" && tbxManufacturer.Text == "AMT" ) || 
				( tbxVersionByte.Text.Substring(0,1) == "8" && tbxManufacturer.Text == "AMT" ) ||
                (tbxVersionByte.Text.Substring(0, 1) == "9" && tbxManufacturer.Text == "AMT") ||
				( tbxVersionByte.Text.Substring(0,1) == "A" && tbxManufacturer.Text == "AMT" ) ||
				( tbxVersionByte.Text.Substring(0,1) == "B" && tbxManufacturer.Text == "AMT" ) )
			{
				// With secondary "12345678", version "3C" and a matching manufacturer code this
				// gives "51" + "78563412" + "FFFFFFFFFFFFFFFF017A" before the address is appended.
				strSendChar = "51"+strAddress+"FFFFFFFFFFFFFFFF017A";
			}
			else if (tbxManufacturer.Text == "EMU" && ConnectionType == (int)PluginInterface.ConnectionType.SecondaryAddress)
			{
				// This shorter prefix is used only for that second manufacturer code and only on a
				// secondary-address connection.
				strSendChar = "51"+strAddress+"FFFFFFFF017A";
			}
			else
			{
				// Every other meter gets the prefix without any address part.
				strSendChar="51017A";
			}

			// Takes the new address from the text box and converts it with the component's
			// indexer.
			strNewPrimAddr = mbsMBus[int.Parse(tbxPrimaryAddress.Text)];
			strNewPrimAddr = "00" + strNewPrimAddr;
			// Pads on the left and keeps the last two characters, e.g. "A" becomes "0A" and "FA"
			// stays "FA".
			strNewPrimAddr = strNewPrimAddr.Substring((strNewPrimAddr.Length - 2),2);
            return (strSendChar + strNewPrimAddr);
		}

		/// <summary>
		/// convert the secondary address from an ushort number to a bcd mbus address in a
		/// string
		/// </summary>
		/// <param name="strAddress">secondary address</param>
		/// <returns>bcd mbusaddress</returns>
		private string getMBusSecondaryAddress(string strAddress)
		{
			// Works on text only; non-digit characters are kept and moved like digits.
			string strNewAddress = strAddress;
			string strOldAddress = "";
			
			// Pads on the left, e.g. "1234" becomes "00001234".
			strNewAddress =	"00000000" + strAddress; //to 8 Chars
			// Keeps the last eight characters, so "123456789" is cut to "23456789".
			strNewAddress = strNewAddress.Substring((strNewAddress.Length - 8),8);
			
			//Change Endian in Sendstring
			for(int intPosition = strNewAddress.Length; intPosition > 0 ; intPosition = intPosition-2)
			{
				// Walks two characters at a time from the end, e.g. "00001234" gives "34", "12",
				// "00", "00", which makes "34120000".
				strOldAddress = strOldAddress + strNewAddress.Substring(intPosition-2,2);
			}
			return strOldAddress;
		}

		/// <summary>
		/// initialyse the meter
		/// </summary>
		/// <param name="mbsMBus">mbus component</param>
		private int initConnection(MBusRacX mbsMBus)
		{
			// Returned unchanged when ConnectionType matches none of the three cases.
			int intPrimAddress = 0;
			switch(ConnectionType)
			{
				// All connections talk to address 254 and send no selection telegram.
				case (int)PluginInterface.ConnectionType.All: intPrimAddress = 254;
					break;
				// Reads the field, so after a successful edit this is the new address.
				case (int)PluginInterface.ConnectionType.PrimaryAddress: intPrimAddress = PrimaryAddress;
					break;
				// Secondary connections first send a selection telegram carrying the byte-reversed
				// secondary address to address 253, then use 253 for the requests that follow.
				case (int)PluginInterface.ConnectionType.SecondaryAddress: 
					intPrimAddress = 253;
					mbsMBus.APPSNDUDHex(intPrimAddress,"52"+getMBusSecondaryAddress(tbxSecondaryAddress.Text)+"FFFFFFFF");
					// Same 10 ms polling on the reply as every other exchange.
					while(mbsMBus.APPReceiveTest == 255)
					{
						System.Threading.Thread.Sleep(10);
					}
					// A result of 4 is reported, but 253 is still returned and the caller goes on
					// with its request.
					if (mbsMBus.APPReceiveTest == 4)
					{
                        Host.Error(26, getString("initsecondaryaddress"), this);
					}
					// Ends the secondary case; the other two cases send nothing at this stage.
					break;
			}

			// connect and btnEdit_Click pass this value both to their request and to
			// closeConnection.
			return intPrimAddress;
		}

		/// <summary>
		/// close the connection
		/// </summary>
		/// <param name="mbsMBus">mbus component</param>
		/// <param name="intPrimaryAddress">prim. address</param>
		private void closeConnection(MBusRacX mbsMBus, int intPrimaryAddress)
		{
			// Null when the port was never set up, in which case nothing is sent.
			if(mbsMBus != null)
			{
				// Only secondary connections send APPSNDNKE at close; primary and All connections
				// send nothing here.
				if(ConnectionType == (int)PluginInterface.ConnectionType.SecondaryAddress)
				{
					// Sent to the address that initConnection returned, which the callers keep in
					// their local variable.
					mbsMBus.APPSNDNKE(intPrimaryAddress);
					while(mbsMBus.APPReceiveTest == 255)
					{
						System.Threading.Thread.Sleep(10);
					}
					if (mbsMBus.APPReceiveTest == 4)
					{
                        // Error code 27 is used only for this failure while closing.
                        Host.Error(27, getString("closesecondaryaddress"), this);
					}
				}
			}
		}

		/// <summary>
		/// return the gerät text
		/// </summary>
		/// <param name="strIdentification">identification</param>
		/// <returns>language</returns>
        private string getString(string strIdentification)
        {
            // The base name is the executing assembly's name plus ".Language", so the resources
            // must be embedded under that name in this assembly.
            ResourceManager resManager = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Language", Assembly.GetExecutingAssembly());
            // Returns null when the key is missing, and callers pass that straight into control
            // texts and file lines.
            return resManager.GetString(strIdentification);
        }
#endregion

#region export data
        /// <summary>
        /// export the data in a text field
        /// </summary>
        private void tsbExport_Click(object sender, System.EventArgs e)
        {
            // Declared outside the try so the finally block can close it whichever step failed.
            FileStream fstStream = null;
            try
            {
                SaveFileDialog dlgSaveFile = new SaveFileDialog();
                // Offers text files first and all files second.
                dlgSaveFile.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
                // The suggested name joins the device name and the secondary address, e.g. "VELNEFEN
                // MB 12345678.txt".
                dlgSaveFile.FileName = lblDeviceName.Text + " " + SecondaryAddress.ToString() + ".txt";

                // Cancelling the dialog writes nothing.
                if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                {
                    // The initial capacity is only a starting size; the builder grows as rows are
                    // added.
                    StringBuilder stbText = new StringBuilder(1000);

                    // complete header
                    stbText.AppendLine(getString("secondaryaddress") + "\t" + tbxSecondaryAddress.Text);
                    // Header values come from the text boxes, so the file shows what is on screen.
                    stbText.AppendLine(getString("primaryaddress") + "\t" + tbxPrimaryAddress.Text);
                    stbText.AppendLine(getString("manufacturer") + "\t" + tbxManufacturer.Text);
                    // The added NewLine after the version byte leaves a blank line before the
                    // column heading.
                    stbText.AppendLine(getString("versionbyte") + "\t" + tbxVersionByte.Text + Environment.NewLine);

                    // column head
                    stbText.AppendLine(getString("description") + "\t" + getString("value") + "\t" + getString("unit"));

                    // Every row's Tag must be a Match, as loadStandartTelegramData sets it; any
                    // other Tag makes the cast throw and the error box appears.
                    Match mtsData = null;
                    foreach(ListViewItem livItem in livStandartTelegram.Items)
                    {
                        mtsData = (Match)livItem.Tag;
                        // Uses the Match groups rather than the sub-items, so each line has the
                        // same tab-separated columns as the list.
                        stbText.AppendLine(mtsData.Groups["Header"].Value + "\t" + mtsData.Groups["Value"].Value + "\t" + mtsData.Groups["Unit"].Value);
                    }
                     
                    byte[] buffer=null;
                    // File.Create overwrites any existing file with the same name.
                    fstStream = File.Create(dlgSaveFile.FileName);
                     
                    // Encoding.Default is the system's default code page, so the bytes written
                    // depend on the machine.
                    buffer=Encoding.Default.GetBytes(stbText.ToString());
                    fstStream.Write(buffer, 0, buffer.Length);
                    fstStream.Flush();

                    
                }
            }
            catch (Exception ex)
            {
                // Export errors go to a message box instead of Host.Error.
                MessageBox.Show(ex.ToString(), getString("error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Null when the dialog was cancelled or an error came before File.Create.
                if (fstStream != null)
                {
                    // Closing here releases the file even when writing threw.
                    fstStream.Close();
                    fstStream.Dispose();
                    fstStream = null;
                }
            }

        }
#endregion

#endregion

#region Component Designer generierter Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The base call disposes the child controls added in InitializeComponent.
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultPlugin));
			this.lblSecondaryAddress = new System.Windows.Forms.Label();
			this.lblVersionByte = new System.Windows.Forms.Label();
			this.lblManufacturer = new System.Windows.Forms.Label();
			this.lblPrimaryAddress = new System.Windows.Forms.Label();
			this.tbxSecondaryAddress = new System.Windows.Forms.TextBox();
			this.tbxVersionByte = new System.Windows.Forms.TextBox();
			this.tbxManufacturer = new System.Windows.Forms.TextBox();
			this.tbxPrimaryAddress = new System.Windows.Forms.TextBox();
			this.btnEdit = new System.Windows.Forms.Button();
			this.lblDeviceName = new System.Windows.Forms.Label();
			this.livStandartTelegram = new System.Windows.Forms.ListView();
			this.cmhDescription = new System.Windows.Forms.ColumnHeader();
			this.cmhValue = new System.Windows.Forms.ColumnHeader();
			this.cmhUnit = new System.Windows.Forms.ColumnHeader();
			this.tosToolBar = new System.Windows.Forms.ToolStrip();
			this.tsbExport = new System.Windows.Forms.ToolStripButton();
			this.tosToolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSecondaryAddress
			// 
			this.lblSecondaryAddress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSecondaryAddress.Location = new System.Drawing.Point(121, 87);
			this.lblSecondaryAddress.Name = "lblSecondaryAddress";
			this.lblSecondaryAddress.Size = new System.Drawing.Size(136, 23);
			this.lblSecondaryAddress.TabIndex = 0;
			this.lblSecondaryAddress.Text = "lblSecondaryAddress";
			this.lblSecondaryAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblVersionByte
			// 
			this.lblVersionByte.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVersionByte.Location = new System.Drawing.Point(121, 119);
			this.lblVersionByte.Name = "lblVersionByte";
			this.lblVersionByte.Size = new System.Drawing.Size(136, 23);
			this.lblVersionByte.TabIndex = 1;
			this.lblVersionByte.Text = "lblVersionByte";
			this.lblVersionByte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblManufacturer
			// 
			this.lblManufacturer.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblManufacturer.Location = new System.Drawing.Point(121, 151);
			this.lblManufacturer.Name = "lblManufacturer";
			this.lblManufacturer.Size = new System.Drawing.Size(136, 23);
			this.lblManufacturer.TabIndex = 2;
			this.lblManufacturer.Text = "lblManufacturer";
			this.lblManufacturer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPrimaryAddress
			// 
			this.lblPrimaryAddress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPrimaryAddress.Location = new System.Drawing.Point(121, 183);
			this.lblPrimaryAddress.Name = "lblPrimaryAddress";
			this.lblPrimaryAddress.Size = new System.Drawing.Size(136, 23);
			this.lblPrimaryAddress.TabIndex = 3;
			this.lblPrimaryAddress.Text = "lblPrimaryAddress";
			this.lblPrimaryAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbxSecondaryAddress
			// 
			this.tbxSecondaryAddress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbxSecondaryAddress.Location = new System.Drawing.Point(265, 87);
			this.tbxSecondaryAddress.Name = "tbxSecondaryAddress";
			this.tbxSecondaryAddress.ReadOnly = true;
			this.tbxSecondaryAddress.Size = new System.Drawing.Size(184, 22);
			this.tbxSecondaryAddress.TabIndex = 4;
			this.tbxSecondaryAddress.Text = "tbxSecondaryAddress";
			// 
			// tbxVersionByte
			// 
			this.tbxVersionByte.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbxVersionByte.Location = new System.Drawing.Point(265, 119);
			this.tbxVersionByte.Name = "tbxVersionByte";
			this.tbxVersionByte.ReadOnly = true;
			this.tbxVersionByte.Size = new System.Drawing.Size(184, 22);
			this.tbxVersionByte.TabIndex = 5;
			this.tbxVersionByte.Text = "tbxVersionByte";
			// 
			// tbxManufacturer
			// 
			this.tbxManufacturer.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbxManufacturer.Location = new System.Drawing.Point(265, 151);
			this.tbxManufacturer.Name = "tbxManufacturer";
			this.tbxManufacturer.ReadOnly = true;
			this.tbxManufacturer.Size = new System.Drawing.Size(184, 22);
			this.tbxManufacturer.TabIndex = 6;
			this.tbxManufacturer.Text = "tbxManufacturer";
			// 
			// tbxPrimaryAddress
			// 
			this.tbxPrimaryAddress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbxPrimaryAddress.Location = new System.Drawing.Point(265, 183);
			this.tbxPrimaryAddress.Name = "tbxPrimaryAddress";
			this.tbxPrimaryAddress.ReadOnly = true;
			this.tbxPrimaryAddress.Size = new System.Drawing.Size(152, 22);
			this.tbxPrimaryAddress.TabIndex = 7;
			this.tbxPrimaryAddress.Text = "tbxPrimaryAddress";
			// 
			// btnEdit
			// 
			this.btnEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImage")));
			this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.btnEdit.Location = new System.Drawing.Point(425, 183);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(24, 22);
			this.btnEdit.TabIndex = 10;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// lblDeviceName
			// 
			this.lblDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDeviceName.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDeviceName.Location = new System.Drawing.Point(121, 47);
			this.lblDeviceName.Name = "lblDeviceName";
			this.lblDeviceName.Size = new System.Drawing.Size(328, 30);
			this.lblDeviceName.TabIndex = 11;
			this.lblDeviceName.Text = "lblDeviceName";
			this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// livStandartTelegram
			// 
			this.livStandartTelegram.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cmhDescription,
            this.cmhValue,
            this.cmhUnit});
			this.livStandartTelegram.FullRowSelect = true;
			this.livStandartTelegram.GridLines = true;
			this.livStandartTelegram.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.livStandartTelegram.Location = new System.Drawing.Point(48, 219);
			this.livStandartTelegram.Name = "livStandartTelegram";
			this.livStandartTelegram.Size = new System.Drawing.Size(532, 325);
			this.livStandartTelegram.TabIndex = 12;
			this.livStandartTelegram.UseCompatibleStateImageBehavior = false;
			this.livStandartTelegram.View = System.Windows.Forms.View.Details;
			// 
			// cmhDescription
			// 
			this.cmhDescription.Text = "cmhDescription";
			this.cmhDescription.Width = 172;
			// 
			// cmhValue
			// 
			this.cmhValue.Text = "cmhValue";
			this.cmhValue.Width = 123;
			// 
			// cmhUnit
			// 
			this.cmhUnit.Text = "cmhUnit";
			this.cmhUnit.Width = 233;
			// 
			// tosToolBar
			// 
			this.tosToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbExport});
			this.tosToolBar.Location = new System.Drawing.Point(0, 0);
			this.tosToolBar.Name = "tosToolBar";
			this.tosToolBar.Size = new System.Drawing.Size(617, 33);
			this.tosToolBar.TabIndex = 13;
			this.tosToolBar.Text = "tosToolBar";
			// 
			// tsbExport
			// 
			this.tsbExport.AutoSize = false;
			this.tsbExport.BackColor = System.Drawing.SystemColors.Control;
			this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbExport.Image")));
			this.tsbExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbExport.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbExport.Name = "tsbExport";
			this.tsbExport.Size = new System.Drawing.Size(30, 30);
			this.tsbExport.Text = "tsbExport";
			this.tsbExport.ToolTipText = "tsbExport";
			this.tsbExport.Click += new System.EventHandler(this.tsbExport_Click);
			// 
			// Default
			// 
			this.Controls.Add(this.tosToolBar);
			this.Controls.Add(this.livStandartTelegram);
			this.Controls.Add(this.lblDeviceName);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.tbxPrimaryAddress);
			this.Controls.Add(this.tbxManufacturer);
			this.Controls.Add(this.tbxVersionByte);
			this.Controls.Add(this.tbxSecondaryAddress);
			this.Controls.Add(this.lblPrimaryAddress);
			this.Controls.Add(this.lblManufacturer);
			this.Controls.Add(this.lblVersionByte);
			this.Controls.Add(this.lblSecondaryAddress);
			this.Name = "DefaultPlugin";
			this.Size = new System.Drawing.Size(617, 558);
			this.tosToolBar.ResumeLayout(false);
			this.tosToolBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
#endregion
	}
}
