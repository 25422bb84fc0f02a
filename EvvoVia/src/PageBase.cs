/*
 * Base row control for one device page: a name label, optional id and unit labels, read and write
 * buttons, and a value editor that each derived page supplies. Read and Write hand DoReadBase and
 * DoWriteBase to the shared worker; these call the derived DoRead and DoWrite and then raise
 * ReadEvent or WriteEvent. Derived pages reach the matrix through the ReadPage and WritePage
 * helpers, and ReadPage also sets btnSet and stores Locklevel, which UpdateLockStatus later
 * compares with the device's current level. On each resize the base works out the free strip
 * between the name label and the buttons and passes it to SetGeometry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRERA.MBus;

namespace EvvoVia
{
    public partial class PageBase : UserControl
    {
        /// <summary>
        /// Pixel gap between neighbouring controls in a row, used by the layout setters here and by
        /// some SetGeometry overrides.
        /// </summary>
        protected const int CTRL_DISTANCE = 2;

        private bool _updateable;
        private bool _writable;
        private bool _showUnit;
        private string _text = "";
        private string _value = "";
        private string _page = "";
        private string _id = "";

        #region Content to be set in child class
        /// <summary>
        /// Browsable(true) shows the property in the designer's property grid; the setter mirrors
        /// the text into lblName, so it becomes the row's caption.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                lblName.Text = _text;
            }
        }

        /// <summary>
        /// Null in the base, so Clear skips the background reset for pages that do not override it.
        /// </summary>
        public virtual Control MainControl { get { return null; } }

        /// <summary>
        /// The base only stores the string; derived pages override it to read and write their
        /// editor directly.
        /// </summary>
        public virtual string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Page name that derived DoRead and DoWrite pass to ReadPage and WritePage.
        /// </summary>
        public string Page
        {
            get { return _page; }
            set { _page = value; }
        }

        public bool Updateable
        {
            get { return _updateable; }
            set {
                _updateable = value;
                btnGet.Visible = _updateable;
                // With the designer positions btnGet spans 294 to 320, so a visible btnGet puts
                // btnSet at 322; when btnGet is hidden, btnSet moves into its slot at 294.
                if (value) btnSet.Left = btnGet.Right + CTRL_DISTANCE;
                else btnSet.Left = btnGet.Left;
            }
        }

        public bool Writable
        {
            get { return _writable; }
            set { 
                _writable = value;
                btnSet.Visible = _writable;
                // Called without a lock level, so overrides get the default None. The return
                // value is ignored here.
                SetWritable(value);
            }
        }

        public bool ShowUnit
        {
            get { return _showUnit; }
            set { 
                // Only the label's visibility changes here; the editor width is worked out again
                // from _showUnit at the next resize.
                _showUnit = value;
                lblUnit.Visible = _showUnit;
            }
        }

        public string ID
        {
            get { return _id; }
            set { 
                _id = value;
                lblId.Text = _id;
                // The name label's right edge stays fixed while its left edge moves. With designer
                // sizes lblName ends at 150: an empty id moves it to 0 with width 150, and a
                // non-empty id puts it at 28 + 2 = 30 with width 120.
                int xpos = lblName.Right;
                if (string.IsNullOrWhiteSpace(value))
                {
                    lblId.Visible = false;
                    lblName.Left = lblId.Left;
                }
                else
                {
                    lblId.Visible = true;
                    lblName.Left = lblId.Right + CTRL_DISTANCE;
                }
                lblName.Width = xpos - lblName.Left;
            }
        }

        /// <summary>
        /// Set only by ReadPage from the last page read successfully; before that it holds the
        /// enum's default value.
        /// </summary>
        public llLockLevel Locklevel { get; private set; }

        #endregion

        #region Content to be used in child class

        /// <summary>
        /// With full set, the unit text is cleared as well. The editor background goes back to the
        /// window colour, and then the derived OnClear resets its own content.
        /// </summary>
        public void Clear(bool full = false)
        {
            if (full)
                lblUnit.ResetText();
            if (MainControl != null)
                MainControl.BackColor = System.Drawing.SystemColors.Window;
            OnClear();
        }

        public void UpdateLockStatus(llLockLevel currentLocklevel)
        {
            // Compares enum values, so the member order of llLockLevel decides which current
            // levels may write. A page whose level is None never enables writing here.
            bool state = Locklevel != llLockLevel.None && currentLocklevel <= Locklevel;
            // The derived SetWritable may change the state, and its result, not the computed
            // value, decides whether btnSet is enabled.
            state = SetWritable(state, currentLocklevel);
            btnSet.Enabled = state;
        }


        public bool Read(bool waitCompleted = true)
        {
            // The row passes itself as the argument. The read runs to its end before Read returns,
            // so reads in a row run one after another on the worker and the result is the read's.
            return EvvoViaControl.Worker.Run((int)WorkerTasks.Read, DoReadBase, waitCompleted, this);
        }

        public bool Write(bool waitCompleted = false)
        {
            // Unlike Read, waitCompleted defaults to false here.
            return EvvoViaControl.Worker.Run((int)WorkerTasks.Write, DoWriteBase, waitCompleted, this);
        }

        /// <summary>
        /// Refreshes the button tooltips for the current language, then lets derived pages
        /// translate their own controls.
        /// </summary>
        public void cultureChanged()
        {
            toolTip.SetToolTip(btnGet, EvvoViaControl.T("TT_READ"));
            toolTip.SetToolTip(btnSet, EvvoViaControl.T("TT_WRITE"));
            OnCultureChanged();
        }

        #endregion

        #region Event
        public event EventHandler ReadEvent;
        public event EventHandler WriteEvent;

        /// <summary>
        /// Work handler for the worker. If e is null, only ReadEvent is raised; otherwise the bool
        /// from DoRead becomes e.Result and a pending cancellation marks e as cancelled. ReadEvent
        /// fires whether or not the read succeeded, and handlers receive e as the args.
        /// </summary>
        private void DoReadBase(object sender, DoWorkEventArgs e)
        {
            bool ret = DoRead();
            if (e != null)
            {
                if (sender != null && (sender as BackgroundWorker).CancellationPending) 
                    e.Cancel = true;
                e.Result = ret;
            }
            if (ReadEvent != null) ReadEvent(this, e);
        }

        private void DoWriteBase(object sender, DoWorkEventArgs e)
        {
            bool ret = DoWrite();
            if (e != null)
            {
                if (sender != null && (sender as BackgroundWorker).CancellationPending)
                    e.Cancel = true;
                e.Result = ret;
            }
            // Unlike ReadEvent, WriteEvent fires only when DoWrite reported success.
            if (ret && WriteEvent != null) WriteEvent(this, e);
        }

        #endregion

        public PageBase()
        {
            InitializeComponent();
        }

        #region Sub-Content

        //General interface

        private void btnGet_Click(object sender, EventArgs e)
        {
            Read();
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            Write();
        }

        private void PageBase_Resize(object sender, EventArgs e)
        {
            // With designer sizes, lblName ends at 150, btnGet starts at 294 and lblUnit is 40
            // wide. With the unit shown, the editor gets left 154 and width 294 - 10 - 40 - 150 =
            // 94; without it, width 294 - 6 - 150 = 138. btnGet.Left is used even when btnGet is
            // hidden, because btnSet then sits there.
            if (_showUnit)
                SetGeometry(lblName.Right + 4, btnGet.Left - 10 - lblUnit.Width - lblName.Right);
            else
                SetGeometry(lblName.Right + 4, btnGet.Left - 6 - lblName.Right);
        }

        //general interface to be override

        protected virtual bool SetWritable(bool writable, llLockLevel currentLocklevel = llLockLevel.None)
        {
            // Returns the flag unchanged. Both callers assign the result to btnSet.Enabled, so an
            // override that returns false keeps the write button disabled.
            return writable;
        }

        /// <summary>
        /// Does nothing in the base; derived pages place their editor in the strip that
        /// PageBase_Resize passes in.
        /// </summary>
        protected virtual void SetGeometry(int left, int width)
        {
        }

        //called be child class

        protected virtual void OnClear()
        {
        }

        protected virtual bool DoRead()
        {
            // A page without an override reports failure, which DoReadBase stores as e.Result
            // false.
            return false;
        }

        protected virtual bool DoWrite()
        {
            // Without an override the write fails, so WriteEvent is never raised.
            return false;
        }

        protected virtual void OnCultureChanged()
        {
        }

        //usefull functions
        protected void SetControlText(Control ctrl, string text)
        {
            // Null controls are skipped, which lets ReadPage leave its optional unit and id
            // targets unset.
            if (ctrl != null)
            {
                if (ctrl.InvokeRequired)
                {
                    // Invoke blocks the calling thread until the UI thread has applied the text.
                    ctrl.Invoke((MethodInvoker)(() => { ctrl.Text = text; }));
                }
                else
                {
                    ctrl.Text = text;
                }
            }
        }
        protected LLMatrixParser.Page ReadPage(string page)
        {
            string content;
            // Stays null if the matrix has no info for the page or the content does not parse. The
            // returned object may be a more specific page type, which callers cast.
            LLMatrixParser.Page retPage = null;
            if (EvvoViaControl.MBus.Matrix.GetInfo(page, out content))
            {
                retPage = LLMatrixParser.NewPage(content);
                if(retPage != null)
                {
                    bool state = retPage.UnLocked;
                    // The write button follows the page's unlocked flag as filtered by
                    // SetWritable, and it is set on the UI thread because this can run on the
                    // worker.
                    MethodInvoker apply = () => { btnSet.Enabled = SetWritable(state); };
                    if (btnSet.InvokeRequired) btnSet.Invoke(apply); else apply();
                    // Stored for UpdateLockStatus.
                    Locklevel = retPage.LockLevel;
                }
            }
            return retPage;
        }
        protected bool ReadPage(string page, Control ctrlValue, Control ctrlUnit = null, Control ctrlId = null)
        {
            var ret = ReadPage(page);
            if (ret != null)
            {
                SetControlText(ctrlValue, ret.sValue);
                SetControlText(ctrlUnit, ret.Unit);
                SetControlText(ctrlId, ret.Id);
                return true;
            }
            return false;
        }
        protected bool ReadPage(string page, out string value)
        {
            var ret = ReadPage(page);
            if (ret != null)
            {
                value = ret.sValue;
                return true;
            }
            // On failure the out value is the empty string, so it is always assigned.
            value = string.Empty;
            return false;
        }

        protected bool WritePage(string page, object value)
        {
            return EvvoViaControl.MBus.Matrix.SetValue(page, value);
        }
        protected bool WritePage(string page, Control ctrlValue)
        {
            // The text is read on the UI thread when needed and sent as a string; the object
            // overload passes its value on as given.
            string text = ctrlValue.InvokeRequired
                ? (string)ctrlValue.Invoke((Func<string>)(() => ctrlValue.Text))
                : ctrlValue.Text;
            return WritePage(page, text);
        }
        #endregion
    }
}
