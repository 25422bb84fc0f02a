/*
 * A small modal editor whose value box, unit and limits labels are public so the caller can fill
 * them before ShowDialog and read tbxValue afterwards. Its buttons carry DialogResult OK and
 * Cancel, and their captions come from ResourceFormatter.
 */
using GalvoRix;
using System.Windows.Forms;

namespace MyPage
{
    class NumberPageEditValue : Form
    {
        private System.ComponentModel.IContainer components;
        public TextBox tbxValue;
        public Label lblUnit;
        public Label lblLimits;
        public Button btnCancel;
        public Button btnParametrieren;

        public NumberPageEditValue(string strTitel)
        {
            InitializeComponent();
            
            ResourceFormatter irfTranslation = ResourceFormatter.CreateInstance();
            
            Text = strTitel;
            btnParametrieren.Text = irfTranslation.getString("parameterisation");
            btnCancel.Text = irfTranslation.getString("cancel");
        }

        private void EditKeyDown(object sender, KeyEventArgs e)
        {
			// Return in the value box confirms like the OK button, so the caller writes the typed
			// text.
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

        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnParametrieren = new Button();
            this.lblLimits = new Label();
            this.lblUnit = new Label();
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
            // lblLimits
            // 
            this.lblLimits.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblLimits.Location = new System.Drawing.Point(204, 8);
            this.lblLimits.Name = "lblLimits";
            this.lblLimits.Size = new System.Drawing.Size(88, 23);
            this.lblLimits.TabIndex = 9;
            this.lblLimits.Text = "von - bis";
            this.lblLimits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUnit
            // 
            this.lblUnit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblUnit.Location = new System.Drawing.Point(140, 8);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(56, 23);
            this.lblUnit.TabIndex = 8;
            this.lblUnit.Text = "Einheit";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbxValue
            // 
            this.tbxValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxValue.Location = new System.Drawing.Point(12, 8);
            this.tbxValue.MaxLength = 9;
            this.tbxValue.Name = "tbxValue";
            this.tbxValue.Size = new System.Drawing.Size(116, 20);
            this.tbxValue.TabIndex = 7;
            this.tbxValue.Text = "Wert";
            this.tbxValue.TextAlign = HorizontalAlignment.Right;
            this.tbxValue.KeyDown += new KeyEventHandler(this.EditKeyDown);
            // 
            // NumberPageEditValue
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(304, 72);
            this.Controls.Add(this.lblLimits);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.tbxValue);
            this.Controls.Add(this.btnParametrieren);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NumberPageEditValue";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.KeyDown += new KeyEventHandler(this.EditKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
