/*
 * Shows the pages of one row as a vertical stack of page controls under a caption and an optional
 * channel list. setRowPageList puts pages into a position list, filling gaps with NoPage entries,
 * and subscribes to each page's write and drag-and-drop events, which are passed on unchanged as
 * PageWrite and DragAndDropPage. It also grows the channel list to the largest channel count among
 * the valid pages, then layoutPages places the controls top to bottom. The _bolUpdating flag is
 * set around every change the code makes to the channel list, so only a user's choice raises
 * ChannelChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IData;

namespace GUIControls
{
    /// <summary>
    /// Right panel: the pages of one row of the active channel, one page control under the other.
    /// List position 0 holds column 1. Rows with more than one channel offer a channel choice.
    /// </summary>
    public class RowPageViewer : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblCaption;
        private ComboBox cmbChannel;
        /// <summary>
        /// Indexed by list position; gaps are held by NoPage entries.
        /// </summary>
        private List<IPage> _arlPages = new List<IPage>();
        private int _intActiveChannel;
        // Set while the channel list is changed by code, so no ChannelChanged is raised.
        private bool _bolUpdating;

        public event PageWriteHandle PageWrite;
        public event ChannelChangedHandle ChannelChanged;
        public event DragAndDropPageHandler DragAndDropPage;

        public RowPageViewer()
        {
            InitializeComponent();
        }

        public int ActiveChannel
        {
            get { return _intActiveChannel; }
            set
            {
                _intActiveChannel = value;
                _bolUpdating = true;
                // A channel beyond the current list is stored but not selected; setRowPageList
                // selects it once enough channels are listed.
                if (value < cmbChannel.Items.Count) cmbChannel.SelectedIndex = value;
                _bolUpdating = false;
            }
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        /// <summary>
        /// Removes all page controls.
        /// </summary>
        public void clearPanel()
        {
            // Only the controls are removed; handlers added in setRowPageList stay attached to the
            // page objects.
            foreach (IPage pgePage in _arlPages)
            {
                Controls.Remove(pgePage.Control);
            }
            _arlPages.Clear();
        }

        /// <summary>
        /// Removes the channel choice.
        /// </summary>
        public void clearChannel()
        {
            _bolUpdating = true;
            cmbChannel.Items.Clear();
            cmbChannel.Visible = false;
            _bolUpdating = false;
        }

        /// <summary>
        /// Puts the pages at the list positions from intStartPosition on, replacing what stood
        /// there (a read-back after a write replaces only the pages read again).
        /// </summary>
        public void setRowPageList(List<IPage> arlPages, int intStartPosition)
        {
            for (int i = 0; i < arlPages.Count; i++)
            {
                int intPosition = intStartPosition + i;
                // Example: with 2 pages held and start position 4, NoPage entries are added at
                // positions 2, 3 and 4, then position 4 is replaced.
                while (_arlPages.Count <= intPosition)
                {
                    _arlPages.Add(new MyPage.NoPage());
                }
                // The replaced control leaves the panel here; the new one is added by layoutPages.
                Controls.Remove(_arlPages[intPosition].Control);
                _arlPages[intPosition] = arlPages[i];
                // Handlers are added each time a page is placed, so a page passed in twice has its
                // events forwarded twice.
                arlPages[i].WritePage += new WritePageHandler(Page_WritePage);
                arlPages[i].DragAndDropPage += new DragAndDropPageHandler(Page_DragAndDropPage);

                // The pages tell how many channels the row has.
                if (arlPages[i] is MyPage.ValidPage && cmbChannel.Items.Count < ((MyPage.ValidPage)arlPages[i]).NumberOfChannels)
                {
                    _bolUpdating = true;
                    // Entries are numbered from 0, so a row with 3 channels lists channels 0 to 2;
                    // the list only grows until clearChannel empties it.
                    while (cmbChannel.Items.Count < ((MyPage.ValidPage)arlPages[i]).NumberOfChannels)
                    {
                        cmbChannel.Items.Add(GalvoRix.ResourceFormatter.CreateInstance().getString("channel") + " " + cmbChannel.Items.Count.ToString());
                    }
                    // The choice is shown only when there are at least two channels.
                    cmbChannel.Visible = cmbChannel.Items.Count > 1;
                    if (_intActiveChannel < cmbChannel.Items.Count) cmbChannel.SelectedIndex = _intActiveChannel;
                    _bolUpdating = false;
                }
            }
            layoutPages();
        }

        /// <summary>
        /// Stacks the page controls under the caption; empty columns (a NoPage without error) are
        /// left out.
        /// </summary>
        private void layoutPages()
        {
            SuspendLayout();
            // AutoScrollPosition is negative when scrolled, so adding it keeps the stack aligned
            // with the scrolled content; the first page sits 4 pixels below the channel list.
            int intY = cmbChannel.Bottom + 4 + AutoScrollPosition.Y;
            foreach (IPage pgePage in _arlPages)
            {
                // A NoPage that carries an exception is still shown, so errors take a place in the
                // stack.
                if (pgePage is MyPage.NoPage && ((MyPage.NoPage)pgePage).Exception == null)
                {
                    continue;
                }
                pgePage.Control.Location = new System.Drawing.Point(3 + AutoScrollPosition.X, intY);
                // Pages already on the panel are only moved.
                if (!Controls.Contains(pgePage.Control))
                {
                    Controls.Add(pgePage.Control);
                }
                // Each next page starts 1 pixel below the previous one.
                intY += pgePage.Control.Height + 1;
            }
            ResumeLayout();
        }

        private void Page_WritePage(int intControlByte, int intMatrix, int intChannel, int intReadRow, int intReadColumn, int intWriteRow, int intWriteColumn, byte[] btyMBusTelegram)
        {
            if (PageWrite != null)
            {
                PageWrite(intControlByte, intMatrix, intChannel, intReadRow, intReadColumn, intWriteRow, intWriteColumn, btyMBusTelegram);
            }
        }

        private void Page_DragAndDropPage(int intMousePositionX, int intMousePositionY, int intMatrix, int intChannel, int intRow, int intColumn)
        {
            if (DragAndDropPage != null)
            {
                DragAndDropPage(intMousePositionX, intMousePositionY, intMatrix, intChannel, intRow, intColumn);
            }
        }

        private void cmbChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 comes from an emptied list and is ignored.
            if (!_bolUpdating && cmbChannel.SelectedIndex >= 0)
            {
                _intActiveChannel = cmbChannel.SelectedIndex;
                if (ChannelChanged != null)
                {
                    ChannelChanged(_intActiveChannel);
                }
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
            this.lblCaption = new Label();
            this.cmbChannel = new ComboBox();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(3, 3);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(440, 21);
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbChannel
            // 
            this.cmbChannel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbChannel.Location = new System.Drawing.Point(449, 3);
            this.cmbChannel.Name = "cmbChannel";
            this.cmbChannel.Size = new System.Drawing.Size(121, 21);
            this.cmbChannel.TabIndex = 0;
            this.cmbChannel.Visible = false;
            this.cmbChannel.SelectedIndexChanged += new EventHandler(this.cmbChannel_SelectedIndexChanged);
            // 
            // RowPageViewer
            // 
            this.Controls.Add(this.cmbChannel);
            this.Controls.Add(this.lblCaption);
            this.Name = "RowPageViewer";
            this.Size = new System.Drawing.Size(674, 514);
            this.ResumeLayout(false);
        }
    }
}
