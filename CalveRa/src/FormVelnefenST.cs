/*
 * Hosts a docked VelnefenSTControl under a menu bar and passes menu actions on to it. The Log
 * items clear the log, turn logging on or off, and show or hide the log. Info > About opens
 * DlgAbout with the application's product name and assembly version. View exposes the hosted
 * control to callers.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using VelnefenLibrary;

namespace CalveRa
{
	public class FormVelnefenST	: Form
	{
        private VelnefenSTControl uiVelnefenSTControl;
        private MenuStrip uiMenu;
        private ToolStripMenuItem logToolStripMenuItem;
        private ToolStripMenuItem uiMenuLog_Clear;
        private ToolStripMenuItem uiMenuLog_Active;
        private ToolStripMenuItem uiMenuLog_Show;
        private ToolStripMenuItem uiMenuInfo;
        private ToolStripMenuItem uiMenuInfo_About;

        public VelnefenSTControl View { get { return uiVelnefenSTControl; } }

        #region Life

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public FormVelnefenST()
		{
			InitializeComponent();
            
        }
        #endregion

        #region Events
        #region Control events

        private void uiMenuLog_Clear_Click(object sender, EventArgs e)
        {
            View.On_ClearLog();
        }

        private void uiMenuLog_Active_Click(object sender, EventArgs e)
        {
            // CheckOnClick toggles Checked before Click fires, so this passes on the new state.
            // Both the item and LogIsActive start out false.
            View.LogIsActive = uiMenuLog_Active.Checked;
        }

        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            View.ShowLog(uiMenuLog_Show.Checked);
        }


        #endregion

        /// <summary>
        /// Dialog showing the program's version
        /// </summary>

        private void uiMenuInfo_About_Click(object sender, EventArgs e)
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;

            String version = String.Format(" ({0}.{1}.{2}.{3} Debug)", ver.Major, ver.Minor, ver.Build, ver.Revision);

            DlgAbout dlgAbout = new DlgAbout(Application.ProductName, version);
            dlgAbout.ShowDialog();
        }
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormVelnefenST));
            this.uiMenu = new System.Windows.Forms.MenuStrip();
            this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiMenuLog_Clear = new System.Windows.Forms.ToolStripMenuItem();
            this.uiMenuLog_Active = new System.Windows.Forms.ToolStripMenuItem();
            this.uiMenuLog_Show = new System.Windows.Forms.ToolStripMenuItem();
            this.uiMenuInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.uiMenuInfo_About = new System.Windows.Forms.ToolStripMenuItem();
            this.uiVelnefenSTControl = new VelnefenLibrary.VelnefenSTControl();
            this.uiMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiMenu
            // 
            this.uiMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logToolStripMenuItem,
            this.uiMenuInfo});
            this.uiMenu.Location = new System.Drawing.Point(0, 0);
            this.uiMenu.Name = "uiMenu";
            this.uiMenu.Size = new System.Drawing.Size(984, 24);
            this.uiMenu.TabIndex = 1;
            this.uiMenu.Text = "menuStrip1";
            // 
            // logToolStripMenuItem
            // 
            this.logToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uiMenuLog_Clear,
            this.uiMenuLog_Active,
            this.uiMenuLog_Show});
            this.logToolStripMenuItem.Name = "logToolStripMenuItem";
            this.logToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.logToolStripMenuItem.Text = "&Log";
            // 
            // uiMenuLog_Clear
            // 
            this.uiMenuLog_Clear.Name = "uiMenuLog_Clear";
            this.uiMenuLog_Clear.Size = new System.Drawing.Size(107, 22);
            this.uiMenuLog_Clear.Text = "&Clear";
            this.uiMenuLog_Clear.Click += new System.EventHandler(this.uiMenuLog_Clear_Click);
            // 
            // uiMenuLog_Active
            // 
            this.uiMenuLog_Active.CheckOnClick = true;
            this.uiMenuLog_Active.Name = "uiMenuLog_Active";
            this.uiMenuLog_Active.Size = new System.Drawing.Size(107, 22);
            this.uiMenuLog_Active.Text = "&Active";
            this.uiMenuLog_Active.Click += new System.EventHandler(this.uiMenuLog_Active_Click);
            // 
            // uiMenuLog_Show
            // 
            this.uiMenuLog_Show.CheckOnClick = true;
            this.uiMenuLog_Show.Name = "uiMenuLog_Show";
            this.uiMenuLog_Show.Size = new System.Drawing.Size(107, 22);
            this.uiMenuLog_Show.Text = "&Show";
            this.uiMenuLog_Show.Click += new System.EventHandler(this.showToolStripMenuItem_Click);
            // 
            // uiMenuInfo
            // 
            this.uiMenuInfo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uiMenuInfo_About});
            this.uiMenuInfo.Name = "uiMenuInfo";
            this.uiMenuInfo.Size = new System.Drawing.Size(40, 20);
            this.uiMenuInfo.Text = "&Info";
            // 
            // uiMenuInfo_About
            // 
            this.uiMenuInfo_About.Name = "uiMenuInfo_About";
            this.uiMenuInfo_About.Size = new System.Drawing.Size(107, 22);
            this.uiMenuInfo_About.Text = "&About";
            this.uiMenuInfo_About.Click += new System.EventHandler(this.uiMenuInfo_About_Click);
            // 
            // uiVelnefenSTControl
            // 
            this.uiVelnefenSTControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiVelnefenSTControl.Location = new System.Drawing.Point(0, 24);
            this.uiVelnefenSTControl.LogIsActive = false;
            this.uiVelnefenSTControl.Name = "uiVelnefenSTControl";
            this.uiVelnefenSTControl.Size = new System.Drawing.Size(984, 687);
            this.uiVelnefenSTControl.TabIndex = 0;
            this.uiVelnefenSTControl.UsePointToPointAddress = false;
            this.uiVelnefenSTControl.UsePrimaryAddress = false;
            this.uiVelnefenSTControl.UseSecondaryAddress = false;
            // 
            // FormVelnefenST
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 711);
            this.Controls.Add(this.uiVelnefenSTControl);
            this.Controls.Add(this.uiMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.uiMenu;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "FormVelnefenST";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Velnefen ST Service Tool";
            this.uiMenu.ResumeLayout(false);
            this.uiMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
