/*
 * The owner pushes each partial bitmap through displayNewPicture and listens on ReadOutEvent. The
 * form itself writes no file and talks to no device; it only reports a cancel, or a save type with
 * a chosen path. _bolFinished links the two: the call marked finished sets it and enables both
 * save buttons, and from then on closing no longer reports a cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Shows a camera picture while it is read out line by line; when it is complete it can be
    /// saved as PNG or as raw .dat file. Closing the dialog before that cancels the read-out.
    /// </summary>
    public class CameraPicture : Form
    {
        /// <summary>
        /// Raised with CancelReadOut and a null file name, or with SavePicture or
        /// SaveRawPictureFile and the chosen path.
        /// </summary>
        public event ReadOutEventHandle ReadOutEvent;

        private int _intCamera;
        private int _intSecondaryAddress;
        /// <summary>
        /// Set by the finished picture and never cleared.
        /// </summary>
        private bool _bolFinished;

        #region Controls

        private PictureBox pbxPicture;
        private Label lblMetaData;
        private Button btnSavePicture;
        private Button btnSaveRaw;
        private Button btnClose;

        #endregion

        /// <summary>
        /// Sets the secondary address, used for the proposed file names.
        /// </summary>
        public int SecondaryAddress
        {
            // Write-only. If it is never set, 0 appears in the proposed name.
            set { _intSecondaryAddress = value; }
        }

        public CameraPicture(int intCamera)
        {
            InitializeComponent();
            _intCamera = intCamera;

            ResourceFormatter formatter = ResourceFormatter.Instance;
            this.Text = formatter.getString("GetCameraPicture") + " " + intCamera;
            lblMetaData.Text = formatter.getString("PictureReadOut");
            btnSavePicture.Text = formatter.getString("SavePicture");
            btnSaveRaw.Text = formatter.getString("SaveRawPicture");
            btnClose.Text = formatter.getString("Close");
        }

        /// <summary>
        /// Shows the picture received so far; bolFinished marks the complete picture with its
        /// metadata.
        /// </summary>
        public void displayNewPicture(Bitmap bmpPicture, bool bolFinished, string strMetaData)
        {
            pbxPicture.Image = bmpPicture;
            if (bolFinished)
            {
                _bolFinished = true;
                lblMetaData.Text = strMetaData;
                btnSavePicture.Enabled = true;
                btnSaveRaw.Enabled = true;
            }
        }

        private void btnSavePicture_Click(object sender, EventArgs e)
        {
            saveFile("png files (*.png)|*.png", ".png", ReadOutPictureEventType.SavePicture);
        }

        private void btnSaveRaw_Click(object sender, EventArgs e)
        {
            saveFile("dat files (*.dat)|*.dat", ".dat", ReadOutPictureEventType.SaveRawPictureFile);
        }

        private void saveFile(string strFilter, string strExtension, ReadOutPictureEventType rpeType)
        {
            SaveFileDialog sfdFile = new SaveFileDialog();
            sfdFile.Filter = strFilter;
            // Camera 1 with secondary address 12345678 proposes camera1_12345678.png or
            // camera1_12345678.dat.
            sfdFile.FileName = "camera" + _intCamera + "_" + _intSecondaryAddress + strExtension;
            // Nothing is raised if the user cancels the file dialog or no handler is attached.
            if (sfdFile.ShowDialog() == DialogResult.OK && ReadOutEvent != null)
            {
                ReadOutEvent(rpeType, sfdFile.FileName);
            }
        }

        private void CameraPicture_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close while the picture is incomplete reports a cancel. After the finished
            // picture, closing reports nothing.
            if (!_bolFinished && ReadOutEvent != null)
            {
                ReadOutEvent(ReadOutPictureEventType.CancelReadOut, null);
            }
        }

        #region Designer

        private void InitializeComponent()
        {
            this.pbxPicture = new PictureBox();
            this.lblMetaData = new Label();
            this.btnSavePicture = new Button();
            this.btnSaveRaw = new Button();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // pbxPicture
            // 
            this.pbxPicture.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pbxPicture.BorderStyle = BorderStyle.FixedSingle;
            this.pbxPicture.Location = new Point(12, 12);
            this.pbxPicture.Name = "pbxPicture";
            this.pbxPicture.Size = new Size(320, 240);
            this.pbxPicture.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // lblMetaData
            // 
            this.lblMetaData.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMetaData.Location = new Point(12, 258);
            this.lblMetaData.Name = "lblMetaData";
            this.lblMetaData.Size = new Size(320, 30);
            // 
            // btnSavePicture
            // 
            this.btnSavePicture.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnSavePicture.Enabled = false;
            this.btnSavePicture.Location = new Point(12, 294);
            this.btnSavePicture.Name = "btnSavePicture";
            this.btnSavePicture.Size = new Size(100, 23);
            this.btnSavePicture.TabIndex = 0;
            this.btnSavePicture.Click += new EventHandler(this.btnSavePicture_Click);
            // 
            // btnSaveRaw
            // 
            this.btnSaveRaw.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnSaveRaw.Enabled = false;
            this.btnSaveRaw.Location = new Point(122, 294);
            this.btnSaveRaw.Name = "btnSaveRaw";
            this.btnSaveRaw.Size = new Size(100, 23);
            this.btnSaveRaw.TabIndex = 1;
            this.btnSaveRaw.Click += new EventHandler(this.btnSaveRaw_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(252, 294);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(80, 23);
            this.btnClose.TabIndex = 2;
            // 
            // CameraPicture
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(344, 329);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSaveRaw);
            this.Controls.Add(this.btnSavePicture);
            this.Controls.Add(this.lblMetaData);
            this.Controls.Add(this.pbxPicture);
            this.Name = "CameraPicture";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.FormClosing += new FormClosingEventHandler(this.CameraPicture_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pbxPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
