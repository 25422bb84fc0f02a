/*
 * Shows one list row for each assembly handed to the constructor, with its name, version and file
 * location in three detail columns. The form adds no assemblies of its own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace AMBUSWinII
{
    /// <summary>
    /// Help > Assemblies: name, version and location of each assembly handed in.
    /// </summary>
    public class DlgAssemblies : Form
    {
        private System.Windows.Forms.ListView uiAssemblies;
        private System.Windows.Forms.ColumnHeader uiName;
        private System.Windows.Forms.ColumnHeader uiVersion;
        private System.Windows.Forms.ColumnHeader uiLocation;

        public DlgAssemblies(string product, string version, IEnumerable<Assembly> assemblies)
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the designer caption "Assemblies" is kept at the
            // end, after the product, the version and a dash.
            this.Text = product + version + " - " + this.Text;
            foreach (Assembly asm in assemblies)
            {
                AssemblyName name = asm.GetName();
                ListViewItem item = new ListViewItem(name.Name);
                item.SubItems.Add(name.Version.ToString());
                // The sub-items must follow the column order Name, Version, Location.
                item.SubItems.Add(asm.Location);
                uiAssemblies.Items.Add(item);
            }
        }

        private void InitializeComponent()
        {
            this.uiAssemblies = new System.Windows.Forms.ListView();
            this.uiName = new System.Windows.Forms.ColumnHeader();
            this.uiVersion = new System.Windows.Forms.ColumnHeader();
            this.uiLocation = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // uiAssemblies
            // 
            this.uiAssemblies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.uiName, this.uiVersion, this.uiLocation });
            this.uiAssemblies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiAssemblies.FullRowSelect = true;
            this.uiAssemblies.GridLines = true;
            this.uiAssemblies.Name = "uiAssemblies";
            this.uiAssemblies.TabIndex = 0;
            this.uiAssemblies.View = System.Windows.Forms.View.Details;
            this.uiName.Text = "Assembly";
            this.uiName.Width = 200;
            this.uiVersion.Text = "Version";
            this.uiVersion.Width = 90;
            this.uiLocation.Text = "Location";
            this.uiLocation.Width = 380;
            // 
            // DlgAssemblies
            // 
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.uiAssemblies);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.Name = "DlgAssemblies";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Assemblies";
            this.ResumeLayout(false);
        }
    }
}
