using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IData;

namespace GUIControls
{
    /// <summary>
    /// Left navigator: the matrices as tree nodes, the rows of the chosen matrix (their info pages
    /// of column 0) as child nodes.
    /// </summary>
    public class InfoPageViewer : UserControl
    {
        private System.ComponentModel.IContainer components;
        private TreeView trvMatrices;
        private string[] _strMatrices;
        // Set while the tree is changed by code, so no Row/MatrixChanged is raised.
        private bool _bolUpdating;

        public event RowChangedHandle RowChanged;
        public event MatrixChangedHandle MatrixChanged;

        public InfoPageViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matrix names; index 0 is matrix 1.
        /// </summary>
        public string[] Matrices
        {
            get { return _strMatrices; }
            set
            {
                _strMatrices = value;
                _bolUpdating = true;
                trvMatrices.Nodes.Clear();
                if (_strMatrices != null)
                {
                    for (int i = 0; i < _strMatrices.Length; i++)
                    {
                        trvMatrices.Nodes.Add(i.ToString(), _strMatrices[i]);
                    }
                }
                _bolUpdating = false;
            }
        }

        /// <summary>
        /// Lists the rows of a matrix (0-based) below its node: list position = row number, rows
        /// without a page are left out.
        /// </summary>
        public void showInfoPage(List<IPage> arlInfoPages, int intMatrix, int intRow)
        {
            if (intMatrix < 0 || intMatrix >= trvMatrices.Nodes.Count)
            {
                return;
            }
            _bolUpdating = true;
            // Only the active matrix shows rows, so a row node always belongs to the active matrix.
            foreach (TreeNode trnNode in trvMatrices.Nodes)
            {
                trnNode.Nodes.Clear();
            }
            TreeNode trnMatrix = trvMatrices.Nodes[intMatrix];
            for (int i = 0; i < arlInfoPages.Count; i++)
            {
                if (arlInfoPages[i] is MyPage.ValidPage)
                {
                    trnMatrix.Nodes.Add(i.ToString(), ((MyPage.ValidPage)arlInfoPages[i]).Identifier);
                }
            }
            trnMatrix.Expand();
            _bolUpdating = false;
        }

        /// <summary>
        /// Marks the active matrix (0-based) and row; row -1 marks the matrix itself.
        /// </summary>
        public void setActiveColumn(int intMatrix, int intRow)
        {
            if (intMatrix < 0 || intMatrix >= trvMatrices.Nodes.Count)
            {
                return;
            }
            _bolUpdating = true;
            TreeNode trnMatrix = trvMatrices.Nodes[intMatrix];
            TreeNode[] trnRows = trnMatrix.Nodes.Find(intRow.ToString(), false);
            trvMatrices.SelectedNode = (trnRows.Length > 0) ? trnRows[0] : trnMatrix;
            _bolUpdating = false;
        }

        private void trvMatrices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_bolUpdating || e.Node == null)
            {
                return;
            }
            if (e.Node.Parent == null)
            {
                if (MatrixChanged != null)
                {
                    MatrixChanged(e.Node.Index + 1, e.Node.Text);
                }
            }
            else
            {
                if (RowChanged != null)
                {
                    RowChanged(int.Parse(e.Node.Name), e.Node.Text);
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
            this.trvMatrices = new TreeView();
            this.SuspendLayout();
            // 
            // trvMatrices
            // 
            this.trvMatrices.Dock = DockStyle.Fill;
            this.trvMatrices.HideSelection = false;
            this.trvMatrices.Name = "trvMatrices";
            this.trvMatrices.TabIndex = 0;
            this.trvMatrices.AfterSelect += new TreeViewEventHandler(this.trvMatrices_AfterSelect);
            // 
            // InfoPageViewer
            // 
            this.Controls.Add(this.trvMatrices);
            this.Name = "InfoPageViewer";
            this.Size = new System.Drawing.Size(128, 517);
            this.ResumeLayout(false);
        }
    }
}
