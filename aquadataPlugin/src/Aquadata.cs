/*
 * Shows and edits the settings of an aquadata meter inside the host application, talking to the
 * device through a new AquadataCommunicator for every bus operation. Initialize stores the port,
 * speed and addresses passed by the host, labels the panel for the current culture, then reads the
 * device and fills the controls. The last read AquadataContainer, held in
 * _aquadataDeviceParameters, is the state that every handler shares: the write, clock, lock and
 * export actions all start from it, and it stays null until a read succeeds. The read, write,
 * clock and export handlers disable the action buttons first, restore them in finally, and report
 * failures through Host.Error, each with its own code. A write copies the container, overlays the
 * edited fields, sends them, adopts the new addresses, tells the host, and then reads the device
 * again.
 */
using PluginInterface;
using System;
using System.Windows.Forms;

namespace aquadataPlugin
{
    // Klasse für die gerätespezifische Anzeige
    public class aquadata : PluginControl
    {
        #region Felder
        /// <summary>
        /// Primäradresse des Aquadata.
        /// </summary>
        public int PrimaryAddress;
        /// <summary>
        /// Sekundäradresse des Aquadata.
        /// </summary>
        public int SecondaryAddress;
        /// <summary>
        /// die im Gerätemanager ausgewählte Schnittstelle.
        /// </summary>
        public uint Port = 1;          // default is COM1;
        /// <summary>
        /// die im Gerätemanager gesetzte Übertragungsgeschwindigkeit.
        /// </summary>
        public uint BusSpeed = 2400;      // default is 2400 Baud
        /// <summary>
        /// Timeout bevor der Master eine Antwort als timeout Fehler interpretiert.
        /// </summary>
        public int TimeoutOffset = 500;	// Timeout before the master interprets it as a timeout-error
        /// <summary>
        /// Timeout um 330 Baud zu erreichen.
        /// </summary>
        public int Timeout = 330;   // default value for 330 baud
        /// <summary>
        /// Timeout um 50 Baud zu erreichen.
        /// </summary>
        public int TimeoutByte = 50;   // default value for 50 baud
        public int Deadtime = 11;   // === 11 bits
        /// <summary>
        /// Maximale Anzahl von Retries bei Verbindung.
        /// </summary>
        public int Retries = 3;
        /// <summary>
        /// <para>Verbindungsart.</para>
        /// <para>1  = Hardware Light (Wert aus der Anwendung wird nicht verwendet).</para>
        /// <para>9  = Serielle Schnittstelle.</para>
        /// <para>16 = Stationenbus.</para>
        /// <para>18 = USB.</para>
        /// <para>19 = Hardware Professionell (Wert aus der Anwendung wird nicht verwendet).</para>
        /// </summary>
        public int ConnectionType;
        /// <summary>
        /// aktuelle Werte des Aquadata.
        /// </summary>
        private AquadataContainer _aquadataDeviceParameters;
        #endregion
        #region Konstruktor
        /// <summary>
        /// Konstruktor der Klasse.
        /// </summary>
        public aquadata()
        {
            // Builds and wires every control, including the bindings of the medium combo box, the
            // tooltip handlers and the click handlers. The host must still call Initialize to
            // supply the port and the addresses before any bus operation can reach the meter.
            InitializeComponent();
        }
        #endregion

        #region Events
        /// <summary>
        /// Reads the device and refreshes the panel. Errors are reported to the host under code 2.
        /// </summary>
        private void btnReadParameters_Click(object sender, EventArgs e)
        {
            // Disables the buttons before the bus call, so the read cannot be started a second
            // time while this one still blocks the UI thread.
            setGuiBusy();
            // No bus traffic happens outside this try block, so every failure of the read or of
            // the display ends in the catch below and is reported under code 2.
            try
            {
                // Replaces the container only if the read succeeds. On failure the panel keeps
                // showing the values of the previous successful read.
                readDeviceParameters();
                // Runs only after a successful read. If displayDeviceData itself throws, the
                // controls can be left partly updated.
                displayDeviceData();
            }
            catch (System.Exception ex)
            {
                // melden, dass eine Exception aufgetreten ist.
                Host.Error(2, ex.ToString(), this);
            }
            finally
            {
                // Runs on both success and failure. It also decides from the new container's lock
                // bit whether the clock button becomes available again.
                setGuiReady();
            }
        }

        /// <summary>
        /// Sets the device clock from the system time, then reads the device again so the panel
        /// shows the clock that was just set. Failures are reported under code 5.
        /// </summary>
        private void btnParametrizeSystemtime_Click(object sender, EventArgs e)
        {
            try
            {
                // Called inside the try here, unlike in the other handlers. The finally block
                // still re-enables the buttons either way.
                setGuiBusy();
                // Built from the stored port, speed, connection type and timeout offset. The
                // communicator lives only for the duration of this handler.
                AquadataCommunicator communicatonLayer = new AquadataCommunicator(Port, BusSpeed, ConnectionType, TimeoutOffset);
                // If no read has succeeded yet, the container is null; the resulting exception is
                // reported under code 5.
                communicatonLayer.writeSystemStandardTimeToDevice(_aquadataDeviceParameters);
                // Reread so the device time and deviation reflect the clock just set. It uses the
                // addresses from the last read container, not PrimaryAddress and SecondaryAddress.
                _aquadataDeviceParameters = communicatonLayer.readParameters(_aquadataDeviceParameters.MBusAdresse, _aquadataDeviceParameters.MbusSekundaeradresse);
                // Refreshes the device time and the deviation fields from the container that was
                // just read. The other controls are refreshed at the same time.
                displayDeviceData();
            }
            catch (System.Exception ex)
            {
                // melden, dass eine Exception aufgetreten ist.
                Host.Error(5, ex.ToString(), this);
            }
            finally
            {
                // Re-evaluates the clock button from the lock bit of the freshly read container.
                setGuiReady();
            }
        }

        /// <summary>
        /// Writes a tab-aligned text report of the last read values to a file that the user picks.
        /// Nothing on the bus is touched, so the report shows the state at the time of the last
        /// read.
        /// </summary>
        private void btnExportParameterInformation_Click(object sender, EventArgs e)
        {
            // The export never touches the bus. The buttons are disabled anyway, because the modal
            // save dialog and the file writing run on the UI thread.
            setGuiBusy();
            // Starts as null so that finally can tell whether a file was actually opened before it
            // calls Close.
            System.IO.StreamWriter textExport = null;
            // If no read has ever succeeded, the container is null here. Building the file name
            // then throws before the dialog opens, and the error is reported under code 4.
            try
            {
                // Proposed name from fabrication number and 8-digit secondary address, e.g. 12345
                // and 42 -> "aquadata_12345_00000042.txt".
                saveExportFileDialog.FileName = string.Format("aquadata_{0}_{1}.txt", _aquadataDeviceParameters.FabricationNumber, _aquadataDeviceParameters.MbusSekundaeradresse.ToString("00000000"));
                // On Cancel nothing is written; finally still re-enables the buttons.
                if (saveExportFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Supplies the localized labels. The report is therefore written in the
                    // current UI culture, just like the panel.
                    ResourceFormatter resFormatter = ResourceFormatter.CreateInstance();
                    // File.Create overwrites an existing file. Encoding.Unicode writes UTF-16 with
                    // a byte order mark.
                    textExport = new System.IO.StreamWriter(System.IO.File.Create(saveExportFileDialog.FileName), System.Text.Encoding.Unicode);
                    // The title line carries the system time taken with the reading, not the
                    // device clock.
                    textExport.WriteLine(string.Format("{0}\t{1}: aquadata\t{2:g}",
                        resFormatter.getString("Exporttitel"), resFormatter.getString("Zähler"), _aquadataDeviceParameters.SystemWinterzeit));
                    // A fixed dashed line separates the title from the first section.
                    textExport.WriteLine("--------------------------------------------------------------------------");
                    // Each section opens with a heading line. The detail lines below it are
                    // indented with a tab.
                    textExport.WriteLine(string.Format("{0}",
                        resFormatter.getString("Geräteeigenschaften")));
                    // {0,-30} left-aligns the label in 30 characters, so the values line up after
                    // the following tab when labels are shorter than that.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Seriennummer"), _aquadataDeviceParameters.FabricationNumber));
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Herstellerkennung"), _aquadataDeviceParameters.MbusManufacturer));
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Version"), _aquadataDeviceParameters.MbusVersion));
                    // Reports the M-Bus access byte, which the panel labels as the number of
                    // accesses.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("AnzahlZugriffe"), _aquadataDeviceParameters.MbusAccessByte));
                    // A blank line separates consecutive sections.
                    textExport.WriteLine();
                    textExport.WriteLine(string.Format("{0}",
                        resFormatter.getString("Loggerstatus")));
                    // The format {1:d} writes only the short date of the last due date, in the
                    // current culture.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1:d}",
                        resFormatter.getString("LetzterStichtag"), _aquadataDeviceParameters.StichtagLetzter));
                    // The unit "m3" is a literal here, not a resource string, so it stays the same
                    // in every language.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}\t{2}",
                        resFormatter.getString("Zählerstand"), _aquadataDeviceParameters.ZaehlerstandM3Stichtag, "m3"));
                    textExport.WriteLine();
                    // This is the WriteLine overload that takes a format string and an argument,
                    // so the heading is written exactly as string.Format would produce it.
                    textExport.WriteLine("{0}",
                        resFormatter.getString("Fehlerstatus"));
                    // The status byte is written as a decimal number here, while the panel shows
                    // it as 8 binary digits.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Statusbyte"), _aquadataDeviceParameters.Statusbyte));
                    // Boolean flags appear as the localized Yes or No text rather than True or
                    // False.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Manipulation"), _aquadataDeviceParameters.Manipulation ? resFormatter.getString("Ja") : resFormatter.getString("Nein")));
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("InfoFlashFehler"), _aquadataDeviceParameters.InfoFlashFehler ? resFormatter.getString("Ja") : resFormatter.getString("Nein")));
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Kommunikationsfehler"), _aquadataDeviceParameters.Kommunikationsfehler ? resFormatter.getString("Ja") : resFormatter.getString("Nein")));
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Gerätefehler"), _aquadataDeviceParameters.Gerätefehler ? resFormatter.getString("Ja") : resFormatter.getString("Nein")));
                    // Reports the battery-low flag, whose label comes from the "Batterie"
                    // resource.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Batterie"), _aquadataDeviceParameters.BatterieLow ? resFormatter.getString("Ja") : resFormatter.getString("Nein")));
                    // Reports the lock bit, which the panel shows as write protection.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Schreibschutz"), _aquadataDeviceParameters.Sperrbit ? resFormatter.getString("Ja") : resFormatter.getString("Nein")));
                    textExport.WriteLine();
                    textExport.WriteLine("{0}",
                        resFormatter.getString("MBusParameter"));
                    // Reports the primary address as it was read from the device, not the value
                    // currently typed in the text box.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Primäradresse"),
                        _aquadataDeviceParameters.MBusAdresse));
                    // The secondary address is padded to 8 digits, the same way the panel shows
                    // it.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Sekundäradresse"), _aquadataDeviceParameters.MbusSekundaeradresse.ToString("00000000")));
                    // The medium comes from the combo box text, so it shows the current selection,
                    // not necessarily the value read from the device.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                        resFormatter.getString("Medium"), cboMedium.Text));
                    // A blank line before the logger settings section.
                    textExport.WriteLine();
                    textExport.WriteLine("{0}",
                        resFormatter.getString("Loggereinstellungen"));
                    // The next due date comes from the container, not from the date picker, so
                    // edits that were never written do not appear.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1:d}",
                        resFormatter.getString("NächsterStichtag"), _aquadataDeviceParameters.StichtagNächster));
                    textExport.WriteLine();
                    textExport.WriteLine("{0}",
                        resFormatter.getString("Ausgänge"));
                    // Pulse value is given in litres per pulse.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}\t{2}/{3}",
                        resFormatter.getString("Impulswertigkeit"), _aquadataDeviceParameters.Impulswert, resFormatter.getString("EinheitLiter"), resFormatter.getString("EinheitPuls")));
                    // A blank line before the device settings section.
                    textExport.WriteLine();
                    textExport.WriteLine("{0}",
                        resFormatter.getString("Geräteeinstellungen"));
                    // This is the current meter reading, as opposed to the reading at the last due
                    // date written in the logger status section.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}\t{2}",
                        resFormatter.getString("Zählerstand"), _aquadataDeviceParameters.ZaehlerstandM3, "m3"));
                    textExport.WriteLine();
                    textExport.WriteLine("{0}",
                        resFormatter.getString("Gerätezeit"));
                    // The format {1:g} writes the device clock as a short date and short time in
                    // the current culture.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1:g}",
                        resFormatter.getString("Gerätezeit"), _aquadataDeviceParameters.DatumUhrzeit));
                    // Same deviation as on screen: system time minus device time, rounded to whole
                    // minutes, with a tab before the unit.
                    textExport.WriteLine(string.Format("\t{0,-30}\t{1}",
                    resFormatter.getString("AbweichungSystemzeit"),
                        string.Format("{0}\t{1}", _aquadataDeviceParameters.SystemWinterzeit.Subtract(_aquadataDeviceParameters.DatumUhrzeit).TotalMinutes.ToString("0"),
                                                    resFormatter.getString("EinheitMinuten"))));
                    // A blank line before the logger value table.
                    textExport.WriteLine();
                    textExport.WriteLine("{0}",
                        resFormatter.getString("Loggerwerte"));
                    // The header uses the same widths as the rows (2, 17 and 9), so the column
                    // titles line up with the values.
                    textExport.WriteLine("\t{0,2}\t{1,17}\t{2,9}\t{3}",
                        resFormatter.getString("Index"), resFormatter.getString("Zeitstempel"), resFormatter.getString("Wert"), resFormatter.getString("Einheit"));
                    // A dashed line separates the table header from its rows.
                    textExport.WriteLine("--------------------------------------------------------------------------");
                    // Keyed by negated ticks so the sorted dictionary yields the newest entry
                    // first. Two logger entries with the same time stamp make Add throw
                    // ArgumentException, which aborts the rest of the export and is reported under
                    // code 4.
                    System.Collections.Generic.SortedDictionary<long, string> sortedLoggerValues
                        = new System.Collections.Generic.SortedDictionary<long, string>();
                    // Entries 0 and 1 are skipped, and the shown index is i-1, so the first listed
                    // entry is numbered 1. A logger array of two or fewer entries gives an empty
                    // section.
                    for (int i = 2; i < _aquadataDeviceParameters.Logger.Length; ++i)
                    {
                        // Each row right-aligns the index in 2 characters, the short date in 17
                        // and the volume in 9, with the volume at three decimals. For example,
                        // entry 2 with 12.5 m3 is written as index 1 and value "12.500".
                        sortedLoggerValues.Add(-_aquadataDeviceParameters.Logger[i].TimePoint.Ticks,
                            string.Format("\t{0,2}\t{1,17:d}\t{2,9}\t{3}",
                                i-1, _aquadataDeviceParameters.Logger[i].TimePoint, _aquadataDeviceParameters.Logger[i].VolumeM3.ToString("#0.000"), "m3"));
                    }
                    // Values are returned in ascending key order. Because the keys are negated
                    // ticks, this is newest first.
                    foreach (var value in sortedLoggerValues.Values)
                    {
                        textExport.WriteLine(value);
                    }

                    // A double line marks the end of the report.
                    textExport.WriteLine("==========================================================================");
                }
            }
            catch (System.Exception ex)
            {
                // melden, dass eine Exception aufgetreten ist.
                Host.Error(4, ex.ToString(), this);
            }
            finally
            {
                // Closed in finally so the handle is released even when writing fails. A partly
                // written file remains on disk.
                if (textExport != null)
                    textExport.Close();
                // Re-enables the buttons even when the dialog was cancelled or writing failed.
                setGuiReady();
            }
        }

        /// <summary>
        /// Writes, then rereads, so the panel shows what the device actually stored. Errors are
        /// reported under code 3.
        /// </summary>
        private void btnWriteParameters_Click(object sender, EventArgs e)
        {
            // Disables the buttons for the whole write-and-reread sequence.
            setGuiBusy();
            try
            {
                // If this throws, the read below is skipped, and the panel keeps showing the
                // values from before the write attempt.
                writeDeviceParameters();
                // Must run after writeDeviceParameters, which has already switched PrimaryAddress
                // and SecondaryAddress to the values just written.
                readDeviceParameters();
                // Shows the values the device reports after the write. Edits the device did not
                // take therefore disappear from the fields.
                displayDeviceData();
            }
            catch (System.Exception ex)
            {
                // melden, dass eine Exception aufgetreten ist.
                Host.Error(3, ex.ToString(), this);
            }
            finally
            {
                // Also restores the clock button according to the lock bit that was just read.
                setGuiReady();
            }
        }

        /// <summary>
        /// Disables every action button while a bus operation runs, so a second click cannot start
        /// an overlapping one.
        /// </summary>
        private void setGuiBusy()
        {
            // The wait cursor applies to this control while the blocking bus call runs.
            Cursor = Cursors.WaitCursor;
            // The clock button is disabled together with the others, even though it is not always
            // enabled afterwards.
            btnParametrizeSystemtime.Enabled = false;
            // Disables the write button, so that no second write can start while a bus operation
            // runs.
            btnWriteParameters.Enabled = false;
            // Disables the read button, which sits outside the group boxes.
            btnReadParameters.Enabled = false;
            // The export is disabled too, so it cannot read a container that is being replaced.
            btnExportParameterInformation.Enabled = false;
        }

        /// <summary>
        /// Runs from finally in each handler, so the buttons come back even after an error.
        /// </summary>
        private void setGuiReady()
        {
            // Restores the normal cursor for this control once the operation has finished.
            Cursor = Cursors.Default;
            // Enabled when nothing has been read yet, or when the last read shows the lock bit
            // clear. A locked meter keeps the button off, for example.
            btnParametrizeSystemtime.Enabled = _aquadataDeviceParameters == null || !_aquadataDeviceParameters.Sperrbit;
            // Read, write and export are always re-enabled, whatever the outcome of the operation.
            btnWriteParameters.Enabled = true;
            btnReadParameters.Enabled = true;
            btnExportParameterInformation.Enabled = true;
        }

        /// <summary>
        /// Sends the lock bit for the meter described by the last read container. The designer sets
        /// this button's Visible to false, so users only reach this handler if the button is shown
        /// from code.
        /// </summary>
        private void btnSetProtection_Click(object sender, EventArgs e)
        {
            try
            {
                // Unlike the other handlers, this one does not call setGuiBusy or setGuiReady, so
                // the buttons stay active while the call runs.
                AquadataCommunicator communicationLayer = new AquadataCommunicator(Port, BusSpeed, ConnectionType, TimeoutOffset);
                // The panel is not refreshed here; the new lock state appears only after the next
                // read.
                communicationLayer.writeLockBit(_aquadataDeviceParameters);
            }
            catch (System.Exception ex)
            {
                // melden, dass eine Exception aufgetreten ist.
                Host.Error(6, ex.ToString(), this);
            }
        }

        #endregion

        #region deviceInteraction

        /// <summary>
        /// A new communicator per call. On success the container is replaced; on failure the
        /// previous container is kept.
        /// </summary>
        private void readDeviceParameters()
        {
            // Wraps the read only to pass on any exception, so that each caller reports it under
            // its own code.
            try
            {
                // Uses the settings stored by Initialize, so a read attempted before Initialize
                // uses the field defaults (COM1 at 2400 baud).
                AquadataCommunicator communicationLayer = new AquadataCommunicator(Port, BusSpeed, ConnectionType, TimeoutOffset);
                // UseFIFO comes from the base control and is passed on for this read.
                communicationLayer.UseFIFO = UseFIFO;
                // The meter is addressed with PrimaryAddress and SecondaryAddress, which are set
                // by Initialize and updated after each successful write.
                _aquadataDeviceParameters = communicationLayer.readParameters(PrimaryAddress, SecondaryAddress);
            }
            catch (System.Exception ex)
            {
                // Hands the exception to the calling handler, which reports it to the host.
                throw ex;
            }
        }

        /// <summary>
        /// Writes the GUI values to the device, adopts the new addresses and reports the change to
        /// the host. The caller rereads the device afterwards.
        /// </summary>
        private void writeDeviceParameters()
        {
            // Any exception from copying, parsing or writing leaves this method without the
            // address update and without the host notification.
            try
            {
                // Copy of the identity as last read. MeterChanged needs the old addresses,
                // manufacturer and version next to the new ones.
                AquadataContainer oldDeviceData = new AquadataContainer(_aquadataDeviceParameters);
                // Throws before anything is sent if a field cannot be parsed. In that case the
                // device, the addresses and the host are untouched.
                AquadataContainer updateParameters = updateDeviceDataFromGui();

                // A fresh communicator with the same connection settings as the read.
                AquadataCommunicator communicationLayer = new AquadataCommunicator(Port, BusSpeed, ConnectionType, TimeoutOffset);
                // Receives both the edited container and the one last read, so the communicator
                // has the current identity of the meter next to the new values.
                communicationLayer.writeParameter(updateParameters, _aquadataDeviceParameters);
                // The stored addresses are updated only after writeParameter returns. The read
                // that follows in btnWriteParameters_Click then addresses the meter under its new
                // identity. If the write throws, the addresses and the host stay unchanged.
                PrimaryAddress = updateParameters.MBusAdresse;
                // From here on, reads go to the new secondary address as well. If the host keeps
                // its own copy of the addresses, the MeterChanged call below lets it follow.
                SecondaryAddress = updateParameters.MbusSekundaeradresse;

                // Tells the host that the meter's addressing changed, old values first, new values
                // second.
                Host.MeterChanged(oldDeviceData.MBusAdresse, oldDeviceData.MbusSekundaeradresse, oldDeviceData.MbusManufacturer, oldDeviceData.MbusVersion,
                    updateParameters.MBusAdresse, updateParameters.MbusSekundaeradresse, updateParameters.MbusManufacturer, updateParameters.MbusVersion);
            }
            catch (System.Exception ex)
            {
                // Passes the failure to btnWriteParameters_Click, which reports it under code 3.
                throw ex;
            }
        }

        /// <summary>
        /// Copies every field of the container into the controls, sets the status images and the
        /// lock state, and rebuilds the logger list. It is called after each successful read and
        /// after a change of culture.
        /// </summary>
        private void displayDeviceData()
        {
            // Null until a read has succeeded. In that case none of the controls are changed.
            if (_aquadataDeviceParameters != null)
            {
                // Needed only for the minutes unit of the time deviation.
                ResourceFormatter resFormatter = ResourceFormatter.CreateInstance();
                // The read-only identity fields show the values exactly as they were read, using
                // default ToString formatting.
                txtFabricationNumber.Text = _aquadataDeviceParameters.FabricationNumber.ToString();
                txtMbusManufacturer.Text = _aquadataDeviceParameters.MbusManufacturer.ToString();
                txtMbusVersion.Text = _aquadataDeviceParameters.MbusVersion.ToString();
                txtMbusAccessCounter.Text = _aquadataDeviceParameters.MbusAccessByte.ToString();
                // The format "d" gives the short date of the current culture, for example
                // 31.12.2023 under German settings.
                txtLastDueDay.Text = _aquadataDeviceParameters.StichtagLetzter.ToString("d");
                // Shows the meter reading at the last due date without a unit, using the default
                // number format of the culture.
                txtLastDueDayValue.Text = _aquadataDeviceParameters.ZaehlerstandM3Stichtag.ToString();
                // Pads the binary form to 8 digits, e.g. 5 -> "101" -> "00000101". This assumes
                // the value fits in 8 bits: a longer binary string makes the Substring length
                // negative and throws.
                txtStatusByte.Text = "00000000".Substring(0, 8 - Convert.ToString(_aquadataDeviceParameters.Statusbyte, 2).Length)
                                    + Convert.ToString(_aquadataDeviceParameters.Statusbyte, 2);
                // Each status flag selects one of two grey checkbox images. The picture boxes are
                // for display only and cannot be clicked to change anything.
                if (_aquadataDeviceParameters.Manipulation)
                {
                    pcbStatusManipulation.Image = Properties.Resources.grey_checkbox_checked;
                }
                else
                {
                    pcbStatusManipulation.Image = Properties.Resources.grey_checkbox_unchecked;
                }
                // Shows the info flash error flag with the same checked or unchecked images.
                if (_aquadataDeviceParameters.InfoFlashFehler)
                {
                    pcbStatusInfoFlashError.Image = Properties.Resources.grey_checkbox_checked;
                }
                else
                {
                    pcbStatusInfoFlashError.Image = Properties.Resources.grey_checkbox_unchecked;
                }
                // Shows the communication error flag with the same images.
                if (_aquadataDeviceParameters.Kommunikationsfehler)
                {
                    pcbStatusCommunicationError.Image = Properties.Resources.grey_checkbox_checked;
                }
                else
                {
                    pcbStatusCommunicationError.Image = Properties.Resources.grey_checkbox_unchecked;
                }
                // Shows the device error flag with the same images.
                if (_aquadataDeviceParameters.Gerätefehler)
                {
                    pcbStatusDeviceError.Image = Properties.Resources.grey_checkbox_checked;
                }
                else
                {
                    pcbStatusDeviceError.Image = Properties.Resources.grey_checkbox_unchecked;
                }
                // Shows the battery-low flag with the same images.
                if (_aquadataDeviceParameters.BatterieLow)
                {
                    pcbStatusBattery.Image = Properties.Resources.grey_checkbox_checked;
                }
                else
                {
                    pcbStatusBattery.Image = Properties.Resources.grey_checkbox_unchecked;
                }
                // The write protection image follows the lock bit, which also governs which fields
                // can be edited further down.
                if (_aquadataDeviceParameters.Sperrbit)
                {
                    pcbWriteProtection.Image = Properties.Resources.grey_checkbox_checked;
                }
                else
                {
                    pcbWriteProtection.Image = Properties.Resources.grey_checkbox_unchecked;
                }

                // The primary address is written back into the editable text box, so every read
                // overwrites any edit that was not written.
                txtMbusPrimary.Text = _aquadataDeviceParameters.MBusAdresse.ToString();
                // Padded to 8 digits, for example 42 becomes "00000042". int.Parse accepts these
                // leading zeros when the value is written back.
                txtMbusSecondary.Text = _aquadataDeviceParameters.MbusSekundaeradresse.ToString("00000000");
                // Taken from the current thread, so the date pattern follows the culture active at
                // display time.
                System.Globalization.DateTimeFormatInfo formatInfo = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                // Replaces the blank format set in updateCultureDependendElements with the short
                // date pattern of the current culture.
                dtpNextDueDay.CustomFormat = formatInfo.ShortDatePattern;
                // DateTimePicker throws ArgumentOutOfRangeException if the value lies outside its
                // MinDate..MaxDate.
                dtpNextDueDay.Value = _aquadataDeviceParameters.StichtagNächster;
                // Shows the pulse value as a plain integer. The text box allows only 1 to 1000
                // when it is edited.
                txtOutputImpulse.Text = _aquadataDeviceParameters.Impulswert.ToString();
                // Default formatting of the double. Its decimal separator follows the current
                // culture, the same culture that double.Parse later uses to read it back.
                txtMeterIndex.Text = _aquadataDeviceParameters.ZaehlerstandM3.ToString();
                // Two-digit text, e.g. 7 -> "07". It has to equal one of the values in
                // bindingMediumList ("06", "07", "22") to select an entry.
                cboMedium.SelectedValue = _aquadataDeviceParameters.MbusMedium.ToString("00");
                // The format "g" gives the short date and short time, without seconds.
                txtDeviceTime.Text = _aquadataDeviceParameters.DatumUhrzeit.ToString("g");
                // Positive when the device clock lags the system time, e.g. system 10:30 and
                // device 10:25 give 5 minutes. The "0" format rounds to whole minutes.
                TimeSpan diffTimes = _aquadataDeviceParameters.SystemWinterzeit.Subtract(_aquadataDeviceParameters.DatumUhrzeit);
                // Negative values mean the device clock runs ahead, for example -3 when the device
                // shows 10:33 at a system time of 10:30.
                txtDeviceTimeDeviation.Text = string.Format("{0} {1}", diffTimes.TotalMinutes.ToString("0"), resFormatter.getString("EinheitMinuten"));

                // The lock bit disables due date, pulse value, meter reading and the time button.
                // Addresses and medium stay editable.
                if (_aquadataDeviceParameters.Sperrbit)   // nothing may be changed
                {
                    // The picker is disabled, so the next due date cannot be edited on a locked
                    // meter.
                    dtpNextDueDay.Enabled = false;
                    txtOutputImpulse.Enabled = false;
                    txtMeterIndex.Enabled = false;
                    btnParametrizeSystemtime.Enabled = false;
                }
                else                              // all may be changed
                {
                    // With the lock bit clear, all fields and the clock button can be used again.
                    dtpNextDueDay.Enabled = true;
                    txtOutputImpulse.Enabled = true;
                    txtMeterIndex.Enabled = true;
                    btnParametrizeSystemtime.Enabled = true;
                }

                // Cleared before the rebuild, so repeated reads never show the same entries twice.
                lsvVorwerte.Items.Clear();   // Loggervalues
                // A local dictionary sorts the items by negated time before they are added to the
                // list, because the list view is not sorted by itself.
                System.Collections.Generic.SortedDictionary<long, ListViewItem>
                    sortedLoggerValues = new System.Collections.Generic.SortedDictionary<long, ListViewItem>();
                // Same start index and numbering as the export, so list and report show the same
                // index for the same entry.
                for (int i = 2; i < _aquadataDeviceParameters.Logger.Length; ++i)
                {
                    // Changes the number format of the thread's culture, which every later default
                    // number formatting on this thread sees as well. The "#0.000" format below
                    // sets its own three decimals anyway.
                    System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalDigits = 3;
                    // Negated ticks put the newest entry at the top of the list. A duplicate time
                    // stamp throws ArgumentException; the list was already cleared, so it stays
                    // empty.
                    sortedLoggerValues.Add(-_aquadataDeviceParameters.Logger[i].TimePoint.Ticks, 
                        new ListViewItem(new string[4] {(i-1).ToString(), _aquadataDeviceParameters.Logger[i].TimePoint.ToShortDateString(),
                            _aquadataDeviceParameters.Logger[i].VolumeM3.ToString("#0.000"), "m3" }));
                }
                // Adds the items in key order, which puts the newest time stamp at the top.
                foreach (var lviValue in sortedLoggerValues.Values)
                {
                    // The list view has scrolling turned off, so only as many entries as fit in
                    // its height are visible.
                    lsvVorwerte.Items.Add(lviValue);
                }
            }
        }

        /// <summary>
        /// Starts from a copy of the last read values and overlays the editable fields. Parsing
        /// uses the current culture.
        /// </summary>
        private AquadataContainer updateDeviceDataFromGui()
        {
            // Starts from a copy of the last read container, so identity, status and logger values
            // are sent back unchanged. Only the editable fields are overwritten below.
            AquadataContainer updateParameters = new AquadataContainer(_aquadataDeviceParameters);
            // Empty text throws FormatException. The range 0..250 and three digits are enforced
            // only by the text box settings.
            updateParameters.MBusAdresse = int.Parse(txtMbusPrimary.Text);
            // Eight digits of at most 99999999 fit in an int. The 8-digit limit comes from the
            // text box settings only.
            updateParameters.MbusSekundaeradresse = int.Parse(txtMbusSecondary.Text);
            // Takes the full DateTime of the picker. Its display shows only the date, with no time
            // part.
            updateParameters.StichtagNächster = dtpNextDueDay.Value;
            // The text box accepts only digits in the range 1 to 1000, but int.Parse still throws
            // on empty text.
            updateParameters.Impulswert = int.Parse(txtOutputImpulse.Text);
            // The current culture decides which of "." and "," counts as the decimal separator
            // when the reading is parsed.
            updateParameters.ZaehlerstandM3 = double.Parse(txtMeterIndex.Text);
            // With no medium selected SelectedValue is null, and int.Parse throws.
            updateParameters.MbusMedium = int.Parse((string)cboMedium.SelectedValue);
            // Returns the container for writing. The edits only reach _aquadataDeviceParameters
            // through the reread after the write.
            return updateParameters;
        }

        /// <summary>
        /// Undoes the highlight set on MouseEnter when the pointer leaves the manipulation image.
        /// </summary>
        private void pcbStatusManipulation_MouseLeave(object sender, EventArgs e)
        {
            // Select(0, 0) removes the highlight set on MouseEnter.
            txtStatusByte.Select(0, 0);
            // Moves focus back to the image, so the status text box no longer holds focus while
            // nothing is highlighted.
            pcbStatusManipulation.Focus();
        }

        /// <summary>
        /// Highlights the status-byte digit that belongs to the manipulation flag while the pointer
        /// rests on its image.
        /// </summary>
        private void pcbStatusManipulation_MouseEnter(object sender, EventArgs e)
        {
            // Focus comes first, because a TextBox with its default HideSelection setting shows a
            // selection only while it is focused.
            txtStatusByte.Focus();
            // Position 1 counted from the left of the 8-digit string is bit 6 (value 64), e.g. the
            // "1" in "01000000".
            txtStatusByte.Select(1, 1);
        }

        /// <summary>
        /// Removes the digit highlight when the pointer leaves the info flash error image.
        /// </summary>
        private void pcbStatusInfoFlashError_MouseLeave(object sender, EventArgs e)
        {
            txtStatusByte.Select(0, 0);
            // Returns focus to the image the pointer just left.
            pcbStatusInfoFlashError.Focus();
        }

        /// <summary>
        /// Highlights the digit of the info flash error flag in the status byte.
        /// </summary>
        private void pcbStatusInfoFlashError_MouseEnter(object sender, EventArgs e)
        {
            txtStatusByte.Focus();
            // Position 2 from the left is bit 5 (value 32).
            txtStatusByte.Select(2, 1);
        }

        /// <summary>
        /// Removes the digit highlight when the pointer leaves the communication error image.
        /// </summary>
        private void pcbStatusCommunicationError_MouseLeave(object sender, EventArgs e)
        {
            txtStatusByte.Select(0, 0);
            // Returns focus to the communication error image.
            pcbStatusCommunicationError.Focus();
        }

        /// <summary>
        /// Highlights the digit of the communication error flag in the status byte.
        /// </summary>
        private void pcbStatusCommunicationError_MouseEnter(object sender, EventArgs e)
        {
            txtStatusByte.Focus();
            // Position 3 from the left is bit 4 (value 16).
            txtStatusByte.Select(3, 1);
        }

        /// <summary>
        /// Removes the digit highlight when the pointer leaves the device error image.
        /// </summary>
        private void pcbStatusDeviceError_MouseLeave(object sender, EventArgs e)
        {
            txtStatusByte.Select(0, 0);
            // Returns focus to the device error image.
            pcbStatusDeviceError.Focus();
        }

        /// <summary>
        /// Highlights the digit of the device error flag in the status byte.
        /// </summary>
        private void pcbStatusDeviceError_MouseEnter(object sender, EventArgs e)
        {
            txtStatusByte.Focus();
            // Position 4 from the left is bit 3 (value 8).
            txtStatusByte.Select(4, 1);
        }

        /// <summary>
        /// The designer wires this handler to both the battery image and the write protection
        /// image.
        /// </summary>
        private void pcbStatusBattery_MouseLeave(object sender, EventArgs e)
        {
            txtStatusByte.Select(0, 0);
            // Returns focus to the battery image, even when the event came from the write
            // protection image.
            pcbStatusBattery.Focus();
        }

        /// <summary>
        /// The designer wires this handler to both the battery image and the write protection
        /// image, so hovering either one highlights position 5.
        /// </summary>
        private void pcbStatusBattery_MouseEnter(object sender, EventArgs e)
        {
            txtStatusByte.Focus();
            // Position 5 from the left is bit 2 (value 4).
            txtStatusByte.Select(5, 1);
        }

        #endregion

        #region PluginControl
        /// <summary>
        /// Initialisierung der Klasse und des Gerätes
        /// </summary>
        public override void Initialize(int intConnectionCategory, int intConnectionType,
            string strDeviceName, int intBaudRate, int intTimeoutOffset,
            int intPrimaryAddress, int intSecondaryAddress, string strVersionByte,
            string strManufacturer)
        {
            // Stores the connection type as it is passed. Every communicator built later receives
            // it unchanged.
            ConnectionType = intConnectionType;
            // Takes everything after the first three characters as the port number, e.g. "COM3" ->
            // 3. A name shorter than three characters, or one with a non-numeric tail, throws
            // here. This code is outside the try, so the exception reaches the host.
            Port = uint.Parse(strDeviceName.Substring(3, strDeviceName.Length - 3));
            // Rates below 300 fall back to 2400, e.g. 0 -> 2400, while 9600 stays 9600.
            BusSpeed = (300 <= intBaudRate) ? (uint)intBaudRate : 2400;
            // Passed to each AquadataCommunicator. The Timeout, TimeoutByte, Deadtime and Retries
            // fields are not passed on in this class.
            TimeoutOffset = intTimeoutOffset;
            // Stores the primary address that the first read uses to reach the meter.
            PrimaryAddress = intPrimaryAddress;
            // Together with the primary address, this identifies the meter for the first read and
            // for any later read.
            SecondaryAddress = intSecondaryAddress;

            // Errors from labelling, the first read or the display are reported to the host under
            // code 1 instead of propagating.
            try
            {
                // The buttons are disabled before DoEvents runs, so clicks it processes cannot
                // start a second bus operation during the first read.
                setGuiBusy();
                // Must run before displayDeviceData: it fills the medium list that SelectedValue
                // is matched against.
                updateCultureDependendElements();
                // Show and DoEvents let the panel paint before the blocking bus read starts.
                this.Show();      // Control einblenden.
                // Processes pending window messages, including the paint that makes the shown
                // panel visible.
                System.Windows.Forms.Application.DoEvents();
                // The first read. If it fails, the container stays null and the fields keep their
                // designer defaults.
                readDeviceParameters();
                // Fills the controls from the container that the first read has just returned.
                displayDeviceData();
            }
            catch (Exception ex)
            {
                // Code 1 marks a failure during initialization. The panel still stays usable
                // through its read button.
                Host.Error(1, ex.ToString(), this);
            }
            finally
            {
                // Enables the clock button after a failed first read as well, because the
                // container is still null.
                setGuiReady();
            }
        }
        /// <summary>
        /// die Funktion wird aufgerufen, wenn ein Gerät initialisiert wird.
        /// </summary>
        public override void connect()
        {
        }
        /// <summary>
        /// die Funktion wird aufgerufen, wenn die Initialisierung des Gerätes aufgehoben werden soll.
        /// </summary>
        public override void disconnect()
        {
        }

        /// <summary>
        /// Sets all label, button, column and tooltip texts from resources and rebuilds the medium
        /// list in the current culture.
        /// </summary>
        private void updateCultureDependendElements()
        {
            // All texts come from the resource strings of the current culture.
            ResourceFormatter resFormatter = ResourceFormatter.CreateInstance();
            // Only the device time label gets " Aquadata" appended to the resource text.
            lblDeviceTime.Text = resFormatter.getString("Gerätezeit") + " Aquadata";
            // With no arguments, string.Format returns the resource text unchanged unless it
            // contains braces, which would be parsed as format items.
            lblDeviationSystemTime.Text = string.Format(resFormatter.getString("AbweichungSystemzeit"));
            lblMbusAccessCounter.Text = string.Format(resFormatter.getString("AnzahlZugriffe"));
            lblTitleOutputSettings.Text = string.Format(resFormatter.getString("Ausgänge"));
            lblStatusBattery.Text = string.Format(resFormatter.getString("Batterie"));
            lblTitleErrorStatus.Text = string.Format(resFormatter.getString("Fehlerstatus"));
            lblTitleDeviceStatus.Text = string.Format(resFormatter.getString("Geräteeigenschaften"));
            lblTitleGeneralSettings.Text = string.Format(resFormatter.getString("Geräteeinstellungen"));
            lblStatusDeviceError.Text = string.Format(resFormatter.getString("Gerätefehler"));
            gbxDeviceTime.Text = string.Format(resFormatter.getString("Gerätezeit"));
            lblDeviceTime.Text = string.Format(resFormatter.getString("Gerätezeit"));
            lblMbusManufacturer.Text = string.Format(resFormatter.getString("Herstellerkennung"));
            lblOutputImpuls.Text = string.Format(resFormatter.getString("Impulswertigkeit"));
            lblStatusInfoFlashError.Text = string.Format(resFormatter.getString("InfoFlashFehler"));
            lblStatusCommunicationError.Text = string.Format(resFormatter.getString("Kommunikationsfehler"));
            lblLastDueDay.Text = string.Format(resFormatter.getString("LetzterStichtag"));
            lblDueDaySettings.Text = string.Format(resFormatter.getString("Loggereinstellungen"));
            lblDueDayStatus.Text = string.Format(resFormatter.getString("Loggerstatus"));
            lblStatusManipulation.Text = string.Format(resFormatter.getString("Manipulation"));
            lblMbusTitle.Text = string.Format(resFormatter.getString("MBusParameter"));
            lblMedium.Text = string.Format(resFormatter.getString("Medium"));
            lblNextDueDay.Text = string.Format(resFormatter.getString("NächsterStichtag"));
            // Group box captions are localized the same way as the labels.
            gbxWritableParameters.Text = string.Format(resFormatter.getString("Parameter"));
            // Button captions come from the same resource set.
            btnReadParameters.Text = string.Format(resFormatter.getString("ParametrierungAuslesen"));
            btnWriteParameters.Text = string.Format(resFormatter.getString("ParametrierungSchreiben"));
            lblMbusPrimary.Text = string.Format(resFormatter.getString("Primäradresse"));
            lblWriteProtection.Text = string.Format(resFormatter.getString("Schreibschutz"));
            btnSetProtection.Text = string.Format(resFormatter.getString("SchreibschutzSetzen"));
            lblMbusSecondary.Text = string.Format(resFormatter.getString("Sekundäradresse"));
            lblSerialNumber.Text = string.Format(resFormatter.getString("Seriennummer"));
            gbxStatusParameters.Text = string.Format(resFormatter.getString("Status"));
            lblStatusByte.Text = string.Format(resFormatter.getString("Statusbyte"));
            btnParametrizeSystemtime.Text = string.Format(resFormatter.getString("SystemzeitParametrieren"));
            btnExportParameterInformation.Text = string.Format(resFormatter.getString("ParametrierungExportieren"));
            lblMbusVersion.Text = string.Format(resFormatter.getString("Version"));
            lblLastDueDayValue.Text = string.Format(resFormatter.getString("Zählerstand"));
            // The editable meter reading label shows its unit in square brackets, for example
            // "Zählerstand [m3]".
            lblMeterIndex.Text = string.Format("{0} [{1}]", resFormatter.getString("Zählerstand"), "m3");
            // Replaces the German tooltips set in InitializeComponent with the texts of the
            // current culture. Label and field share one text.
            totAquadata.SetToolTip(txtMbusPrimary, string.Format(resFormatter.getString("PrimäradresseTooltip")));
            totAquadata.SetToolTip(lblMbusPrimary, string.Format(resFormatter.getString("PrimäradresseTooltip")));
            totAquadata.SetToolTip(txtDeviceTimeDeviation, string.Format(resFormatter.getString("AbweichungSystemzeitTooltip")));
            totAquadata.SetToolTip(txtDeviceTime, string.Format(resFormatter.getString("GerätezeitTooltip")));
            totAquadata.SetToolTip(lblMbusManufacturer, string.Format(resFormatter.getString("HerstellerkennungTooltip")));
            totAquadata.SetToolTip(txtMbusManufacturer, string.Format(resFormatter.getString("HerstellerkennungTooltip")));
            totAquadata.SetToolTip(lblOutputImpuls, string.Format(resFormatter.getString("ImpulswertigkeitTooltip")));
            totAquadata.SetToolTip(txtOutputImpulse, string.Format(resFormatter.getString("ImpulswertigkeitTooltip")));
            totAquadata.SetToolTip(lblMedium, string.Format(resFormatter.getString("MediumTooltip")));
            totAquadata.SetToolTip(cboMedium, string.Format(resFormatter.getString("MediumTooltip")));
            totAquadata.SetToolTip(lblNextDueDay, string.Format(resFormatter.getString("NächsterStichtagTooltip")));
            totAquadata.SetToolTip(dtpNextDueDay, string.Format(resFormatter.getString("NächsterStichtagTooltip")));
            totAquadata.SetToolTip(btnWriteParameters, string.Format(resFormatter.getString("ParametrierungSchreibenTooltip")));
            totAquadata.SetToolTip(lblMbusSecondary, string.Format(resFormatter.getString("SekundäradresseTooltip")));
            totAquadata.SetToolTip(txtMbusSecondary, string.Format(resFormatter.getString("SekundäradresseTooltip")));
            totAquadata.SetToolTip(lblSerialNumber, string.Format(resFormatter.getString("SeriennummerTooltip")));
            totAquadata.SetToolTip(txtFabricationNumber, string.Format(resFormatter.getString("SeriennummerTooltip")));
            totAquadata.SetToolTip(lblMeterIndex, string.Format(resFormatter.getString("ZählerstandTooltip")));
            totAquadata.SetToolTip(txtMeterIndex, string.Format(resFormatter.getString("ZählerstandTooltip")));
            // The list view column headers use the same resource keys as the export table header.
            colIndex.Text = string.Format(resFormatter.getString("Index"));
            colTimestamp.Text = string.Format(resFormatter.getString("Zeitstempel"));
            colValue.Text = string.Format(resFormatter.getString("Wert"));
            colUnit.Text = string.Format(resFormatter.getString("Einheit"));
            // Clearing the list drops the combo selection, which is why cultureChanged redisplays
            // the device data afterwards.
            bindingMediumList.Clear();
            // Each entry's value is the two-digit medium code that displayDeviceData matches and
            // updateDeviceDataFromGui parses. Only the display name is localized.
            bindingMediumList.Add(new NameValuePair("06 - " + resFormatter.getString("Warmwasser"), "06"));
            // The same pattern applies to the medium code "07".
            bindingMediumList.Add(new NameValuePair("07 - " + resFormatter.getString("Wasser"), "07"));
            // The same pattern applies to the medium code "22". A code read from the device
            // outside these three matches no entry.
            bindingMediumList.Add(new NameValuePair("22 - " + resFormatter.getString("Kaltwasser"), "22"));
            // Leaves the picker blank. displayDeviceData sets the real short date pattern, so the
            // field stays empty until a read succeeds.
            dtpNextDueDay.CustomFormat = " ";
        }

        /// <summary>
        /// Relabels the panel, then redisplays to restore the medium selection and the date pattern
        /// that updateCultureDependendElements reset.
        /// </summary>
        public override void cultureChanged()
        {
            updateCultureDependendElements();
            displayDeviceData();
        }
        #endregion

        #region BasickComponentDesign
        /// <summary>
        /// Verwendete Komponenten.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Button btnReadParameters.
        /// </summary>
        private System.Windows.Forms.Button btnReadParameters;
        /// <summary>
        /// Textbox txtMbusPrimary.
        /// </summary>
        private SHO.Controls.ValidatingTextbox txtMbusPrimary;
        /// <summary>
        /// GroupBox gbxWritableParameters.
        /// </summary>
        private System.Windows.Forms.GroupBox gbxWritableParameters;
        /// <summary>
        /// GroupBox gbxStatusParameters.
        /// </summary>
        private System.Windows.Forms.GroupBox gbxStatusParameters;
        /// <summary>
        /// Label lblMbusTitle.
        /// </summary>
        private System.Windows.Forms.Label lblMbusTitle;
        /// <summary>
        /// Label lblMbusSecondary.
        /// </summary>
        private System.Windows.Forms.Label lblMbusSecondary;
        /// <summary>
        /// Label lblMbusPrimary.
        /// </summary>
        private System.Windows.Forms.Label lblMbusPrimary;
        /// <summary>
        /// DateTimePicker dtpNextDueDay.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dtpNextDueDay;
        /// <summary>
        /// Label lblNextDueDay.
        /// </summary>
        private System.Windows.Forms.Label lblNextDueDay;
        /// <summary>
        /// Label lblOutputImpuls.
        /// </summary>
        private System.Windows.Forms.Label lblOutputImpuls;
        /// <summary>
        /// Label lblTitleOutputSettings.
        /// </summary>
        private System.Windows.Forms.Label lblTitleOutputSettings;
        /// <summary>
        /// Label lblDueDaySettings.
        /// </summary>
        private System.Windows.Forms.Label lblDueDaySettings;
        /// <summary>
        /// Textbox txtOutputImpulse.
        /// </summary>
        private SHO.Controls.ValidatingTextbox txtOutputImpulse;
        /// <summary>
        /// Label lblMeterIndex.
        /// </summary>
        private System.Windows.Forms.Label lblMeterIndex;
        /// <summary>
        /// Label lblTitleGeneralSettings.
        /// </summary>
        private System.Windows.Forms.Label lblTitleGeneralSettings;
        /// <summary>
        /// Textbox txtMeterIndex.
        /// </summary>
        private SHO.Controls.ValidatingTextbox txtMeterIndex;
        /// <summary>
        /// ComboBox cboMedium.
        /// </summary>
        private System.Windows.Forms.ComboBox cboMedium;
        /// <summary>
        /// Label lblMedium.
        /// </summary>
        private System.Windows.Forms.Label lblMedium;
        /// <summary>
        /// Button btnWriteParameters.
        /// </summary>
        private System.Windows.Forms.Button btnWriteParameters;
        /// <summary>
        /// Label lblTitleDeviceStatus.
        /// </summary>
        private System.Windows.Forms.Label lblTitleDeviceStatus;
        /// <summary>
        /// Textbox txtFabricationNumber.
        /// </summary>
        private System.Windows.Forms.TextBox txtFabricationNumber;
        /// <summary>
        /// Textbox txtMbusVersion.
        /// </summary>
        private System.Windows.Forms.TextBox txtMbusVersion;
        /// <summary>
        /// Textbox txtMbusManufacturer.
        /// </summary>
        private System.Windows.Forms.TextBox txtMbusManufacturer;
        /// <summary>
        /// Label lblSerialNumber.
        /// </summary>
        private System.Windows.Forms.Label lblSerialNumber;
        /// <summary>
        /// Label lblMbusVersion.
        /// </summary>
        private System.Windows.Forms.Label lblMbusVersion;
        /// <summary>
        /// Label lblMbusManufacturer.
        /// </summary>
        private System.Windows.Forms.Label lblMbusManufacturer;
        /// <summary>
        /// Label lblLastDueDay.
        /// </summary>
        private System.Windows.Forms.Label lblLastDueDay;
        /// <summary>
        /// Label lblDueDayStatus.
        /// </summary>
        private System.Windows.Forms.Label lblDueDayStatus;
        /// <summary>
        /// Textbox txtMbusAccessCounter.
        /// </summary>
        private System.Windows.Forms.TextBox txtMbusAccessCounter;
        /// <summary>
        /// Label lblMbusAccessCounter.
        /// </summary>
        private System.Windows.Forms.Label lblMbusAccessCounter;
        /// <summary>
        /// Textbox txtLastDueDay.
        /// </summary>
        private System.Windows.Forms.TextBox txtLastDueDay;
        /// <summary>
        /// Label lblLastDueDayValue.
        /// </summary>
        private System.Windows.Forms.Label lblLastDueDayValue;
        /// <summary>
        /// Textbox txtLastDueDayValue.
        /// </summary>
        private System.Windows.Forms.TextBox txtLastDueDayValue;
        /// <summary>
        /// Label lblStatusByte.
        /// </summary>
        private System.Windows.Forms.Label lblStatusByte;
        /// <summary>
        /// Label lblTitleErrorStatus.
        /// </summary>
        private System.Windows.Forms.Label lblTitleErrorStatus;
        /// <summary>
        /// Textbox txtStatusByte.
        /// </summary>
        private System.Windows.Forms.TextBox txtStatusByte;
        /// <summary>
        /// Textbox txtMbusSecondary.
        /// </summary>
        private SHO.Controls.ValidatingTextbox txtMbusSecondary;
        /// <summary>
        /// Label lblDeviceTime.
        /// </summary>
        private System.Windows.Forms.Label lblDeviceTime;
        /// <summary>
        /// GroupBox gbxDeviceTime.
        /// </summary>
        private System.Windows.Forms.GroupBox gbxDeviceTime;
        /// <summary>
        /// Label lblDeviationSystemTime.
        /// </summary>
        private System.Windows.Forms.Label lblDeviationSystemTime;
        /// <summary>
        /// Textbox txtDeviceTimeDeviation.
        /// </summary>
        private System.Windows.Forms.TextBox txtDeviceTimeDeviation;
        /// <summary>
        /// Button btnParametrizeSystemtime.
        /// </summary>
        private System.Windows.Forms.Button btnParametrizeSystemtime;
        /// <summary>
        /// Label lblStatusManipulation.
        /// </summary>
        private System.Windows.Forms.Label lblStatusManipulation;
        /// <summary>
        /// Label lblStatusCommunicationError.
        /// </summary>
        private System.Windows.Forms.Label lblStatusCommunicationError;
        /// <summary>
        /// Label lblStatusInfoFlashError.
        /// </summary>
        private System.Windows.Forms.Label lblStatusInfoFlashError;
        /// <summary>
        /// Label lblStatusDeviceError.
        /// </summary>
        private System.Windows.Forms.Label lblStatusDeviceError;
        /// <summary>
        /// Label lblStatusBattery.
        /// </summary>
        private System.Windows.Forms.Label lblStatusBattery;
        /// <summary>
        /// PictureBox pcbStatusBattery.
        /// </summary>
        private System.Windows.Forms.PictureBox pcbStatusBattery;
        /// <summary>
        /// PictureBox pcbStatusInfoFlashError.
        /// </summary>
        private System.Windows.Forms.PictureBox pcbStatusInfoFlashError;
        /// <summary>
        /// PictureBox pcbStatusManipulation.
        /// </summary>
        private System.Windows.Forms.PictureBox pcbStatusManipulation;
        /// <summary>
        /// PictureBox pcbStatusCommunicationError.
        /// </summary>
        private System.Windows.Forms.PictureBox pcbStatusCommunicationError;
        /// <summary>
        /// PictureBox pcbStatusDeviceError.
        /// </summary>
        private System.Windows.Forms.PictureBox pcbStatusDeviceError;
        /// <summary>
        /// Label lblWriteProtection.
        /// </summary>
        private System.Windows.Forms.Label lblWriteProtection;
        /// <summary>
        /// PictureBox pcbWriteProtection.
        /// </summary>
        private System.Windows.Forms.PictureBox pcbWriteProtection;
        /// <summary>
        /// Variable für eine Datenquelle in einer ComboBox.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingMediumList;
        /// <summary>
        /// Button btnSetProtection.
        /// </summary>
        private System.Windows.Forms.Button btnSetProtection;
        /// <summary>
        /// Textbox txtDeviceTime.
        /// </summary>
        private System.Windows.Forms.TextBox txtDeviceTime;
        /// <summary>
        /// ToolTip totAquadata.
        /// </summary>
        private System.Windows.Forms.ToolTip totAquadata;
        /// <summary>
        /// ListView lsvVorwerte.
        /// </summary>
        private System.Windows.Forms.ListView lsvVorwerte;
        /// <summary>
        /// ColumnHeader colTimestamp.
        /// </summary>
        private System.Windows.Forms.ColumnHeader colTimestamp;
        /// <summary>
        /// ColumnHeader colValue.
        /// </summary>
        private System.Windows.Forms.ColumnHeader colValue;
        /// <summary>
        /// ColumnHeader colUnit.
        /// </summary>
        private System.Windows.Forms.ColumnHeader colUnit;
        /// <summary>
        /// ColumnHeader colIndex.
        /// </summary>
        private System.Windows.Forms.ColumnHeader colIndex;
        /// <summary>
        /// Button btnExportParameterInformation.
        /// </summary>
        private System.Windows.Forms.Button btnExportParameterInformation;
        /// <summary>
        /// SaveFileDialog saveExportFileDialog.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveExportFileDialog;
        /// <summary>
        /// Check environment, depending on this state clean up.
        /// </summary>
        /// <param name="disposing">true = if managed resources should be 
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, which owns the binding source and the tooltip,
            // only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class disposes the child controls and releases the window handle.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erstellung des Controls.
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnReadParameters = new System.Windows.Forms.Button();
            this.txtMbusPrimary = new SHO.Controls.ValidatingTextbox();
            this.gbxWritableParameters = new System.Windows.Forms.GroupBox();
            this.btnExportParameterInformation = new System.Windows.Forms.Button();
            this.btnWriteParameters = new System.Windows.Forms.Button();
            this.dtpNextDueDay = new System.Windows.Forms.DateTimePicker();
            this.lblNextDueDay = new System.Windows.Forms.Label();
            this.btnSetProtection = new System.Windows.Forms.Button();
            this.cboMedium = new System.Windows.Forms.ComboBox();
            this.bindingMediumList = new System.Windows.Forms.BindingSource(this.components);
            this.lblMbusSecondary = new System.Windows.Forms.Label();
            this.lblMedium = new System.Windows.Forms.Label();
            this.lblMeterIndex = new System.Windows.Forms.Label();
            this.lblOutputImpuls = new System.Windows.Forms.Label();
            this.lblMbusPrimary = new System.Windows.Forms.Label();
            this.lblTitleGeneralSettings = new System.Windows.Forms.Label();
            this.lblTitleOutputSettings = new System.Windows.Forms.Label();
            this.lblDueDaySettings = new System.Windows.Forms.Label();
            this.lblMbusTitle = new System.Windows.Forms.Label();
            this.txtMeterIndex = new SHO.Controls.ValidatingTextbox();
            this.txtMbusSecondary = new SHO.Controls.ValidatingTextbox();
            this.txtOutputImpulse = new SHO.Controls.ValidatingTextbox();
            this.gbxStatusParameters = new System.Windows.Forms.GroupBox();
            this.lblWriteProtection = new System.Windows.Forms.Label();
            this.lblStatusBattery = new System.Windows.Forms.Label();
            this.lblStatusDeviceError = new System.Windows.Forms.Label();
            this.pcbStatusInfoFlashError = new System.Windows.Forms.PictureBox();
            this.pcbStatusManipulation = new System.Windows.Forms.PictureBox();
            this.pcbStatusCommunicationError = new System.Windows.Forms.PictureBox();
            this.pcbWriteProtection = new System.Windows.Forms.PictureBox();
            this.pcbStatusDeviceError = new System.Windows.Forms.PictureBox();
            this.pcbStatusBattery = new System.Windows.Forms.PictureBox();
            this.lblStatusCommunicationError = new System.Windows.Forms.Label();
            this.lblStatusInfoFlashError = new System.Windows.Forms.Label();
            this.lblStatusByte = new System.Windows.Forms.Label();
            this.lblLastDueDayValue = new System.Windows.Forms.Label();
            this.lblLastDueDay = new System.Windows.Forms.Label();
            this.lblTitleErrorStatus = new System.Windows.Forms.Label();
            this.lblDueDayStatus = new System.Windows.Forms.Label();
            this.lblTitleDeviceStatus = new System.Windows.Forms.Label();
            this.txtStatusByte = new System.Windows.Forms.TextBox();
            this.txtLastDueDayValue = new System.Windows.Forms.TextBox();
            this.txtFabricationNumber = new System.Windows.Forms.TextBox();
            this.txtLastDueDay = new System.Windows.Forms.TextBox();
            this.txtMbusAccessCounter = new System.Windows.Forms.TextBox();
            this.txtMbusVersion = new System.Windows.Forms.TextBox();
            this.txtMbusManufacturer = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblMbusAccessCounter = new System.Windows.Forms.Label();
            this.lblMbusVersion = new System.Windows.Forms.Label();
            this.lblMbusManufacturer = new System.Windows.Forms.Label();
            this.lblStatusManipulation = new System.Windows.Forms.Label();
            this.lblDeviceTime = new System.Windows.Forms.Label();
            this.gbxDeviceTime = new System.Windows.Forms.GroupBox();
            this.btnParametrizeSystemtime = new System.Windows.Forms.Button();
            this.lblDeviationSystemTime = new System.Windows.Forms.Label();
            this.txtDeviceTime = new System.Windows.Forms.TextBox();
            this.txtDeviceTimeDeviation = new System.Windows.Forms.TextBox();
            this.totAquadata = new System.Windows.Forms.ToolTip(this.components);
            this.lsvVorwerte = new System.Windows.Forms.ListView();
            this.colIndex = new System.Windows.Forms.ColumnHeader();
            this.colTimestamp = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.colUnit = new System.Windows.Forms.ColumnHeader();
            this.saveExportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.gbxWritableParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingMediumList)).BeginInit();
            this.gbxStatusParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusInfoFlashError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusManipulation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusCommunicationError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbWriteProtection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusDeviceError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusBattery)).BeginInit();
            this.gbxDeviceTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnReadParameters
            // 
            this.btnReadParameters.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnReadParameters.Location = new System.Drawing.Point(527, 384);
            this.btnReadParameters.Name = "btnReadParameters";
            this.btnReadParameters.Size = new System.Drawing.Size(247, 23);
            this.btnReadParameters.TabIndex = 17;
            this.btnReadParameters.Text = "Parametrierung auslesen!";
            this.btnReadParameters.UseVisualStyleBackColor = true;
            this.btnReadParameters.Click += new System.EventHandler(this.btnReadParameters_Click);
            // 
            // txtMbusPrimary
            // 
            this.txtMbusPrimary.AllowedChars = "0123456789";
            this.txtMbusPrimary.BackColor = System.Drawing.SystemColors.Window;
            this.txtMbusPrimary.DecimalDigitsAfterDecimalPoint = 5;
            this.txtMbusPrimary.DecimalDigitsBeforeDecimalPoint = 9;
            this.txtMbusPrimary.DecimalMaximum = 1.7976931348623157E+308D;
            this.txtMbusPrimary.DecimalMinimum = -1.7976931348623157E+308D;
            this.txtMbusPrimary.DeniedChars = "";
            this.txtMbusPrimary.IntegerMaximum = 250;
            this.txtMbusPrimary.IntegerMinimum = 0;
            this.txtMbusPrimary.Location = new System.Drawing.Point(123, 43);
            this.txtMbusPrimary.LostFocusValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.MessageBoxOnInvalid;
            this.txtMbusPrimary.MaxLength = 3;
            this.txtMbusPrimary.Name = "txtMbusPrimary";
            this.txtMbusPrimary.Size = new System.Drawing.Size(108, 20);
            this.txtMbusPrimary.TabIndex = 7;
            this.txtMbusPrimary.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtMbusPrimary, "Primäre MBus Adresse.  Zulässig sind Werte zwischen 0-250. Neue Geräte sind standa" +
                    "rdmässig auf die Adresse 0 eingestellt.");
            this.txtMbusPrimary.TypingValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.Validating;
            this.txtMbusPrimary.ValidateEmptyText = true;
            this.txtMbusPrimary.ValidationType = SHO.Controls.ValidatingTextbox.enuValidationType.Integer;
            this.txtMbusPrimary.GotFocus += new System.EventHandler(this.Control_GotFocus);
            this.txtMbusPrimary.LostFocus += new System.EventHandler(this.Control_LostFocus);
            // 
            // gbxWritableParameters
            // 
            this.gbxWritableParameters.Controls.Add(this.btnExportParameterInformation);
            this.gbxWritableParameters.Controls.Add(this.btnWriteParameters);
            this.gbxWritableParameters.Controls.Add(this.dtpNextDueDay);
            this.gbxWritableParameters.Controls.Add(this.lblNextDueDay);
            this.gbxWritableParameters.Controls.Add(this.btnSetProtection);
            this.gbxWritableParameters.Controls.Add(this.cboMedium);
            this.gbxWritableParameters.Controls.Add(this.lblMbusSecondary);
            this.gbxWritableParameters.Controls.Add(this.lblMedium);
            this.gbxWritableParameters.Controls.Add(this.lblMeterIndex);
            this.gbxWritableParameters.Controls.Add(this.lblOutputImpuls);
            this.gbxWritableParameters.Controls.Add(this.lblMbusPrimary);
            this.gbxWritableParameters.Controls.Add(this.lblTitleGeneralSettings);
            this.gbxWritableParameters.Controls.Add(this.lblTitleOutputSettings);
            this.gbxWritableParameters.Controls.Add(this.lblDueDaySettings);
            this.gbxWritableParameters.Controls.Add(this.lblMbusTitle);
            this.gbxWritableParameters.Controls.Add(this.txtMeterIndex);
            this.gbxWritableParameters.Controls.Add(this.txtMbusSecondary);
            this.gbxWritableParameters.Controls.Add(this.txtOutputImpulse);
            this.gbxWritableParameters.Controls.Add(this.txtMbusPrimary);
            this.gbxWritableParameters.Location = new System.Drawing.Point(273, 17);
            this.gbxWritableParameters.Name = "gbxWritableParameters";
            this.gbxWritableParameters.Size = new System.Drawing.Size(248, 390);
            this.gbxWritableParameters.TabIndex = 1;
            this.gbxWritableParameters.TabStop = false;
            this.gbxWritableParameters.Text = "Parameter";
            // 
            // btnExportParameterInformation
            // 
            this.btnExportParameterInformation.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExportParameterInformation.Location = new System.Drawing.Point(18, 351);
            this.btnExportParameterInformation.Name = "btnExportParameterInformation";
            this.btnExportParameterInformation.Size = new System.Drawing.Size(213, 23);
            this.btnExportParameterInformation.TabIndex = 13;
            this.btnExportParameterInformation.Text = "Parametrierung exportieren!";
            this.btnExportParameterInformation.UseVisualStyleBackColor = true;
            this.btnExportParameterInformation.Click += new System.EventHandler(this.btnExportParameterInformation_Click);
            // 
            // btnWriteParameters
            // 
            this.btnWriteParameters.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnWriteParameters.Location = new System.Drawing.Point(18, 322);
            this.btnWriteParameters.Name = "btnWriteParameters";
            this.btnWriteParameters.Size = new System.Drawing.Size(213, 23);
            this.btnWriteParameters.TabIndex = 13;
            this.btnWriteParameters.Text = "Parametrierung schreiben!";
            this.totAquadata.SetToolTip(this.btnWriteParameters, "Schreibt alle eingestellten Parameter in das Gerät.");
            this.btnWriteParameters.UseVisualStyleBackColor = true;
            this.btnWriteParameters.Click += new System.EventHandler(this.btnWriteParameters_Click);
            // 
            // dtpNextDueDay
            // 
            this.dtpNextDueDay.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpNextDueDay.Location = new System.Drawing.Point(123, 154);
            this.dtpNextDueDay.Name = "dtpNextDueDay";
            this.dtpNextDueDay.ShowUpDown = true;
            this.dtpNextDueDay.Size = new System.Drawing.Size(108, 20);
            this.dtpNextDueDay.TabIndex = 10;
            this.totAquadata.SetToolTip(this.dtpNextDueDay, "Manuelle Angabe eines Stichtages zu dem die nächste Rückstellung erstellt wird.");
            this.dtpNextDueDay.Value = new System.DateTime(2009, 4, 1, 0, 0, 0, 0);
            this.dtpNextDueDay.GotFocus += new System.EventHandler(this.Control_GotFocus);
            this.dtpNextDueDay.LostFocus += new System.EventHandler(this.Control_LostFocus);
            // 
            // lblNextDueDay
            // 
            this.lblNextDueDay.AutoSize = true;
            this.lblNextDueDay.Location = new System.Drawing.Point(15, 158);
            this.lblNextDueDay.Name = "lblNextDueDay";
            this.lblNextDueDay.Size = new System.Drawing.Size(95, 13);
            this.lblNextDueDay.TabIndex = 3;
            this.lblNextDueDay.Text = "Nächster Stichtag:";
            this.totAquadata.SetToolTip(this.lblNextDueDay, "Manuelle Angabe eines Stichtages zu dem die nächste Rückstellung erstellt wird.");
            // 
            // btnSetProtection
            // 
            this.btnSetProtection.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSetProtection.Location = new System.Drawing.Point(18, 302);
            this.btnSetProtection.Name = "btnSetProtection";
            this.btnSetProtection.Size = new System.Drawing.Size(213, 21);
            this.btnSetProtection.TabIndex = 18;
            this.btnSetProtection.Text = "Schreibschutz setzen!";
            this.btnSetProtection.UseVisualStyleBackColor = true;
            this.btnSetProtection.Visible = false;
            this.btnSetProtection.Click += new System.EventHandler(this.btnSetProtection_Click);
            this.btnSetProtection.GotFocus += new System.EventHandler(this.Control_GotFocus);
            // 
            // cboMedium
            // 
            this.cboMedium.DataSource = this.bindingMediumList;
            this.cboMedium.DisplayMember = "Name";
            this.cboMedium.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMedium.FormattingEnabled = true;
            this.cboMedium.Location = new System.Drawing.Point(123, 94);
            this.cboMedium.Name = "cboMedium";
            this.cboMedium.Size = new System.Drawing.Size(108, 21);
            this.cboMedium.TabIndex = 9;
            this.totAquadata.SetToolTip(this.cboMedium, "Das zu zählende Medium.");
            this.cboMedium.ValueMember = "Value";
            this.cboMedium.GotFocus += new System.EventHandler(this.Control_GotFocus);
            this.cboMedium.LostFocus += new System.EventHandler(this.Control_LostFocus);
            // 
            // bindingMediumList
            // 
            this.bindingMediumList.DataSource = typeof(aquadataPlugin.NameValuePair);
            // 
            // lblMbusSecondary
            // 
            this.lblMbusSecondary.AutoSize = true;
            this.lblMbusSecondary.Location = new System.Drawing.Point(15, 72);
            this.lblMbusSecondary.Name = "lblMbusSecondary";
            this.lblMbusSecondary.Size = new System.Drawing.Size(93, 13);
            this.lblMbusSecondary.TabIndex = 3;
            this.lblMbusSecondary.Text = "Sekundäradresse:";
            this.totAquadata.SetToolTip(this.lblMbusSecondary, "Sekundäre MBus Adresse. Zulässig sind 8-stellige Werte zwischen 00000000 bis 9999" +
                    "9999");
            // 
            // lblMedium
            // 
            this.lblMedium.AutoSize = true;
            this.lblMedium.Location = new System.Drawing.Point(15, 97);
            this.lblMedium.Name = "lblMedium";
            this.lblMedium.Size = new System.Drawing.Size(47, 13);
            this.lblMedium.TabIndex = 3;
            this.lblMedium.Text = "Medium:";
            this.totAquadata.SetToolTip(this.lblMedium, "Das zu zählende Medium.");
            // 
            // lblMeterIndex
            // 
            this.lblMeterIndex.AutoSize = true;
            this.lblMeterIndex.Location = new System.Drawing.Point(15, 280);
            this.lblMeterIndex.Name = "lblMeterIndex";
            this.lblMeterIndex.Size = new System.Drawing.Size(66, 13);
            this.lblMeterIndex.TabIndex = 3;
            this.lblMeterIndex.Text = "Zählerstand:";
            this.totAquadata.SetToolTip(this.lblMeterIndex, "Aktueller Zählerstand.");
            // 
            // lblOutputImpuls
            // 
            this.lblOutputImpuls.AutoSize = true;
            this.lblOutputImpuls.Location = new System.Drawing.Point(15, 216);
            this.lblOutputImpuls.Name = "lblOutputImpuls";
            this.lblOutputImpuls.Size = new System.Drawing.Size(85, 13);
            this.lblOutputImpuls.TabIndex = 3;
            this.lblOutputImpuls.Text = "Impulswertigkeit:";
            this.totAquadata.SetToolTip(this.lblOutputImpuls, "Die Impulswertigkeit des optionalen Impulsausganges in Liter.");
            // 
            // lblMbusPrimary
            // 
            this.lblMbusPrimary.AutoSize = true;
            this.lblMbusPrimary.Location = new System.Drawing.Point(15, 46);
            this.lblMbusPrimary.Name = "lblMbusPrimary";
            this.lblMbusPrimary.Size = new System.Drawing.Size(76, 13);
            this.lblMbusPrimary.TabIndex = 3;
            this.lblMbusPrimary.Text = "Primäradresse:";
            this.totAquadata.SetToolTip(this.lblMbusPrimary, "Primäre MBus Adresse.  Zulässig sind Werte zwischen 0-250. Neue Geräte sind standa" +
                    "rdmässig auf die Adresse 0 eingestellt.");
            // 
            // lblTitleGeneralSettings
            // 
            this.lblTitleGeneralSettings.AutoSize = true;
            this.lblTitleGeneralSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitleGeneralSettings.Location = new System.Drawing.Point(15, 258);
            this.lblTitleGeneralSettings.Name = "lblTitleGeneralSettings";
            this.lblTitleGeneralSettings.Size = new System.Drawing.Size(120, 13);
            this.lblTitleGeneralSettings.TabIndex = 0;
            this.lblTitleGeneralSettings.Text = "Geräteeinstellungen";
            // 
            // lblTitleOutputSettings
            // 
            this.lblTitleOutputSettings.AutoSize = true;
            this.lblTitleOutputSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitleOutputSettings.Location = new System.Drawing.Point(15, 190);
            this.lblTitleOutputSettings.Name = "lblTitleOutputSettings";
            this.lblTitleOutputSettings.Size = new System.Drawing.Size(67, 13);
            this.lblTitleOutputSettings.TabIndex = 0;
            this.lblTitleOutputSettings.Text = "Ausgänge:";
            // 
            // lblDueDaySettings
            // 
            this.lblDueDaySettings.AutoSize = true;
            this.lblDueDaySettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDueDaySettings.Location = new System.Drawing.Point(15, 129);
            this.lblDueDaySettings.Name = "lblDueDaySettings";
            this.lblDueDaySettings.Size = new System.Drawing.Size(121, 13);
            this.lblDueDaySettings.TabIndex = 0;
            this.lblDueDaySettings.Text = "Loggereinstellungen";
            // 
            // lblMbusTitle
            // 
            this.lblMbusTitle.AutoSize = true;
            this.lblMbusTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMbusTitle.Location = new System.Drawing.Point(15, 25);
            this.lblMbusTitle.Name = "lblMbusTitle";
            this.lblMbusTitle.Size = new System.Drawing.Size(99, 13);
            this.lblMbusTitle.TabIndex = 0;
            this.lblMbusTitle.Text = "MBus Parameter";
            // 
            // txtMeterIndex
            // 
            this.txtMeterIndex.AllowedChars = "0123456789.,";
            this.txtMeterIndex.DecimalDigitsAfterDecimalPoint = 3;
            this.txtMeterIndex.DecimalDigitsBeforeDecimalPoint = 5;
            this.txtMeterIndex.DecimalMaximum = 99999.999D;
            this.txtMeterIndex.DecimalMinimum = 0D;
            this.txtMeterIndex.DeniedChars = "";
            this.txtMeterIndex.IntegerMaximum = 2147483647;
            this.txtMeterIndex.IntegerMinimum = 0;
            this.txtMeterIndex.Location = new System.Drawing.Point(123, 277);
            this.txtMeterIndex.LostFocusValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.MessageBoxOnInvalid;
            this.txtMeterIndex.Name = "txtMeterIndex";
            this.txtMeterIndex.Size = new System.Drawing.Size(108, 20);
            this.txtMeterIndex.TabIndex = 12;
            this.txtMeterIndex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtMeterIndex, "Aktueller Zählerstand.");
            this.txtMeterIndex.TypingValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.MessageBoxOnInvalid;
            this.txtMeterIndex.ValidateEmptyText = true;
            this.txtMeterIndex.ValidationType = SHO.Controls.ValidatingTextbox.enuValidationType.DecimalCommaThree;
            this.txtMeterIndex.GotFocus += new System.EventHandler(this.Control_GotFocus);
            this.txtMeterIndex.LostFocus += new System.EventHandler(this.Control_LostFocus);
            // 
            // txtMbusSecondary
            // 
            this.txtMbusSecondary.AllowedChars = "0123456789";
            this.txtMbusSecondary.DecimalDigitsAfterDecimalPoint = 5;
            this.txtMbusSecondary.DecimalDigitsBeforeDecimalPoint = 9;
            this.txtMbusSecondary.DecimalMaximum = 1.7976931348623157E+308D;
            this.txtMbusSecondary.DecimalMinimum = -1.7976931348623157E+308D;
            this.txtMbusSecondary.DeniedChars = "";
            this.txtMbusSecondary.IntegerMaximum = 99999999;
            this.txtMbusSecondary.IntegerMinimum = 0;
            this.txtMbusSecondary.Location = new System.Drawing.Point(123, 69);
            this.txtMbusSecondary.LostFocusValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.MessageBoxOnInvalid;
            this.txtMbusSecondary.MaxLength = 8;
            this.txtMbusSecondary.Name = "txtMbusSecondary";
            this.txtMbusSecondary.Size = new System.Drawing.Size(108, 20);
            this.txtMbusSecondary.TabIndex = 8;
            this.txtMbusSecondary.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtMbusSecondary, "Sekundäre MBus Adresse. Zulässig sind 8-stellige Werte zwischen 00000000 bis 9999" +
                    "9999");
            this.txtMbusSecondary.TypingValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.Validating;
            this.txtMbusSecondary.ValidateEmptyText = true;
            this.txtMbusSecondary.ValidationType = SHO.Controls.ValidatingTextbox.enuValidationType.Integer;
            this.txtMbusSecondary.GotFocus += new System.EventHandler(this.Control_GotFocus);
            this.txtMbusSecondary.LostFocus += new System.EventHandler(this.Control_LostFocus);
            // 
            // txtOutputImpulse
            // 
            this.txtOutputImpulse.AllowedChars = "0123456789";
            this.txtOutputImpulse.DecimalDigitsAfterDecimalPoint = 5;
            this.txtOutputImpulse.DecimalDigitsBeforeDecimalPoint = 9;
            this.txtOutputImpulse.DecimalMaximum = 1.7976931348623157E+308D;
            this.txtOutputImpulse.DecimalMinimum = -1.7976931348623157E+308D;
            this.txtOutputImpulse.DeniedChars = "";
            this.txtOutputImpulse.IntegerMaximum = 1000;
            this.txtOutputImpulse.IntegerMinimum = 1;
            this.txtOutputImpulse.Location = new System.Drawing.Point(123, 213);
            this.txtOutputImpulse.LostFocusValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.MessageBoxOnInvalid;
            this.txtOutputImpulse.Name = "txtOutputImpulse";
            this.txtOutputImpulse.Size = new System.Drawing.Size(108, 20);
            this.txtOutputImpulse.TabIndex = 11;
            this.txtOutputImpulse.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtOutputImpulse, "Die Impulswertigkeit des optionalen Impulsausganges in Liter.");
            this.txtOutputImpulse.TypingValidationMode = SHO.Controls.ValidatingTextbox.enuValidationMode.Validating;
            this.txtOutputImpulse.ValidateEmptyText = true;
            this.txtOutputImpulse.ValidationType = SHO.Controls.ValidatingTextbox.enuValidationType.Integer;
            this.txtOutputImpulse.GotFocus += new System.EventHandler(this.Control_GotFocus);
            this.txtOutputImpulse.LostFocus += new System.EventHandler(this.Control_LostFocus);
            // 
            // gbxStatusParameters
            // 
            this.gbxStatusParameters.Controls.Add(this.lblWriteProtection);
            this.gbxStatusParameters.Controls.Add(this.lblStatusBattery);
            this.gbxStatusParameters.Controls.Add(this.lblStatusDeviceError);
            this.gbxStatusParameters.Controls.Add(this.pcbStatusInfoFlashError);
            this.gbxStatusParameters.Controls.Add(this.pcbStatusManipulation);
            this.gbxStatusParameters.Controls.Add(this.pcbStatusCommunicationError);
            this.gbxStatusParameters.Controls.Add(this.pcbWriteProtection);
            this.gbxStatusParameters.Controls.Add(this.pcbStatusDeviceError);
            this.gbxStatusParameters.Controls.Add(this.pcbStatusBattery);
            this.gbxStatusParameters.Controls.Add(this.lblStatusCommunicationError);
            this.gbxStatusParameters.Controls.Add(this.lblStatusInfoFlashError);
            this.gbxStatusParameters.Controls.Add(this.lblStatusByte);
            this.gbxStatusParameters.Controls.Add(this.lblLastDueDayValue);
            this.gbxStatusParameters.Controls.Add(this.lblLastDueDay);
            this.gbxStatusParameters.Controls.Add(this.lblTitleErrorStatus);
            this.gbxStatusParameters.Controls.Add(this.lblDueDayStatus);
            this.gbxStatusParameters.Controls.Add(this.lblTitleDeviceStatus);
            this.gbxStatusParameters.Controls.Add(this.txtStatusByte);
            this.gbxStatusParameters.Controls.Add(this.txtLastDueDayValue);
            this.gbxStatusParameters.Controls.Add(this.txtFabricationNumber);
            this.gbxStatusParameters.Controls.Add(this.txtLastDueDay);
            this.gbxStatusParameters.Controls.Add(this.txtMbusAccessCounter);
            this.gbxStatusParameters.Controls.Add(this.txtMbusVersion);
            this.gbxStatusParameters.Controls.Add(this.txtMbusManufacturer);
            this.gbxStatusParameters.Controls.Add(this.lblSerialNumber);
            this.gbxStatusParameters.Controls.Add(this.lblMbusAccessCounter);
            this.gbxStatusParameters.Controls.Add(this.lblMbusVersion);
            this.gbxStatusParameters.Controls.Add(this.lblMbusManufacturer);
            this.gbxStatusParameters.Controls.Add(this.lblStatusManipulation);
            this.gbxStatusParameters.Location = new System.Drawing.Point(20, 17);
            this.gbxStatusParameters.Name = "gbxStatusParameters";
            this.gbxStatusParameters.Size = new System.Drawing.Size(247, 390);
            this.gbxStatusParameters.TabIndex = 0;
            this.gbxStatusParameters.TabStop = false;
            this.gbxStatusParameters.Text = "Status";
            // 
            // lblWriteProtection
            // 
            this.lblWriteProtection.AutoSize = true;
            this.lblWriteProtection.Location = new System.Drawing.Point(17, 371);
            this.lblWriteProtection.Name = "lblWriteProtection";
            this.lblWriteProtection.Size = new System.Drawing.Size(77, 13);
            this.lblWriteProtection.TabIndex = 8;
            this.lblWriteProtection.Text = "Schreibschutz:";
            // 
            // lblStatusBattery
            // 
            this.lblStatusBattery.AutoSize = true;
            this.lblStatusBattery.Location = new System.Drawing.Point(17, 358);
            this.lblStatusBattery.Name = "lblStatusBattery";
            this.lblStatusBattery.Size = new System.Drawing.Size(46, 13);
            this.lblStatusBattery.TabIndex = 8;
            this.lblStatusBattery.Text = "Batterie:";
            // 
            // lblStatusDeviceError
            // 
            this.lblStatusDeviceError.AutoSize = true;
            this.lblStatusDeviceError.Location = new System.Drawing.Point(17, 345);
            this.lblStatusDeviceError.Name = "lblStatusDeviceError";
            this.lblStatusDeviceError.Size = new System.Drawing.Size(71, 13);
            this.lblStatusDeviceError.TabIndex = 8;
            this.lblStatusDeviceError.Text = "Gerätefehler::";
            // 
            // pcbStatusInfoFlashError
            // 
            this.pcbStatusInfoFlashError.Image = global::aquadataPlugin.Properties.Resources.grey_checkbox_unchecked;
            this.pcbStatusInfoFlashError.Location = new System.Drawing.Point(167, 319);
            this.pcbStatusInfoFlashError.Name = "pcbStatusInfoFlashError";
            this.pcbStatusInfoFlashError.Size = new System.Drawing.Size(11, 11);
            this.pcbStatusInfoFlashError.TabIndex = 9;
            this.pcbStatusInfoFlashError.TabStop = false;
            this.pcbStatusInfoFlashError.MouseEnter += new System.EventHandler(this.pcbStatusInfoFlashError_MouseEnter);
            this.pcbStatusInfoFlashError.MouseLeave += new System.EventHandler(this.pcbStatusInfoFlashError_MouseLeave);
            // 
            // pcbStatusManipulation
            // 
            this.pcbStatusManipulation.Image = global::aquadataPlugin.Properties.Resources.grey_checkbox_unchecked;
            this.pcbStatusManipulation.Location = new System.Drawing.Point(167, 306);
            this.pcbStatusManipulation.Name = "pcbStatusManipulation";
            this.pcbStatusManipulation.Size = new System.Drawing.Size(11, 11);
            this.pcbStatusManipulation.TabIndex = 9;
            this.pcbStatusManipulation.TabStop = false;
            this.pcbStatusManipulation.MouseEnter += new System.EventHandler(this.pcbStatusManipulation_MouseEnter);
            this.pcbStatusManipulation.MouseLeave += new System.EventHandler(this.pcbStatusManipulation_MouseLeave);
            // 
            // pcbStatusCommunicationError
            // 
            this.pcbStatusCommunicationError.Image = global::aquadataPlugin.Properties.Resources.grey_checkbox_unchecked;
            this.pcbStatusCommunicationError.Location = new System.Drawing.Point(167, 332);
            this.pcbStatusCommunicationError.Name = "pcbStatusCommunicationError";
            this.pcbStatusCommunicationError.Size = new System.Drawing.Size(11, 11);
            this.pcbStatusCommunicationError.TabIndex = 9;
            this.pcbStatusCommunicationError.TabStop = false;
            this.pcbStatusCommunicationError.MouseEnter += new System.EventHandler(this.pcbStatusCommunicationError_MouseEnter);
            this.pcbStatusCommunicationError.MouseLeave += new System.EventHandler(this.pcbStatusCommunicationError_MouseLeave);
            // 
            // pcbWriteProtection
            // 
            this.pcbWriteProtection.Image = global::aquadataPlugin.Properties.Resources.grey_checkbox_unchecked;
            this.pcbWriteProtection.Location = new System.Drawing.Point(167, 371);
            this.pcbWriteProtection.Name = "pcbWriteProtection";
            this.pcbWriteProtection.Size = new System.Drawing.Size(11, 11);
            this.pcbWriteProtection.TabIndex = 9;
            this.pcbWriteProtection.TabStop = false;
            this.pcbWriteProtection.MouseEnter += new System.EventHandler(this.pcbStatusBattery_MouseEnter);
            this.pcbWriteProtection.MouseLeave += new System.EventHandler(this.pcbStatusBattery_MouseLeave);
            // 
            // pcbStatusDeviceError
            // 
            this.pcbStatusDeviceError.Image = global::aquadataPlugin.Properties.Resources.grey_checkbox_unchecked;
            this.pcbStatusDeviceError.Location = new System.Drawing.Point(167, 345);
            this.pcbStatusDeviceError.Name = "pcbStatusDeviceError";
            this.pcbStatusDeviceError.Size = new System.Drawing.Size(11, 11);
            this.pcbStatusDeviceError.TabIndex = 9;
            this.pcbStatusDeviceError.TabStop = false;
            this.pcbStatusDeviceError.MouseEnter += new System.EventHandler(this.pcbStatusDeviceError_MouseEnter);
            this.pcbStatusDeviceError.MouseLeave += new System.EventHandler(this.pcbStatusDeviceError_MouseLeave);
            // 
            // pcbStatusBattery
            // 
            this.pcbStatusBattery.Image = global::aquadataPlugin.Properties.Resources.grey_checkbox_unchecked;
            this.pcbStatusBattery.Location = new System.Drawing.Point(167, 358);
            this.pcbStatusBattery.Name = "pcbStatusBattery";
            this.pcbStatusBattery.Size = new System.Drawing.Size(11, 11);
            this.pcbStatusBattery.TabIndex = 9;
            this.pcbStatusBattery.TabStop = false;
            this.pcbStatusBattery.MouseEnter += new System.EventHandler(this.pcbStatusBattery_MouseEnter);
            this.pcbStatusBattery.MouseLeave += new System.EventHandler(this.pcbStatusBattery_MouseLeave);
            // 
            // lblStatusCommunicationError
            // 
            this.lblStatusCommunicationError.AutoSize = true;
            this.lblStatusCommunicationError.Location = new System.Drawing.Point(17, 332);
            this.lblStatusCommunicationError.Name = "lblStatusCommunicationError";
            this.lblStatusCommunicationError.Size = new System.Drawing.Size(113, 13);
            this.lblStatusCommunicationError.TabIndex = 8;
            this.lblStatusCommunicationError.Text = "Kommunikationsfehler:";
            // 
            // lblStatusInfoFlashError
            // 
            this.lblStatusInfoFlashError.AutoSize = true;
            this.lblStatusInfoFlashError.Location = new System.Drawing.Point(17, 319);
            this.lblStatusInfoFlashError.Name = "lblStatusInfoFlashError";
            this.lblStatusInfoFlashError.Size = new System.Drawing.Size(97, 13);
            this.lblStatusInfoFlashError.TabIndex = 8;
            this.lblStatusInfoFlashError.Text = "Info FLASH Fehler:";
            // 
            // lblStatusByte
            // 
            this.lblStatusByte.AutoSize = true;
            this.lblStatusByte.Location = new System.Drawing.Point(17, 281);
            this.lblStatusByte.Name = "lblStatusByte";
            this.lblStatusByte.Size = new System.Drawing.Size(60, 13);
            this.lblStatusByte.TabIndex = 7;
            this.lblStatusByte.Text = "Statusbyte:";
            // 
            // lblLastDueDayValue
            // 
            this.lblLastDueDayValue.AutoSize = true;
            this.lblLastDueDayValue.Location = new System.Drawing.Point(17, 213);
            this.lblLastDueDayValue.Name = "lblLastDueDayValue";
            this.lblLastDueDayValue.Size = new System.Drawing.Size(66, 13);
            this.lblLastDueDayValue.TabIndex = 7;
            this.lblLastDueDayValue.Text = "Zählerstand:";
            // 
            // lblLastDueDay
            // 
            this.lblLastDueDay.AutoSize = true;
            this.lblLastDueDay.Location = new System.Drawing.Point(17, 190);
            this.lblLastDueDay.Name = "lblLastDueDay";
            this.lblLastDueDay.Size = new System.Drawing.Size(84, 13);
            this.lblLastDueDay.TabIndex = 7;
            this.lblLastDueDay.Text = "Letzter Stichtag:";
            // 
            // lblTitleErrorStatus
            // 
            this.lblTitleErrorStatus.AutoSize = true;
            this.lblTitleErrorStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitleErrorStatus.Location = new System.Drawing.Point(14, 255);
            this.lblTitleErrorStatus.Name = "lblTitleErrorStatus";
            this.lblTitleErrorStatus.Size = new System.Drawing.Size(76, 13);
            this.lblTitleErrorStatus.TabIndex = 6;
            this.lblTitleErrorStatus.Text = "Fehlerstatus";
            // 
            // lblDueDayStatus
            // 
            this.lblDueDayStatus.AutoSize = true;
            this.lblDueDayStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDueDayStatus.Location = new System.Drawing.Point(14, 162);
            this.lblDueDayStatus.Name = "lblDueDayStatus";
            this.lblDueDayStatus.Size = new System.Drawing.Size(80, 13);
            this.lblDueDayStatus.TabIndex = 6;
            this.lblDueDayStatus.Text = "Loggerstatus";
            // 
            // lblTitleDeviceStatus
            // 
            this.lblTitleDeviceStatus.AutoSize = true;
            this.lblTitleDeviceStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitleDeviceStatus.Location = new System.Drawing.Point(14, 25);
            this.lblTitleDeviceStatus.Name = "lblTitleDeviceStatus";
            this.lblTitleDeviceStatus.Size = new System.Drawing.Size(125, 13);
            this.lblTitleDeviceStatus.TabIndex = 0;
            this.lblTitleDeviceStatus.Text = "Geräteeigenschaften";
            // 
            // txtStatusByte
            // 
            this.txtStatusByte.Location = new System.Drawing.Point(125, 277);
            this.txtStatusByte.Name = "txtStatusByte";
            this.txtStatusByte.ReadOnly = true;
            this.txtStatusByte.Size = new System.Drawing.Size(100, 20);
            this.txtStatusByte.TabIndex = 6;
            this.txtStatusByte.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtLastDueDayValue
            // 
            this.txtLastDueDayValue.Location = new System.Drawing.Point(125, 213);
            this.txtLastDueDayValue.Name = "txtLastDueDayValue";
            this.txtLastDueDayValue.ReadOnly = true;
            this.txtLastDueDayValue.Size = new System.Drawing.Size(100, 20);
            this.txtLastDueDayValue.TabIndex = 5;
            this.txtLastDueDayValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtFabricationNumber
            // 
            this.txtFabricationNumber.Location = new System.Drawing.Point(125, 43);
            this.txtFabricationNumber.Name = "txtFabricationNumber";
            this.txtFabricationNumber.ReadOnly = true;
            this.txtFabricationNumber.ShortcutsEnabled = false;
            this.txtFabricationNumber.Size = new System.Drawing.Size(100, 20);
            this.txtFabricationNumber.TabIndex = 0;
            this.txtFabricationNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtFabricationNumber, "Die Seriennummer ist die pro Gerät eindeutige Kennungsnummer des Herstellers.");
            // 
            // txtLastDueDay
            // 
            this.txtLastDueDay.Location = new System.Drawing.Point(125, 187);
            this.txtLastDueDay.Name = "txtLastDueDay";
            this.txtLastDueDay.ReadOnly = true;
            this.txtLastDueDay.Size = new System.Drawing.Size(100, 20);
            this.txtLastDueDay.TabIndex = 4;
            this.txtLastDueDay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtMbusAccessCounter
            // 
            this.txtMbusAccessCounter.Location = new System.Drawing.Point(125, 120);
            this.txtMbusAccessCounter.Name = "txtMbusAccessCounter";
            this.txtMbusAccessCounter.ReadOnly = true;
            this.txtMbusAccessCounter.Size = new System.Drawing.Size(100, 20);
            this.txtMbusAccessCounter.TabIndex = 3;
            this.txtMbusAccessCounter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtMbusVersion
            // 
            this.txtMbusVersion.Location = new System.Drawing.Point(125, 94);
            this.txtMbusVersion.Name = "txtMbusVersion";
            this.txtMbusVersion.ReadOnly = true;
            this.txtMbusVersion.Size = new System.Drawing.Size(100, 20);
            this.txtMbusVersion.TabIndex = 2;
            this.txtMbusVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtMbusManufacturer
            // 
            this.txtMbusManufacturer.Location = new System.Drawing.Point(125, 69);
            this.txtMbusManufacturer.Name = "txtMbusManufacturer";
            this.txtMbusManufacturer.ReadOnly = true;
            this.txtMbusManufacturer.Size = new System.Drawing.Size(100, 20);
            this.txtMbusManufacturer.TabIndex = 1;
            this.txtMbusManufacturer.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtMbusManufacturer, "Die Kennung des Herstellers (AMT=Dradatia).");
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.Location = new System.Drawing.Point(17, 46);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(77, 13);
            this.lblSerialNumber.TabIndex = 3;
            this.lblSerialNumber.Text = "Seriennummer:";
            this.totAquadata.SetToolTip(this.lblSerialNumber, "Die Seriennummer ist die pro Gerät eindeutige Kennungsnummer des Herstellers.");
            // 
            // lblMbusAccessCounter
            // 
            this.lblMbusAccessCounter.AutoSize = true;
            this.lblMbusAccessCounter.Location = new System.Drawing.Point(17, 123);
            this.lblMbusAccessCounter.Name = "lblMbusAccessCounter";
            this.lblMbusAccessCounter.Size = new System.Drawing.Size(81, 13);
            this.lblMbusAccessCounter.TabIndex = 3;
            this.lblMbusAccessCounter.Text = "Anzahl Zugriffe:";
            // 
            // lblMbusVersion
            // 
            this.lblMbusVersion.AutoSize = true;
            this.lblMbusVersion.Location = new System.Drawing.Point(17, 97);
            this.lblMbusVersion.Name = "lblMbusVersion";
            this.lblMbusVersion.Size = new System.Drawing.Size(45, 13);
            this.lblMbusVersion.TabIndex = 3;
            this.lblMbusVersion.Text = "Version:";
            // 
            // lblMbusManufacturer
            // 
            this.lblMbusManufacturer.AutoSize = true;
            this.lblMbusManufacturer.Location = new System.Drawing.Point(17, 72);
            this.lblMbusManufacturer.Name = "lblMbusManufacturer";
            this.lblMbusManufacturer.Size = new System.Drawing.Size(96, 13);
            this.lblMbusManufacturer.TabIndex = 3;
            this.lblMbusManufacturer.Text = "Herstellerkennung:";
            this.totAquadata.SetToolTip(this.lblMbusManufacturer, "Die Kennung des Herstellers (AMT=Dradatia).");
            // 
            // lblStatusManipulation
            // 
            this.lblStatusManipulation.AutoSize = true;
            this.lblStatusManipulation.Location = new System.Drawing.Point(17, 306);
            this.lblStatusManipulation.Name = "lblStatusManipulation";
            this.lblStatusManipulation.Size = new System.Drawing.Size(70, 13);
            this.lblStatusManipulation.TabIndex = 8;
            this.lblStatusManipulation.Text = "Manipulation:";
            // 
            // lblDeviceTime
            // 
            this.lblDeviceTime.AutoSize = true;
            this.lblDeviceTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceTime.Location = new System.Drawing.Point(14, 25);
            this.lblDeviceTime.Name = "lblDeviceTime";
            this.lblDeviceTime.Size = new System.Drawing.Size(65, 13);
            this.lblDeviceTime.TabIndex = 6;
            this.lblDeviceTime.Text = "Gerätezeit";
            // 
            // gbxDeviceTime
            // 
            this.gbxDeviceTime.Controls.Add(this.btnParametrizeSystemtime);
            this.gbxDeviceTime.Controls.Add(this.lblDeviceTime);
            this.gbxDeviceTime.Controls.Add(this.lblDeviationSystemTime);
            this.gbxDeviceTime.Controls.Add(this.txtDeviceTime);
            this.gbxDeviceTime.Controls.Add(this.txtDeviceTimeDeviation);
            this.gbxDeviceTime.Location = new System.Drawing.Point(527, 17);
            this.gbxDeviceTime.Name = "gbxDeviceTime";
            this.gbxDeviceTime.Size = new System.Drawing.Size(247, 160);
            this.gbxDeviceTime.TabIndex = 2;
            this.gbxDeviceTime.TabStop = false;
            this.gbxDeviceTime.Text = "Gerätezeit";
            // 
            // btnParametrizeSystemtime
            // 
            this.btnParametrizeSystemtime.Location = new System.Drawing.Point(17, 119);
            this.btnParametrizeSystemtime.Name = "btnParametrizeSystemtime";
            this.btnParametrizeSystemtime.Size = new System.Drawing.Size(205, 23);
            this.btnParametrizeSystemtime.TabIndex = 16;
            this.btnParametrizeSystemtime.Text = "Systemzeit parametrieren!";
            this.btnParametrizeSystemtime.UseVisualStyleBackColor = true;
            this.btnParametrizeSystemtime.Click += new System.EventHandler(this.btnParametrizeSystemtime_Click);
            // 
            // lblDeviationSystemTime
            // 
            this.lblDeviationSystemTime.Location = new System.Drawing.Point(14, 56);
            this.lblDeviationSystemTime.Name = "lblDeviationSystemTime";
            this.lblDeviationSystemTime.Size = new System.Drawing.Size(84, 29);
            this.lblDeviationSystemTime.TabIndex = 7;
            this.lblDeviationSystemTime.Text = "Abweichung von Systemzeit:";
            // 
            // txtDeviceTime
            // 
            this.txtDeviceTime.Location = new System.Drawing.Point(112, 43);
            this.txtDeviceTime.Name = "txtDeviceTime";
            this.txtDeviceTime.ReadOnly = true;
            this.txtDeviceTime.Size = new System.Drawing.Size(110, 20);
            this.txtDeviceTime.TabIndex = 14;
            this.txtDeviceTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtDeviceTime, "Zeigt die Aquadata Gerätezeit zum Zeitpunkt der Auslesung an.");
            // 
            // txtDeviceTimeDeviation
            // 
            this.txtDeviceTimeDeviation.Location = new System.Drawing.Point(112, 69);
            this.txtDeviceTimeDeviation.Name = "txtDeviceTimeDeviation";
            this.txtDeviceTimeDeviation.ReadOnly = true;
            this.txtDeviceTimeDeviation.Size = new System.Drawing.Size(110, 20);
            this.txtDeviceTimeDeviation.TabIndex = 15;
            this.txtDeviceTimeDeviation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totAquadata.SetToolTip(this.txtDeviceTimeDeviation, "Zeigt die Differenz zwischen Aquadata und Systemzeit an.");
            // 
            // totAquadata
            // 
            this.totAquadata.AutomaticDelay = 0;
            this.totAquadata.AutoPopDelay = 100000;
            this.totAquadata.InitialDelay = 0;
            this.totAquadata.ReshowDelay = 0;
            // 
            // lsvVorwerte
            // 
            this.lsvVorwerte.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lsvVorwerte.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colIndex,
            this.colTimestamp,
            this.colValue,
            this.colUnit});
            this.lsvVorwerte.FullRowSelect = true;
            this.lsvVorwerte.Location = new System.Drawing.Point(527, 187);
            this.lsvVorwerte.Name = "lsvVorwerte";
            this.lsvVorwerte.Scrollable = false;
            this.lsvVorwerte.ShowGroups = false;
            this.lsvVorwerte.Size = new System.Drawing.Size(247, 188);
            this.lsvVorwerte.TabIndex = 19;
            this.lsvVorwerte.UseCompatibleStateImageBehavior = false;
            this.lsvVorwerte.View = System.Windows.Forms.View.Details;
            // 
            // colIndex
            // 
            this.colIndex.Text = "Index";
            this.colIndex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colIndex.Width = 40;
            // 
            // colTimestamp
            // 
            this.colTimestamp.Text = "Zeitstempel";
            this.colTimestamp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colTimestamp.Width = 70;
            // 
            // colValue
            // 
            this.colValue.Text = "Zählerstand";
            this.colValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colValue.Width = 73;
            // 
            // colUnit
            // 
            this.colUnit.Text = "Einheit";
            // 
            // saveExportFileDialog
            // 
            this.saveExportFileDialog.DefaultExt = "txt";
            // 
            // aquadata
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lsvVorwerte);
            this.Controls.Add(this.gbxDeviceTime);
            this.Controls.Add(this.gbxStatusParameters);
            this.Controls.Add(this.gbxWritableParameters);
            this.Controls.Add(this.btnReadParameters);
            this.MinimumSize = new System.Drawing.Size(800, 425);
            this.Name = "aquadata";
            this.Size = new System.Drawing.Size(800, 425);
            this.gbxWritableParameters.ResumeLayout(false);
            this.gbxWritableParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingMediumList)).EndInit();
            this.gbxStatusParameters.ResumeLayout(false);
            this.gbxStatusParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusInfoFlashError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusManipulation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusCommunicationError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbWriteProtection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusDeviceError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStatusBattery)).EndInit();
            this.gbxDeviceTime.ResumeLayout(false);
            this.gbxDeviceTime.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Shared LostFocus handler for the editable fields.
        /// </summary>
        private void Control_LostFocus(object sender, EventArgs e)
        {
            // The cast yields null for a sender that is not a control, and nothing happens in that
            // case.
            var myControl = sender as Control;
            // Hides the tooltip only for a real control.
            if (myControl != null)
            {
                // Hides the tooltip opened in Control_GotFocus.
                totAquadata.Hide(myControl);
            }
        }

        /// <summary>
        /// Shared GotFocus handler for the editable fields and the lock button. It makes each
        /// field's tooltip appear on keyboard focus, not only on hover.
        /// </summary>
        private void Control_GotFocus(object sender, EventArgs e)
        {
            // The cast yields null for a sender that is not a control, and nothing happens in that
            // case.
            var myControl = sender as Control;
            // Shows the tooltip only for a real control. GetToolTip returns the text set last,
            // which is the localized one after updateCultureDependendElements.
            if (myControl != null)
            {
                // Shows the control's tooltip right below it when it gains focus.
                // Control_LostFocus hides it again.
                totAquadata.Show(totAquadata.GetToolTip(myControl), myControl, 10, myControl.Height);
            }
        }
        #endregion
    }
}
