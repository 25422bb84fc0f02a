/*
 * Modal date editor whose picker is filled by the caller and read after ShowDialog returns OK.
 * Return, or the Parametrieren button, closes it with OK, and Cancel closes it with Cancel.
 */
using GalvoRix;
using System.Windows.Forms;

namespace MyPage
{
    /// <summary>
    /// Modal editor for date pages. The caller sets dtpValue and reads it after OK.
    /// </summary>
    class DatePageEditValue : Form
    {
        private System.ComponentModel.IContainer components;
        public DateTimePicker dtpValue;
        public Button btnCancel;
        public Button btnParametrieren;

        public DatePageEditValue(string strTitel)
        {
            InitializeComponent();

            // The button captions are looked up by key here, replacing the designer texts.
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
            if (e.KeyCode == Keys.Return)
            {
                // Setting DialogResult makes the caller's ShowDialog return OK, just as the
                // Parametrieren button does through its own DialogResult.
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
        /// StartPosition is Manual so that the caller's SetDesktopLocation decides where the editor
        /// opens.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnParametrieren = new Button();
            this.dtpValue = new DateTimePicker();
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
            // dtpValue
            // 
            this.dtpValue.CustomFormat = "dd.MM.yyyy HH:mm";
            this.dtpValue.Format = DateTimePickerFormat.Custom;
            this.dtpValue.Location = new System.Drawing.Point(12, 8);
            this.dtpValue.Name = "dtpValue";
            this.dtpValue.Size = new System.Drawing.Size(280, 20);
            this.dtpValue.TabIndex = 7;
            this.dtpValue.KeyDown += new KeyEventHandler(this.EditKeyDown);
            // 
            // DatePageEditValue
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(304, 72);
            this.Controls.Add(this.dtpValue);
            this.Controls.Add(this.btnParametrieren);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatePageEditValue";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.KeyDown += new KeyEventHandler(this.EditKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
