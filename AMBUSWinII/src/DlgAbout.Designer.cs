namespace AMBUSWinII
{
    partial class DlgAbout
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            this.uiProduct.Font = new System.Drawing.Font("Calibri", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiProduct.Location = new System.Drawing.Point(214, 273);
            this.uiProduct.Name = "uiProduct";
            this.uiProduct.Size = new System.Drawing.Size(357, 50);
            this.uiProduct.TabIndex = 32;
            this.uiProduct.Text = "CalveRa";
            this.uiProduct.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // uiVersion
            // 
            this.uiVersion.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiVersion.Location = new System.Drawing.Point(214, 323);
            this.uiVersion.Name = "uiVersion";
            this.uiVersion.Size = new System.Drawing.Size(357, 30);
            this.uiVersion.TabIndex = 33;
            this.uiVersion.Text = "Version 0.0.0";
            this.uiVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // uiUser
            // 
            this.uiUser.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiUser.Location = new System.Drawing.Point(622, 332);
            this.uiUser.Name = "uiUser";
            this.uiUser.Size = new System.Drawing.Size(150, 20);
            this.uiUser.TabIndex = 34;
            this.uiUser.Text = "User Info";
            this.uiUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiDate
            // 
            this.uiDate.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.BackgroundImage = global::AMBUSWinII.Properties.Resources.Ixveren_Logo;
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

        #endregion

        private System.Windows.Forms.Label uiProduct;
        private System.Windows.Forms.Label uiVersion;
        private System.Windows.Forms.Label uiUser;
        private System.Windows.Forms.Label uiDate;
    }
}
