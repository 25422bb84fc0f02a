using System;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace Device
{
    /// <summary>
    /// Modal window shown while a search runs; the bar moves on a timer until the search ends
    /// (stopTimer) or the user cancels (CancelSearch).
    /// </summary>
    public class SearchProgress : Form
    {
        #region Fields
            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.ProgressBar pgbSearch;
            private System.Windows.Forms.Button btnCancel;
            private System.Windows.Forms.Timer tmrProgress;
        #endregion

        public event CancelSearchHandle CancelSearch;

        #region Constructor
            public SearchProgress()
            {
                InitializeComponent();

                ResourceFormatter rm = ResourceFormatter.CreateInstance();
                this.Text = rm.getString("search");
                this.tmrProgress.Start();
            }
        #endregion

        public void stopTimer()
        {
            this.tmrProgress.Stop();
        }

        #region Events
        private void tmrProgress_Tick(object sender, EventArgs e)
        {
            // The length of a search is not known, so the bar runs round.
            this.pgbSearch.Value = (this.pgbSearch.Value + 5) % (this.pgbSearch.Maximum + 1);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelSearch != null)
            {
                CancelSearch();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The search's completed handler closes and disposes this dialog inside its own modal
            // loop and may then show a message box; under Mono that loop then never ends. A dialog
            // still shown modally is only closed here.
            if (this.Modal) return;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pgbSearch = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tmrProgress = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // pgbSearch
            // 
            this.pgbSearch.Location = new System.Drawing.Point(12, 12);
            this.pgbSearch.Maximum = 100;
            this.pgbSearch.Name = "pgbSearch";
            this.pgbSearch.Size = new System.Drawing.Size(268, 20);
            this.pgbSearch.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(200, 42);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 1;
            // There is no resource string for cancelling, so the caption is fixed.
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tmrProgress
            // 
            this.tmrProgress.Interval = 100;
            this.tmrProgress.Tick += new System.EventHandler(this.tmrProgress_Tick);
            // 
            // SearchProgress
            // 
            this.ClientSize = new System.Drawing.Size(292, 75);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pgbSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SearchProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SearchProgress";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
