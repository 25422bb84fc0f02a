/*
 * A user control that gathers CSV export options: a field separator picked or typed in a combo
 * box, and a choice between row-based and logger formats. The constructor sets localized captions
 * and selects the first separator, after which callers read Separator and RowBasedFormat.
 */
using System;
using IData;
using System.Windows.Forms;
using GalvoRix;

namespace DataExportCSV
{
    public partial class DataExportCSV : UserControl
    {
       
        public DataExportCSV()
        {
            InitializeComponent();
            // Resource Handling
            ResourceFormatter formatter = ResourceFormatter.CreateInstance();
            this.lblSeparator.Text = formatter.getString("separator");
            this.lblFormatting.Text = formatter.getString("formatting");
            this.rdbRowBased.Text = formatter.getString("rowbasedformat");
            this.rdbLogger.Text = formatter.getString("loggerformat");  
            // Index 0 is ";", so Separator returns a semicolon until the user changes it.
            this.cmbSeparator.SelectedIndex = 0;            
        }

        public string Separator
        {
            get 
            {
                return getSeparator();
            }
        }

        public bool RowBasedFormat
        {
            set { this.rdbRowBased.Checked = value; }
            get { return this.rdbRowBased.Checked; }
        }

        private string getSeparator()
        {
            string sepchar = ";";
            // Any casing of "tab" becomes a tab character. Any other text, typed or empty, is
            // returned as it stands.
            if (this.cmbSeparator.Text.ToUpper() == "TAB")
            {
                sepchar = '\t'.ToString();
            }
            else
            {
                sepchar = this.cmbSeparator.Text;
            }
            
            return sepchar;
        }
    }
}
