/*
 * Lets the user collect macro files into a checked list and run them one after another, showing
 * each one's outcome in the list. Files chosen in the file explorer become rows holding a running
 * id, the path and an empty result cell. Start passes each checked row's path and the timeout to
 * the page handler. While a macro runs, a progress bar sits in the third column; afterwards a
 * result image replaces it. Errors are stored under the row id, and double-clicking a row shows
 * them in a PageMakroError dialog. The PageHandler property must be set before Start is clicked,
 * because the handler is used without a check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MatrixAdministrator;
using GUIControls;

namespace VELNEFENMaster
{
    public class PageMacroList : Form
    {
        // Private member
		private IContainer components;
		private FileExplorer fepMacroFileExplorer;
		private Button btnClose;
		private Button btnStart;
        private SplitContainer spcExplorerListContainer;
        private ListViewEx lvePageMacro;
        /// <summary>
        /// Errors from the last run, keyed by the row id in column 0. Only macros that returned at
        /// least one error get an entry, and the map is cleared on each Start.
        /// </summary>
        private Dictionary<int, List<CommunicationErrorArgument>> _arlPageMacroErrors;
        private PageHandler _pghPageHandler;
        private Label lblTimeoutDescription;
        private Splitter sptSplitter;
        private NumericUpDown nudTimeout;
        /// <summary>
        /// Id for the next row added from the explorer. It only grows, so ids stay unique after
        /// deletions. For example, adding three files gives 0, 1 and 2; deleting 1 and adding
        /// another gives 3.
        /// </summary>
        private int _intUniqueIdentifier;
        /// <summary>
        /// Result images embedded during the last run, kept so the next Start can remove them from
        /// the list.
        /// </summary>
        private List<Control> _arlMacroResultImage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.btnStart = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.spcExplorerListContainer = new System.Windows.Forms.SplitContainer();
            this.sptSplitter = new System.Windows.Forms.Splitter();
            this.fepMacroFileExplorer = new GUIControls.FileExplorer();
            this.lvePageMacro = new GUIControls.ListViewEx();
            this.lblTimeoutDescription = new System.Windows.Forms.Label();
            this.nudTimeout = new System.Windows.Forms.NumericUpDown();
            this.spcExplorerListContainer.Panel1.SuspendLayout();
            this.spcExplorerListContainer.Panel2.SuspendLayout();
            this.spcExplorerListContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(647, 525);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(96, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "btnStart";
            this.btnStart.Click += new System.EventHandler(btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(10, 525);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(96, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "btnClose";
            // 
            // spcExplorerListContainer
            // 
            this.spcExplorerListContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.spcExplorerListContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.spcExplorerListContainer.Location = new System.Drawing.Point(10, 12);
            this.spcExplorerListContainer.Name = "spcExplorerListContainer";
            this.spcExplorerListContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spcExplorerListContainer.Panel1
            // 
            this.spcExplorerListContainer.Panel1.Controls.Add(this.sptSplitter);
            this.spcExplorerListContainer.Panel1.Controls.Add(this.fepMacroFileExplorer);
            // 
            // spcExplorerListContainer.Panel2
            // 
            this.spcExplorerListContainer.Panel2.Controls.Add(this.lvePageMacro);
            this.spcExplorerListContainer.Size = new System.Drawing.Size(733, 507);
            this.spcExplorerListContainer.SplitterDistance = 252;
            this.spcExplorerListContainer.TabIndex = 4;
            // 
            // sptSplitter
            // 
            this.sptSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sptSplitter.Location = new System.Drawing.Point(0, 245);
            this.sptSplitter.Name = "sptSplitter";
            this.sptSplitter.Size = new System.Drawing.Size(729, 3);
            this.sptSplitter.TabIndex = 4;
            this.sptSplitter.TabStop = false;
            // 
            // fepMacroFileExplorer
            // 
            this.fepMacroFileExplorer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fepMacroFileExplorer.Cursor = System.Windows.Forms.Cursors.Default;
            this.fepMacroFileExplorer.Location = new System.Drawing.Point(3, 3);
            this.fepMacroFileExplorer.Name = "fepMacroFileExplorer";
            this.fepMacroFileExplorer.Size = new System.Drawing.Size(723, 242);
            this.fepMacroFileExplorer.TabIndex = 3;
            this.fepMacroFileExplorer.AddPageMacroFile += new GUIControls.AddPageMacroFileHandle(fepMacroFileExplorer_AddPageMacroFile);
            // 
            // lvePageMacro
            // 
            this.lvePageMacro.AllowDrop = true;
            this.lvePageMacro.CheckBoxes = true;
            this.lvePageMacro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvePageMacro.FullRowSelect = true;
            this.lvePageMacro.GridLines = true;
            this.lvePageMacro.Location = new System.Drawing.Point(0, 0);
            this.lvePageMacro.MultiSelect = false;
            this.lvePageMacro.Name = "lvePageMacro";
            this.lvePageMacro.Size = new System.Drawing.Size(729, 247);
            this.lvePageMacro.TabIndex = 2;
            this.lvePageMacro.UseCompatibleStateImageBehavior = false;
            this.lvePageMacro.View = System.Windows.Forms.View.Details;
            this.lvePageMacro.DoubleClick += new System.EventHandler(lviListMacro_DoubleClick);
            this.lvePageMacro.KeyDown += new KeyEventHandler(lviListMacro_KeyDown);
            // 
            // lblTimeoutDescription
            // 
            this.lblTimeoutDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTimeoutDescription.Location = new System.Drawing.Point(112, 525);
            this.lblTimeoutDescription.Name = "lblTimeoutDescription";
            this.lblTimeoutDescription.Size = new System.Drawing.Size(443, 23);
            this.lblTimeoutDescription.TabIndex = 7;
            this.lblTimeoutDescription.Text = "lblTimeoutDescription";
            this.lblTimeoutDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudTimeout
            // 
            this.nudTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nudTimeout.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudTimeout.Location = new System.Drawing.Point(561, 528);
            this.nudTimeout.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.nudTimeout.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new System.Drawing.Size(80, 20);
            this.nudTimeout.TabIndex = 8;
            this.nudTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudTimeout.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // PageMacroList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(754, 560);
            this.Controls.Add(this.nudTimeout);
            this.Controls.Add(this.lblTimeoutDescription);
            this.Controls.Add(this.spcExplorerListContainer);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PageMacroList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.spcExplorerListContainer.Panel1.ResumeLayout(false);
            this.spcExplorerListContainer.Panel2.ResumeLayout(false);
            this.spcExplorerListContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.ResumeLayout(false);

        }

        public PageMacroList()
        {
            InitializeComponent();
            _arlPageMacroErrors = new Dictionary<Int32, List<CommunicationErrorArgument>>(10);
            _arlMacroResultImage = new List<Control>(10);

            GalvoRix.ResourceFormatter objLanguage = GalvoRix.ResourceFormatter.CreateInstance();

            this.Text = objLanguage.getString("pagemacrolisttitel");
            btnClose.Text = objLanguage.getString("close");
            btnStart.Text = objLanguage.getString("start");
            lblTimeoutDescription.Text = objLanguage.getString("timeoutdescription");

            // Set format for macro listview
            ColumnHeader chaExecute = new ColumnHeader();
            ColumnHeader chaFileName = new ColumnHeader();
            ColumnHeader chaError = new ColumnHeader();
            
            // Column order matters elsewhere: SubItems[0] holds the row id, SubItems[1] the file
            // path, and column index 2 receives the embedded progress bar and result image.
            lvePageMacro.Columns.AddRange(new ColumnHeader[] { chaExecute, chaFileName, chaError });

            chaExecute.Text = objLanguage.getString("execute");
            chaExecute.Width = 70;
            chaExecute.TextAlign = HorizontalAlignment.Center;

            chaFileName.Text = objLanguage.getString("filename");
            chaFileName.Width = 500;
            chaFileName.TextAlign = HorizontalAlignment.Left;

            chaError.Text = objLanguage.getString("error");
            chaError.Width = 70;
            chaError.TextAlign = HorizontalAlignment.Center;

            _intUniqueIdentifier = 0;

        }

        #region Properties

        /// <summary>
        /// Write-only; btnStart_Click calls executeMacro on this handler for every checked row.
        /// </summary>
        public PageHandler PageHandler
        {
            set { this._pghPageHandler = value; }
        }

        #endregion

        #region Events

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Used only if reading the numeric control throws; otherwise the value lies in its
            // range of 10 to 5000, default 50.
            Int32 intTimeout = 300;
            List<CommunicationErrorArgument> arlPageMacorErrors = null;
            ProgressBar prbMarcoStatus;
            MacroResult macResult;

            // Get Timeout
            try { intTimeout = (Int32)nudTimeout.Value; }
            catch (Exception) { }

            // Delete the old Macro Image
            foreach (Control cteMacroImage in _arlMacroResultImage)
            {
                // A failed removal is ignored so the remaining images are still cleared.
                try { lvePageMacro.RemoveEmbeddedControl(cteMacroImage); }
                catch (Exception) { }
            }

            _arlMacroResultImage.Clear();
            lvePageMacro.Refresh();

            // Delete all old Errors
            _arlPageMacroErrors.Clear();
            
            // Go thru the list and execute the macros
            prbMarcoStatus = null;
            macResult = null;
            // Macros run synchronously on the UI thread in list order. The Refresh calls repaint
            // the list between steps, since no paint messages are handled while the loop runs.
            for(Int32 i=0; i < lvePageMacro.Items.Count; i++)
            {
                if (lvePageMacro.Items[i].Checked)
                {
                    prbMarcoStatus = new ProgressBar();
                    lvePageMacro.AddEmbeddedControl(prbMarcoStatus, 2, i);
                    lvePageMacro.Refresh();
                    // The path comes from column 1. The progress bar is handed to the handler and
                    // removed as soon as the call returns.
                    arlPageMacorErrors = _pghPageHandler.executeMacro(lvePageMacro.Items[i].SubItems[1].Text, intTimeout, prbMarcoStatus);
                    lvePageMacro.RemoveEmbeddedControl(prbMarcoStatus);

                    // Make Result Control
                    macResult = new MacroResult();
                    // A non-empty error list gives the Denied image and stores the errors under
                    // the row id; an empty one gives Ready. Ids are unique and the map was cleared
                    // above, so Add never meets a duplicate key.
                    if (arlPageMacorErrors.Count != 0)
                    {                      
                        macResult.DisplayImage = MacroResult.Graphics.Denied;
                        _arlPageMacroErrors.Add(Int32.Parse(lvePageMacro.Items[i].SubItems[0].Text), arlPageMacorErrors);
                    }
                    else
                        macResult.DisplayImage = MacroResult.Graphics.Ready;
                    macResult.Refresh();
                    
                    // Add Result 
                    _arlMacroResultImage.Add(macResult);
                    lvePageMacro.AddEmbeddedControl(macResult, 2, i);  
                    lvePageMacro.Refresh();
                }
            }
        }

        private void fepMacroFileExplorer_AddPageMacroFile(String strFilePath)
        {
            // New rows start checked, so they run on the next Start unless the user unchecks them.
            ListViewItem lviAdd = new ListViewItem(new String[] { _intUniqueIdentifier.ToString(),  strFilePath, "" });
            lviAdd.Checked = true;

            lvePageMacro.Items.Add(lviAdd);

            _intUniqueIdentifier++;
        }

        /// <summary>
        /// MultiSelect is false, so Delete removes at most the one selected row. Its stored errors
        /// stay in the map until the next Start.
        /// </summary>
        private void lviListMacro_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                foreach (ListViewItem lviSelected in lvePageMacro.SelectedItems)
                {
                    lvePageMacro.Items.Remove(lviSelected);
                }
            }
        }

        private void lviListMacro_DoubleClick(object sender, EventArgs e)
        {
            PageMakroError pmeError = null;

            try
            {
                // Titles the dialog "id - path"; with no selected row the index throws and the
                // catch below swallows it.
                pmeError = new PageMakroError(lvePageMacro.SelectedItems[0].SubItems[0].Text + " - " + lvePageMacro.SelectedItems[0].SubItems[1].Text);
                ListViewItem lviErrorItem;

                // Load the Error List
                foreach (CommunicationErrorArgument cmoError in _arlPageMacroErrors[Int32.Parse(lvePageMacro.SelectedItems[0].SubItems[0].Text)])
                {
                    lviErrorItem = new ListViewItem(new String[] { cmoError.Channel.ToString(), cmoError.Row.ToString(), cmoError.Column.ToString(), cmoError.MBusData, cmoError.ErrorNumber.ToString(), cmoError.ErrorDescription });
                    pmeError.livPageMacroError.Items.Add(lviErrorItem);
                }

                // Show Dialog
                if (pmeError.livPageMacroError.Items.Count > 0)
                    pmeError.ShowDialog();
            }
            catch (Exception) { }
            finally
            {
                // Runs on every path, including after the dialog closes or an exception, so the
                // form is always disposed.
                if (pmeError != null)
                    pmeError.Dispose();
            }
        }

        #endregion
    }

    /// <summary>
    /// Dialog that lists one macro's errors. livPageMacroError is public so the caller fills its
    /// rows. Each row must be given in the column order channel, row, column, sent data, error
    /// number, description, as lviListMacro_DoubleClick does.
    /// </summary>
    public class PageMakroError : Form
    {
        // Private member
		private IContainer components;
        public ListView livPageMacroError;
        private ColumnHeader cohChannel;
        private ColumnHeader cohColumn;
        private ColumnHeader cohRow;
        private ColumnHeader cohMBusData;
        private ColumnHeader cohErrorNumber;
        private ColumnHeader cohDescription;
        private Button btnClose;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.livPageMacroError = new System.Windows.Forms.ListView();
            this.cohChannel = new System.Windows.Forms.ColumnHeader();
            this.cohRow = new System.Windows.Forms.ColumnHeader();
            this.cohColumn = new System.Windows.Forms.ColumnHeader();
            this.cohMBusData = new System.Windows.Forms.ColumnHeader();
            this.cohErrorNumber = new System.Windows.Forms.ColumnHeader();
            this.cohDescription = new System.Windows.Forms.ColumnHeader();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // livPageMacroError
            // 
            this.livPageMacroError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.livPageMacroError.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cohChannel,
            this.cohRow,
            this.cohColumn,
            this.cohMBusData,
            this.cohErrorNumber,
            this.cohDescription});
            this.livPageMacroError.Location = new System.Drawing.Point(0, 0);
            this.livPageMacroError.Name = "livPageMacroError";
            this.livPageMacroError.Size = new System.Drawing.Size(888, 248);
            this.livPageMacroError.TabIndex = 0;
            this.livPageMacroError.UseCompatibleStateImageBehavior = false;
            this.livPageMacroError.View = System.Windows.Forms.View.Details;
            // 
            // cohRow
            // 
            this.cohRow.Width = 52;
            // 
            // cohColumn
            // 
            this.cohColumn.Width = 56;
            // 
            // cohMBusData
            // 
            this.cohMBusData.Width = 141;
            // 
            // cohErrorNumber
            // 
            this.cohErrorNumber.Width = 63;
            // 
            // cohDescription
            // 
            this.cohDescription.Width = 511;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(786, 253);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(88, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "btnClose";
            this.btnClose.Click += new System.EventHandler(btnClose_Click);
            // 
            // PageMakroError
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(888, 280);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.livPageMacroError);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PageMakroError";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);

        }

        public PageMakroError(String strPageMacroFile)
        {
            InitializeComponent();

            // The caller passes "id - path" as the window title.
            this.Text = strPageMacroFile;
            
            GalvoRix.ResourceFormatter objLanguage = GalvoRix.ResourceFormatter.CreateInstance();

            cohChannel.Text = objLanguage.getString("channel");
            cohColumn.Text = objLanguage.getString("column");
            cohRow.Text = objLanguage.getString("row");
            cohMBusData.Text = objLanguage.getString("sendetdata");
            cohErrorNumber.Text = objLanguage.getString("errorcode");
            cohDescription.Text = objLanguage.getString("errordescription");
            btnClose.Text = objLanguage.getString("close");
        }

        /// <summary>
        /// Closes only this dialog, which makes ShowDialog in the caller return.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }



    }


}
