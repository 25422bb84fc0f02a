/*
 * Builds a fixed-size About dialog over a centered background logo, filling its labels with the
 * given product name and version, the current domain and user name, and the date and time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveRa
{
	public class DlgAbout	: Form
	{
		private Label				uiProduct;
		private Label				uiVersion;
		private Label				uiUser;
		private Label				uiDate;
		private System.ComponentModel.IContainer components = null;

		public DlgAbout(string product, string version)
		{
			InitializeComponent();

			// Runs after InitializeComponent so the designer's "About" gets the product prefix,
			// e.g. "CalveRa - About".
			this.Text = product + " - " + this.Text;
			uiProduct.Text = product;
			uiVersion.Text = version;

			uiUser.Text = Environment.UserDomainName + @"\" + Environment.UserName;
			// Set once at construction, so the shown time only refreshes when a new dialog is
			// created.
			uiDate.Text = DateTime.Now.ToShortDateString() + ", " + DateTime.Now.ToLongTimeString();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.uiProduct = new System.Windows.Forms.Label();
			this.uiVersion = new System.Windows.Forms.Label();
			this.uiUser = new System.Windows.Forms.Label();
			this.uiDate = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// uiProduct
			// 
			this.uiProduct.Font = new System.Drawing.Font("Calibri", 24F);
			this.uiProduct.Location = new System.Drawing.Point(214, 273);
			this.uiProduct.Name = "uiProduct";
			this.uiProduct.Size = new System.Drawing.Size(357, 50);
			this.uiProduct.TabIndex = 32;
			this.uiProduct.Text = "CalveRa";
			this.uiProduct.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// uiVersion
			// 
			this.uiVersion.Font = new System.Drawing.Font("Calibri", 12F);
			this.uiVersion.Location = new System.Drawing.Point(214, 323);
			this.uiVersion.Name = "uiVersion";
			this.uiVersion.Size = new System.Drawing.Size(357, 30);
			this.uiVersion.TabIndex = 33;
			this.uiVersion.Text = "Version 0.0.0";
			this.uiVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// uiUser
			// 
			this.uiUser.Font = new System.Drawing.Font("Calibri", 10F);
			this.uiUser.Location = new System.Drawing.Point(622, 332);
			this.uiUser.Name = "uiUser";
			this.uiUser.Size = new System.Drawing.Size(150, 20);
			this.uiUser.TabIndex = 34;
			this.uiUser.Text = "User Info";
			this.uiUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiDate
			// 
			this.uiDate.Font = new System.Drawing.Font("Calibri", 10F);
			this.uiDate.Location = new System.Drawing.Point(12, 333);
			this.uiDate.Name = "uiDate";
			this.uiDate.Size = new System.Drawing.Size(150, 20);
			this.uiDate.TabIndex = 35;
			this.uiDate.Text = "Date";
			this.uiDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DlgAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = global::CalveRa.Properties.Resources.Ixveren_Logo;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ClientSize = new System.Drawing.Size(784, 361);
			this.Controls.Add(this.uiDate);
			this.Controls.Add(this.uiUser);
			this.Controls.Add(this.uiVersion);
			this.Controls.Add(this.uiProduct);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAbout";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
