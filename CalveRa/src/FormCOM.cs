/*
 * Shows a modal dialog for choosing a serial port, a line speed and an M-Bus addressing mode with
 * its primary or secondary address. Initialize fills the lists from the detected ports and the two
 * fixed speeds, then sets the controls from the shared Settings object. The change handlers write
 * each selection straight back into that same object through the SetConfiguration helpers, which
 * do nothing when the relevant section is null. After the dialog closes, the caller reads Port,
 * Speed, GetAddress, GetAddressing and TestCommunication to learn what was chosen and whether a
 * connection test was requested.
 */
using VelnefenLibrary;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CalveRa
{
    /// <summary>
    /// Defines a COM source device.
    /// </summary>
    public partial class FormCOM : Form
    {
        /// <summary>
        /// Settings object that the controls are loaded from and written back to as they change; it
        /// may be null, in which case the dialog still works but nothing is stored.
        /// </summary>
        private Settings Configuration;

        #region Initialisation
        /// <summary>
        /// Constructor.
        /// </summary>
        public FormCOM(Settings configuration)
        {
            this.InitializeComponent();
            // Assigned before Initialize, because Initialize reads it and the control changes it
            // makes fire handlers that write into it.
            this.Configuration = configuration;
            this.Initialize();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Starts the form.
        /// </summary>
        public void Initialize()
        {
            // Fallback when there is no COM section: port 0 only matches a port numbered 0, and
            // speed 0 matches neither speed, so the first entries get selected.
            byte port = 0;
            uint speed = 0;

            if (this.Configuration?.COM != null)
            {
                port = this.Configuration.COM.Port;
                speed = this.Configuration.COM.Speed;
            }

            this.uiPorts.Items.Clear();
            int selection = 0;
            // Under Mono the ports are /dev/tty*: the links COM<n> in the working folder are listed too.
            string[] ports = SerialPort.GetPortNames().Concat(System.IO.Directory.GetFiles(".", "COM*").Select(System.IO.Path.GetFileName).Where(name => Regex.IsMatch(name, @"^COM\d+$"))).ToArray();
            // Each name is tagged with the first run of digits in it, so COM3 and /dev/ttyS3 both
            // get 3, and the list is shown sorted by that number.
            if (ports?.Length > 0)
            {
                // retrieve the COM port numbers
                List<int> comNumbers = ports.Select(portName => int.Parse(Regex.Match(portName, @"\d+").Value)).ToList();

                // build an array of tuples containing both the COM numbers and their matching ports
                Tuple<int, string>[] portList = new Tuple<int, string>[ports.Length];
                for (int index = 0; index < ports.Length; index++)
                {
                    portList[index] = new Tuple<int, string>(comNumbers[index], ports[index]);
                }

                // sort the array in ascending order of the COM port numbers (Item1, the first part of the tuple)
                Array.Sort(portList, (x, y) => x.Item1 < y.Item1 ? -1 : 1);
                // If several entries carry the saved number, the last one wins; with no match the
                // selection stays at 0.
                for (int index = 0; index < ports.Length; index++)
                {
                    if (portList[index].Item1 == port)
                    {
                        selection = index;
                    }
                    // The Tag keeps the number as a boxed int, which the selection handler unboxes
                    // to save the port.
                    _ = this.uiPorts.Items.Add(new ListBoxItem { Text = portList[index].Item2, Tag = portList[index].Item1 });
                }

                if (ports.Length > 0)
                {
                    // Setting the index fires uiPorts_SelectedIndexChanged, so when the saved port
                    // is missing, the first listed port's number is written into
                    // Configuration.COM.Port.
                    this.uiPorts.SelectedIndex = selection;
                }
            }

            // The speeds are appended as 2400 then 9600; a saved speed that is neither leaves
            // selection at 0, which is 2400 on a list that starts empty.
            selection = 0;
            int speedTemp = 2400;
            int index1 = this.uiSpeed.Items.Add(new ListBoxItem { Text = speedTemp.ToString(), Tag = speedTemp });
            if (speed == speedTemp)
            {
                selection = index1;
            }
            speedTemp = 9600;
            int index2 = this.uiSpeed.Items.Add(new ListBoxItem { Text = speedTemp.ToString(), Tag = speedTemp });
            if (speed == speedTemp)
            {
                selection = index2;
            }

            // The radio is set before the address values because the ValueChanged handlers write a
            // value back only while its own radio is checked; setting a radio also fires its
            // CheckedChanged handler, which stores the same mode again.
            if (this.Configuration?.MBus != null)
            {
                switch (this.Configuration.MBus.Addressing)
                {
                    case MBus.EnumConnectionType.Primary:
                        this.uiAddressingPrimary.Checked = true;
                        break;
                    case MBus.EnumConnectionType.Secondary:
                        this.uiAddressingSecondary.Checked = true;
                        break;
                    case MBus.EnumConnectionType.PointToPoint:
                        this.uiAddressingPointToPoint.Checked = true;
                        break;
                    // Any other stored mode, such as Unknown, falls back to primary addressing.
                    default:
                        this.uiAddressingPrimary.Checked = true;
                        break;
                }
                // Clamped to the control's Maximum of 250, since assigning a Value outside
                // Minimum..Maximum throws; a stored 255 is shown as 250, and with primary
                // addressing active 250 is then written back.
                this.uiMBusPrimaryAddress.Value = Math.Min(this.Configuration.MBus.Primary, this.uiMBusPrimaryAddress.Maximum);
                // Clamped to 0..99999999 for the same reason; this control is disabled in the
                // layout, but its value can still be set here.
                this.uiMBusSecondaryAddress.Value = Math.Max(0, Math.Min(this.Configuration.MBus.Secondary, this.uiMBusSecondaryAddress.Maximum));
            }

            // Selecting the speed last fires uiSpeed_SelectedIndexChanged, which writes the chosen
            // speed (2400 when none matched) back to Configuration.COM.Speed.
            this.uiSpeed.SelectedIndex = selection;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the port to be used.
        /// </summary>
        public string Port => 0 <= this.uiPorts.SelectedIndex ? this.uiPorts.Items[this.uiPorts.SelectedIndex].ToString() : "";

        /// <summary>
        /// Gets the speed.
        /// </summary>
        public uint Speed => 0 <= this.uiSpeed.SelectedIndex ? Convert.ToUInt32(this.uiSpeed.Items[this.uiSpeed.SelectedIndex].ToString()) : 9600;

        /// <summary>
        /// Gets the address.
        /// </summary>
        public byte PrimaryAddress => Convert.ToByte(this.uiMBusPrimaryAddress.Value);

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public uint SecondaryAddress => Convert.ToUInt32(this.uiMBusSecondaryAddress.Value);

        /// <summary>
        /// Gets/sets if the 'Test' button is visible.
        /// </summary>
        public bool AllowTest
        {
            // The Test button sits inside the M-Bus group box and starts hidden; a caller shows it
            // by setting this to true.
            get { return this.uiTest.Visible; }
            set { this.uiTest.Visible = value; }
        }

        /// <summary>
        /// Gets if a slave should be selected.
        /// </summary>
        public bool SlaveSelect => this.uiAddressingSecondary.Checked;

        /// <summary>
        /// Each SetConfiguration helper writes one setting only when its section exists, so a
        /// missing COM or MBus section drops the change.
        /// </summary>
        private void SetConfigurationCOMPort(byte port)
        {
            if (this.Configuration?.COM != null)
            {
                this.Configuration.COM.Port = port;
            }
        }
        private void SetConfigurationCOMSpeed(uint speed)
        {
            if (this.Configuration?.COM != null)
            {
                this.Configuration.COM.Speed = speed;
            }
        }
        private void SetConfigurationAddressing(MBus.EnumConnectionType type)
        {
            if (this.Configuration?.MBus != null)
            {
                this.Configuration.MBus.Addressing = type;
            }
        }
        private void SetConfigurationAddressPrimary(decimal value)
        {
            if (this.Configuration?.MBus != null)
            {
                // The byte cast fits because the primary control's Maximum is 250.
                this.Configuration.MBus.Primary = (byte)value;
            }
        }
        private void SetConfigurationAddressSecondary(decimal value)
        {
            if (this.Configuration?.MBus != null)
            {
                // The secondary control's range of 0..99999999 fits a UInt32.
                this.Configuration.MBus.Secondary = (UInt32)value;
            }
        }

        /// <summary>
        /// Retrieves the selected address.
        /// </summary>
        public byte GetAddress()
        {
            // Maps the checked radio to the bus address: the fixed point-to-point address, the
            // primary address entered by the user, or MBus.SlaveSelectAddress for secondary
            // addressing; the secondary number itself is not returned here but read through
            // SecondaryAddress.
            byte address = 0;
            if (this.uiAddressingPointToPoint.Checked)
            {
                address = (byte)MBus.PointToPoint_Address;
            }
            else if (this.uiAddressingPrimary.Checked)
            {
                address = (byte)this.uiMBusPrimaryAddress.Value;
            }
            else
            {

                address = (byte)MBus.SlaveSelectAddress;
            }
            return address;
        }

        /// <summary>
        /// Retrieves the selected addressing type.
        /// </summary>
        public MBus.EnumConnectionType GetAddressing()
        {
            // Unknown is always replaced, because the else branch covers every other state.
            MBus.EnumConnectionType connectionType = MBus.EnumConnectionType.Unknown;
            if (this.uiAddressingPointToPoint.Checked)
            {
                connectionType = MBus.EnumConnectionType.PointToPoint;
            }
            else if (this.uiAddressingPrimary.Checked)
            {
                connectionType = MBus.EnumConnectionType.Primary;
            }
            else
            {
                connectionType = MBus.EnumConnectionType.Secondary;
            }
            return connectionType;
        }
        #endregion

        #region Events
        private void uiPorts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a port accepts the dialog at once, keeping whatever speed is
            // selected.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void uiSpeed_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a speed accepts the dialog at once in the same way.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void uiTest_Click(object sender, EventArgs e)
        {
            // Set before closing, so that a caller seeing DialogResult.OK can tell a test request
            // from a plain OK.
            this.TestCommunication = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void uiMBusPrimaryAddress_Enter(object sender, EventArgs e)
        {
            // Focusing the address box selects its mode, whose CheckedChanged handler stores that
            // mode; the value already shown is only stored on its next change.
            this.uiAddressingPrimary.Checked = true;
        }
        private void uiMBusSecondaryAddress_Enter(object sender, EventArgs e)
        {
            // Same as for the primary box; this radio and box are disabled in the layout.
            this.uiAddressingSecondary.Checked = true;
        }

        /// <summary>
        /// Gets if the testing of the communication was requested.
        /// </summary>
        public bool TestCommunication { get; private set; }

        /// <summary>
        /// Event - Occurs when the value in a COM port control is altered.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void uiPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the -1 index that a cleared or unselected list reports.
            if (0 <= this.uiPorts.SelectedIndex)
            {
                FormCOM.ListBoxItem portItem = this.uiPorts.SelectedItem as FormCOM.ListBoxItem;
                if (portItem != null)
                {
                    // Tag holds a boxed int, so it must be unboxed as int before narrowing;
                    // unboxing it directly to byte would throw.
                    this.SetConfigurationCOMPort((byte)(int)portItem.Tag);
                }
            }
        }
        /// <summary>
        /// Event - Occurs when the value in a COM speed control is altered.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void uiSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (0 <= this.uiSpeed.SelectedIndex)
            {
                FormCOM.ListBoxItem speedItem = this.uiSpeed.SelectedItem as FormCOM.ListBoxItem;
                if (speedItem != null)
                {
                    // Same unboxing as for the port: a direct uint unbox of the boxed int would
                    // throw.
                    this.SetConfigurationCOMSpeed((uint)(int)speedItem.Tag);
                }
            }
        }
        private void uiAddressingPointToPoint_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both on the radio losing its check and on gaining it; only the
            // newly checked radio writes its mode.
            if (this.uiAddressingPointToPoint.Checked)
            {
                this.SetConfigurationAddressing(MBus.EnumConnectionType.PointToPoint);
            }
        }
        private void uiAddressingPrimary_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uiAddressingPrimary.Checked)
            {
                this.SetConfigurationAddressing(MBus.EnumConnectionType.Primary);
            }
        }
        private void uiAddressingSecondary_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uiAddressingSecondary.Checked)
            {
                this.SetConfigurationAddressing(MBus.EnumConnectionType.Secondary);
            }
        }

        private void uiMBusPrimaryAddress_ValueChanged(object sender, EventArgs e)
        {
            // Values are stored only while their mode is selected, so a change made under another
            // mode leaves Configuration.MBus.Primary unchanged.
            if (this.uiAddressingPrimary.Checked)
            {
                this.SetConfigurationAddressPrimary(this.uiMBusPrimaryAddress.Value);
            }
        }

        private void uiMBusSecondaryAddress_ValueChanged(object sender, EventArgs e)
        {
            // The secondary address is stored only while secondary addressing is selected.
            if (this.uiAddressingSecondary.Checked)
            {
                this.SetConfigurationAddressSecondary(this.uiMBusSecondaryAddress.Value);
            }
        }
        #endregion

        #region UserCode
        /// <summary>
        /// A used defined object for filling one item in a ListBox.
        /// </summary>
        public class ListBoxItem
        {
            /// <summary>
            /// The text shown in the list box.
            /// </summary>
            public string Text;

            /// <summary>
            /// The associated tag.
            /// </summary>
            public object Tag;

            /// <summary>
            /// Returns the Text as the display string.
            /// </summary>
            public override string ToString()
            {
                // Text is what the ListBox displays, and the Port and Speed properties read the
                // selection back through this ToString.
                return this.Text;
            }
        }
        #endregion
    }
}
