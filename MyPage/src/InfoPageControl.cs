/*
 * Shows an InfoPage as one bordered label holding its identifier and turns a left press and
 * release on that label into a drag-and-drop request on the page. Setting PageData casts the page
 * to InfoPage and fills the label at once. It must be set before any mouse release reaches the
 * label, because the release handler calls into the stored page.
 */
using System;
using System.Windows.Forms;
using IData;

namespace MyPage
{
    /// <summary>
    /// One row for an info page: it only shows the identifier, there is nothing to edit.
    /// </summary>
    class InfoPageControl : UserControl, IControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblIdentifier;

        private InfoPage _mfpData = null;
        private bool _bolDragStarted = false;

        public InfoPageControl()
        {
            InitializeComponent();
        }

        public IPage PageData
        {
            get
            {
                return _mfpData;
            }
            set
            {
                // Any IPage that is not an InfoPage throws InvalidCastException here, before the
                // label is changed.
                _mfpData = (InfoPage)value;
                lblIdentifier.Text = _mfpData.Identifier;
            }
        }

        private void PageMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.Hand;
                _bolDragStarted = true;
            }
        }

        private void PageMouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left)
            && (_bolDragStarted == true))
            {
                this.Cursor = Cursors.Default;
                _bolDragStarted = false;

                // Control.MousePosition gives screen coordinates, so the page receives the
                // pointer's place on the screen at release, not a position inside this row.
                int intX = Control.MousePosition.X;
                int intY = Control.MousePosition.Y;
                _mfpData.dragAndDropPage(intX, intY);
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
            this.lblIdentifier = new Label();
            this.SuspendLayout();
            // 
            // lblIdentifier
            // 
            this.lblIdentifier.BorderStyle = BorderStyle.FixedSingle;
            this.lblIdentifier.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIdentifier.Location = new System.Drawing.Point(3, 3);
            this.lblIdentifier.Name = "lblIdentifier";
            this.lblIdentifier.Size = new System.Drawing.Size(561, 23);
            this.lblIdentifier.TabIndex = 0;
            this.lblIdentifier.Text = "Bezeichner";
            this.lblIdentifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblIdentifier.MouseDown += new MouseEventHandler(this.PageMouseDown);
            this.lblIdentifier.MouseUp += new MouseEventHandler(this.PageMouseUp);
            // 
            // InfoPageControl
            // 
            this.Controls.Add(this.lblIdentifier);
            this.Name = "InfoPage";
            this.Size = new System.Drawing.Size(567, 29);
            this.ResumeLayout(false);
        }
    }
}
