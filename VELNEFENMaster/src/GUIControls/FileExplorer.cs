/*
 * Shows one folder at a time: a ".." entry for the parent, then bracketed sub folders, then *.pmf
 * files with size and times. Each item's Tag gives its kind: a path string for a folder or the
 * parent, a FileInfo for a file. Choosing a root, pressing Return in the path box or
 * double-clicking a folder sets Folder, which rebuilds the list. Loading raises AddPageMacroFile
 * once for each selected file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace GUIControls
{
    /// <summary>
    /// Browses the folders (desktop, my files, workspace) for page macro files (*.pmf); a double
    /// click on a file or "load" hands the chosen files on through AddPageMacroFile.
    /// </summary>
    public class FileExplorer : UserControl
    {
        private System.ComponentModel.IContainer components;
        private ComboBox cmbRoot;
        private TextBox tbxFolder;
        private ListView lvwFiles;
        private ColumnHeader chaName;
        private ColumnHeader chaSize;
        private ColumnHeader chaModified;
        private ColumnHeader chaCreated;
        private Button btnLoad;
        /// <summary>
        /// Holds the last folder set, even one that could not be read.
        /// </summary>
        private string _strFolder;

        public event AddPageMacroFileHandle AddPageMacroFile;

        public FileExplorer()
        {
            InitializeComponent();
            GalvoRix.ResourceFormatter rfmFormatter = GalvoRix.ResourceFormatter.CreateInstance();
            chaName.Text = rfmFormatter.getString("name");
            chaSize.Text = rfmFormatter.getString("size");
            chaModified.Text = rfmFormatter.getString("modified");
            chaCreated.Text = rfmFormatter.getString("created");
            btnLoad.Text = rfmFormatter.getString("load");
            cmbRoot.Items.Add(rfmFormatter.getString("workspace"));
            cmbRoot.Items.Add(rfmFormatter.getString("desktop"));
            cmbRoot.Items.Add(rfmFormatter.getString("myfiles"));
            // This fires cmbRoot_SelectedIndexChanged, wired in InitializeComponent, so the
            // control opens in the current working directory.
            cmbRoot.SelectedIndex = 0;
        }

        /// <summary>
        /// The folder shown: its sub folders first, then its page macro files.
        /// </summary>
        public string Folder
        {
            get { return _strFolder; }
            set
            {
                _strFolder = value;
                // The path box shows the new value even when the folder cannot be read and the
                // list stays empty.
                tbxFolder.Text = value;
                lvwFiles.Items.Clear();
                try
                {
                    DirectoryInfo difFolder = new DirectoryInfo(value);
                    // Parent is null at a drive root, so no ".." entry is added there.
                    if (difFolder.Parent != null)
                    {
                        lvwFiles.Items.Add(new ListViewItem("..")).Tag = difFolder.Parent.FullName;
                    }
                    foreach (DirectoryInfo difSub in difFolder.GetDirectories())
                    {
                        lvwFiles.Items.Add(new ListViewItem(new string[] { "[" + difSub.Name + "]", "", difSub.LastWriteTime.ToString(), difSub.CreationTime.ToString() })).Tag = difSub.FullName;
                    }
                    // Only files matching *.pmf are listed, after every sub folder.
                    foreach (FileInfo fifFile in difFolder.GetFiles("*.pmf"))
                    {
                        lvwFiles.Items.Add(new ListViewItem(new string[] { fifFile.Name, fifFile.Length.ToString(), fifFile.LastWriteTime.ToString(), fifFile.CreationTime.ToString() })).Tag = fifFile;
                    }
                }
                catch (Exception)
                {
                    // A folder that cannot be read simply shows nothing.
                }
            }
        }

        private void cmbRoot_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The indices follow the order in which the constructor added the items: 0 workspace,
            // 1 desktop, 2 my files.
            switch (cmbRoot.SelectedIndex)
            {
                case 1: Folder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); break;
                case 2: Folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal); break;
                default: Folder = Environment.CurrentDirectory; break;
            }
        }

        private void tbxFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                Folder = tbxFolder.Text;
            }
        }

        private void lvwFiles_DoubleClick(object sender, EventArgs e)
        {
            // A single folder item navigates into that folder. Any other selection goes to
            // btnLoad_Click, which ignores folder items.
            if (lvwFiles.SelectedItems.Count == 1 && lvwFiles.SelectedItems[0].Tag is string)
            {
                Folder = (string)lvwFiles.SelectedItems[0].Tag;
            }
            else
            {
                btnLoad_Click(sender, e);
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviFile in lvwFiles.SelectedItems)
            {
                // Without a subscriber, the selected files are skipped.
                if (lviFile.Tag is FileInfo && AddPageMacroFile != null)
                {
                    AddPageMacroFile(((FileInfo)lviFile.Tag).FullName);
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
            this.cmbRoot = new ComboBox();
            this.tbxFolder = new TextBox();
            this.lvwFiles = new ListView();
            this.chaName = new ColumnHeader();
            this.chaSize = new ColumnHeader();
            this.chaModified = new ColumnHeader();
            this.chaCreated = new ColumnHeader();
            this.btnLoad = new Button();
            this.SuspendLayout();
            // 
            // cmbRoot
            // 
            this.cmbRoot.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbRoot.Location = new System.Drawing.Point(0, 0);
            this.cmbRoot.Name = "cmbRoot";
            this.cmbRoot.Size = new System.Drawing.Size(120, 21);
            this.cmbRoot.TabIndex = 0;
            this.cmbRoot.SelectedIndexChanged += new EventHandler(this.cmbRoot_SelectedIndexChanged);
            // 
            // tbxFolder
            // 
            this.tbxFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxFolder.Location = new System.Drawing.Point(126, 0);
            this.tbxFolder.Name = "tbxFolder";
            this.tbxFolder.Size = new System.Drawing.Size(516, 20);
            this.tbxFolder.TabIndex = 1;
            this.tbxFolder.KeyDown += new KeyEventHandler(this.tbxFolder_KeyDown);
            // 
            // lvwFiles
            // 
            this.lvwFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvwFiles.Columns.AddRange(new ColumnHeader[] { this.chaName, this.chaSize, this.chaModified, this.chaCreated });
            this.lvwFiles.FullRowSelect = true;
            this.lvwFiles.Location = new System.Drawing.Point(0, 26);
            this.lvwFiles.Name = "lvwFiles";
            this.lvwFiles.Size = new System.Drawing.Size(723, 216);
            this.lvwFiles.TabIndex = 2;
            this.lvwFiles.View = View.Details;
            this.lvwFiles.DoubleClick += new EventHandler(this.lvwFiles_DoubleClick);
            this.chaName.Width = 300;
            this.chaSize.Width = 80;
            this.chaModified.Width = 150;
            this.chaCreated.Width = 150;
            // 
            // btnLoad
            // 
            this.btnLoad.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnLoad.Location = new System.Drawing.Point(648, 0);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 23);
            this.btnLoad.TabIndex = 3;
            this.btnLoad.Click += new EventHandler(this.btnLoad_Click);
            // 
            // FileExplorer
            // 
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.lvwFiles);
            this.Controls.Add(this.tbxFolder);
            this.Controls.Add(this.cmbRoot);
            this.Name = "FileExplorer";
            this.Size = new System.Drawing.Size(723, 242);
            this.ResumeLayout(false);
        }
    }
}
