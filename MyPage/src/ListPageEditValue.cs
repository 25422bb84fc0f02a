/*
 * A small modal dialog with two drop-downs, a text box and OK and Cancel buttons, whose fields are
 * public so the opening control can fill, hide, place and read them. The caller supplies the
 * title, and the button texts come from ResourceFormatter.
 */
using GalvoRix;
using System.Windows.Forms;

namespace MyPage
{
    /// <summary>
    /// Modal editor for the list pages (list, double list, link). The caller fills the public
    /// controls, hides the ones it does not need and reads them after OK.
    /// </summary>
    class ListPageEditValue : Form
    {
        private System.ComponentModel.IContainer components;
        public ComboBox cmbValue1;
        public ComboBox cmbValue2;
        public TextBox tbxValue;
        public Button btnCancel;
        public Button btnParametrieren;

        public ListPageEditValue(string strTitel)
        {
            InitializeComponent();

            ResourceFormatter irfTranslation = ResourceFormatter.CreateInstance();

            Text = strTitel;
            btnParametrieren.Text = irfTranslation.getString("parameterisation");
            btnCancel.Text = irfTranslation.getString("cancel");
        }

        /// <summary>
        /// Return accepts the value like the Parametrieren button.
        /// </summary>
        private void EditKeyDown(object sender, KeyEventArgs e)
        {
            // This handler is wired to both drop-downs, the text box and the form itself, so
            // Return in any of them closes the dialog with OK.
            if (e.KeyCode == Keys.Return)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// StartPosition is Manual, so a position the caller sets with SetDesktopLocation before
        /// ShowDialog is kept.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnParametrieren = new Button();
            this.cmbValue1 = new ComboBox();
            this.cmbValue2 = new ComboBox();
            this.tbxValue = new TextBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 37);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnParametrieren
            // 
            this.btnParametrieren.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnParametrieren.DialogResult = DialogResult.OK;
            this.btnParametrieren.Location = new System.Drawing.Point(192, 37);
            this.btnParametrieren.Name = "btnParametrieren";
            this.btnParametrieren.Size = new System.Drawing.Size(100, 23);
            this.btnParametrieren.TabIndex = 1;
            this.btnParametrieren.Text = "Parametrieren";
            // 
            // cmbValue1
            // 
            this.cmbValue1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbValue1.Location = new System.Drawing.Point(12, 8);
            this.cmbValue1.Name = "cmbValue1";
            this.cmbValue1.Size = new System.Drawing.Size(135, 21);
            this.cmbValue1.TabIndex = 7;
            this.cmbValue1.KeyDown += new KeyEventHandler(this.EditKeyDown);
            // 
            // cmbValue2
            // 
            this.cmbValue2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbValue2.Location = new System.Drawing.Point(157, 8);
            this.cmbValue2.Name = "cmbValue2";
            this.cmbValue2.Size = new System.Drawing.Size(135, 21);
            this.cmbValue2.TabIndex = 8;
            this.cmbValue2.KeyDown += new KeyEventHandler(this.EditKeyDown);
            // 
            // tbxValue
            // 
            this.tbxValue.Location = new System.Drawing.Point(157, 8);
            this.tbxValue.MaxLength = 8;
            this.tbxValue.Name = "tbxValue";
            this.tbxValue.Size = new System.Drawing.Size(135, 20);
            this.tbxValue.TabIndex = 9;
            this.tbxValue.Visible = false;
            this.tbxValue.KeyDown += new KeyEventHandler(this.EditKeyDown);
            // 
            // ListPageEditValue
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(304, 72);
            this.Controls.Add(this.tbxValue);
            this.Controls.Add(this.cmbValue2);
            this.Controls.Add(this.cmbValue1);
            this.Controls.Add(this.btnParametrieren);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ListPageEditValue";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.KeyDown += new KeyEventHandler(this.EditKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
