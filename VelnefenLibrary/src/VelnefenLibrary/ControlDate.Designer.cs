namespace VelnefenLibrary
{
    partial class ControlDate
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.uiTitle = new System.Windows.Forms.Label();
            this.uiTxtCellIdentifier = new System.Windows.Forms.Label();
            this.uiCellIdentifier = new System.Windows.Forms.Label();
            this.uiTxtCellValue = new System.Windows.Forms.Label();
            this.uiPosition = new System.Windows.Forms.Label();
            this.uiEdit = new System.Windows.Forms.Button();
            this.uiCellValue = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // uiTitle
            // 
            this.uiTitle.BackColor = System.Drawing.Color.GhostWhite;
            this.uiTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiTitle.Location = new System.Drawing.Point(3, 4);
            this.uiTitle.Name = "uiTitle";
            this.uiTitle.Size = new System.Drawing.Size(100, 23);
            this.uiTitle.TabIndex = 0;
            this.uiTitle.Text = "Integer Value";
            this.uiTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiTxtCellIdentifier
            // 
            this.uiTxtCellIdentifier.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uiTxtCellIdentifier.Location = new System.Drawing.Point(109, 4);
            this.uiTxtCellIdentifier.Name = "uiTxtCellIdentifier";
            this.uiTxtCellIdentifier.Size = new System.Drawing.Size(100, 23);
            this.uiTxtCellIdentifier.TabIndex = 1;
            this.uiTxtCellIdentifier.Text = "Identifier";
            this.uiTxtCellIdentifier.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiCellIdentifier
            // 
            this.uiCellIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCellIdentifier.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellIdentifier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiCellIdentifier.Location = new System.Drawing.Point(215, 4);
            this.uiCellIdentifier.Name = "uiCellIdentifier";
            this.uiCellIdentifier.Size = new System.Drawing.Size(200, 23);
            this.uiCellIdentifier.TabIndex = 2;
            this.uiCellIdentifier.Text = "Identifier";
            this.uiCellIdentifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiTxtCellValue
            // 
            this.uiTxtCellValue.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uiTxtCellValue.Location = new System.Drawing.Point(109, 30);
            this.uiTxtCellValue.Name = "uiTxtCellValue";
            this.uiTxtCellValue.Size = new System.Drawing.Size(100, 23);
            this.uiTxtCellValue.TabIndex = 3;
            this.uiTxtCellValue.Text = "Value";
            this.uiTxtCellValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiPosition
            // 
            this.uiPosition.BackColor = System.Drawing.Color.GhostWhite;
            this.uiPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiPosition.Location = new System.Drawing.Point(3, 30);
            this.uiPosition.Name = "uiPosition";
            this.uiPosition.Size = new System.Drawing.Size(100, 23);
            this.uiPosition.TabIndex = 11;
            this.uiPosition.Text = "[Row|Column]";
            this.uiPosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiEdit
            // 
            this.uiEdit.BackgroundImage = global::VelnefenLibrary.Properties.Resources.Edit;
            this.uiEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.uiEdit.Location = new System.Drawing.Point(640, 3);
            this.uiEdit.Name = "uiEdit";
            this.uiEdit.Size = new System.Drawing.Size(50, 50);
            this.uiEdit.TabIndex = 12;
            this.uiEdit.UseVisualStyleBackColor = true;
            this.uiEdit.Click += new System.EventHandler(this.uiEdit_Click);
            // 
            // uiCellValue
            // 
            this.uiCellValue.CustomFormat = "dd.MM.yyyy";
            this.uiCellValue.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.uiCellValue.Location = new System.Drawing.Point(215, 32);
            this.uiCellValue.MaxDate = new System.DateTime(2040, 12, 31, 0, 0, 0, 0);
            this.uiCellValue.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.uiCellValue.Name = "uiCellValue";
            this.uiCellValue.Size = new System.Drawing.Size(100, 20);
            this.uiCellValue.TabIndex = 13;
            // 
            // ControlDate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiCellValue);
            this.Controls.Add(this.uiEdit);
            this.Controls.Add(this.uiPosition);
            this.Controls.Add(this.uiTxtCellValue);
            this.Controls.Add(this.uiCellIdentifier);
            this.Controls.Add(this.uiTxtCellIdentifier);
            this.Controls.Add(this.uiTitle);
            this.MinimumSize = new System.Drawing.Size(630, 56);
            this.Name = "ControlDate";
            this.Size = new System.Drawing.Size(700, 56);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label uiTitle;
        private System.Windows.Forms.Label uiTxtCellIdentifier;
        private System.Windows.Forms.Label uiCellIdentifier;
        private System.Windows.Forms.Label uiTxtCellValue;
        private System.Windows.Forms.Label uiPosition;
        private System.Windows.Forms.Button uiEdit;
        private System.Windows.Forms.DateTimePicker uiCellValue;
    }
}
