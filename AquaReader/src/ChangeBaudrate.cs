/*
 * Dialog that offers fixed baud rates from 300 to 38400 in a drop-down list and hands the choice
 * back through Baudrate. When it is shown with ShowDialog, Change or Enter closes it with
 * DialogResult.OK, and Cancel or Escape closes it with DialogResult.Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Asks for the new baud rate of the reader.
    /// </summary>
    public class ChangeBaudrate : Form
    {
        #region Controls

        private Label lblBaudrate;
        private ComboBox cbxBaudrate;
        private Button btnChange;
        private Button btnCancel;

        #endregion

        /// <summary>
        /// Gets and sets the baud rate; a rate not in the list selects nothing.
        /// </summary>
        public int Baudrate
        {
            // In DropDownList style the text is the selected item, so with nothing selected it is
            // empty and int.Parse throws.
            get { return int.Parse(cbxBaudrate.Text); }
            set { cbxBaudrate.SelectedItem = value.ToString(); }
        }

        public ChangeBaudrate()
        {
            InitializeComponent();

            ResourceFormatter formatter = ResourceFormatter.Instance;
            this.Text = formatter.getString("ChangeDaudrate");
            lblBaudrate.Text = formatter.getString("Baudrate");
            btnCancel.Text = formatter.getString("Cancel");
            btnChange.Text = formatter.getString("Change");
        }

        #region Designer

        private void InitializeComponent()
        {
            this.lblBaudrate = new Label();
            this.cbxBaudrate = new ComboBox();
            this.btnChange = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblBaudrate
            // 
            this.lblBaudrate.AutoSize = true;
            this.lblBaudrate.Location = new Point(12, 15);
            this.lblBaudrate.Name = "lblBaudrate";
            this.lblBaudrate.Size = new Size(100, 13);
            // 
            // cbxBaudrate
            // 
            this.cbxBaudrate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxBaudrate.Items.AddRange(new object[] { "300", "600", "1200", "2400", "4800", "9600", "19200", "38400" });
            this.cbxBaudrate.Location = new Point(118, 12);
            this.cbxBaudrate.Name = "cbxBaudrate";
            this.cbxBaudrate.Size = new Size(90, 21);
            this.cbxBaudrate.TabIndex = 0;
            // 
            // btnChange
            // 
            this.btnChange.DialogResult = DialogResult.OK;
            this.btnChange.Location = new Point(140, 48);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new Size(68, 23);
            this.btnChange.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(68, 23);
            this.btnCancel.TabIndex = 2;
            // 
            // ChangeBaudrate
            // 
            this.AcceptButton = this.btnChange;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(220, 83);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.cbxBaudrate);
            this.Controls.Add(this.lblBaudrate);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ChangeBaudrate";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
