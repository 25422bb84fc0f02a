/*
 * Lists the cultures from the resource formatter by native name and preselects the current UI
 * language. Double-clicking an entry closes the dialog with OK, just as the OK button does.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace AMBUSWinII
{
    /// <summary>
    /// Application > Language: lists the languages the string resources are provided in.
    /// </summary>
    public class LanguageForm : Form
    {
        private System.Windows.Forms.ListBox uiLanguages;
        private System.Windows.Forms.Button uiOK;
        private System.Windows.Forms.Button uiCancel;

        public LanguageForm()
        {
            InitializeComponent();

            ResourceFormatter resources = ResourceFormatter.CreateInstance();
            this.Text = resources.getString("language");
            uiLanguages.DisplayMember = "NativeName";
            foreach (CultureInfo culture in resources.getSupportedLanguages())
            {
                uiLanguages.Items.Add(culture);
                // Comparing two-letter codes lets a UI culture such as de-DE select the entry de.
                // With no match, nothing is selected.
                if (culture.TwoLetterISOLanguageName == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    uiLanguages.SelectedItem = culture;
                }
            }
        }

        /// <summary>
        /// The chosen language, a neutral culture such as "de".
        /// </summary>
        public CultureInfo ActiveCulture
        {
            // With nothing selected, this falls back to the current UI culture, which may be a
            // specific culture rather than a neutral one.
            get { return (CultureInfo)uiLanguages.SelectedItem ?? CultureInfo.CurrentUICulture; }
        }

        private void InitializeComponent()
        {
            this.uiLanguages = new System.Windows.Forms.ListBox();
            this.uiOK = new System.Windows.Forms.Button();
            this.uiCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uiLanguages
            // 
            this.uiLanguages.Location = new System.Drawing.Point(12, 12);
            this.uiLanguages.Name = "uiLanguages";
            this.uiLanguages.Size = new System.Drawing.Size(200, 95);
            this.uiLanguages.TabIndex = 0;
            this.uiLanguages.DoubleClick += new System.EventHandler(this.uiOK_Click);
            // 
            // uiOK
            // 
            this.uiOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uiOK.Location = new System.Drawing.Point(50, 116);
            this.uiOK.Name = "uiOK";
            this.uiOK.Size = new System.Drawing.Size(75, 23);
            this.uiOK.TabIndex = 1;
            this.uiOK.Text = "OK";
            // 
            // uiCancel
            // 
            this.uiCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uiCancel.Location = new System.Drawing.Point(137, 116);
            this.uiCancel.Name = "uiCancel";
            this.uiCancel.Size = new System.Drawing.Size(75, 23);
            this.uiCancel.TabIndex = 2;
            this.uiCancel.Text = "Cancel";
            // 
            // LanguageForm
            // 
            this.AcceptButton = this.uiOK;
            this.CancelButton = this.uiCancel;
            this.ClientSize = new System.Drawing.Size(224, 151);
            this.Controls.Add(this.uiCancel);
            this.Controls.Add(this.uiOK);
            this.Controls.Add(this.uiLanguages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanguageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Language";
            this.ResumeLayout(false);
        }

        private void uiOK_Click(object sender, EventArgs e)
        {
            // Closes a modally shown dialog with OK. Only the list's double-click is wired to this
            // handler.
            this.DialogResult = DialogResult.OK;
        }
    }
}
