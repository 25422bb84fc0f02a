namespace VelnefenLibrary
{
    partial class ControlCounter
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
            this.uiTxtCellHighResolutionRest = new System.Windows.Forms.Label();
            this.uiTxtCellAfterPointDigits = new System.Windows.Forms.Label();
            this.uiCellValue = new System.Windows.Forms.TextBox();
            this.uiCellHighResolutionRest = new System.Windows.Forms.Label();
            this.uiCellAfterPointDigits = new System.Windows.Forms.Label();
            this.uiCellUnit = new System.Windows.Forms.Label();
            this.uiPosition = new System.Windows.Forms.Label();
            this.uiEdit = new System.Windows.Forms.Button();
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
            this.uiTitle.Text = "Counter Value";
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
            // uiTxtCellHighResolutionRest
            // 
            this.uiTxtCellHighResolutionRest.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uiTxtCellHighResolutionRest.Location = new System.Drawing.Point(421, 4);
            this.uiTxtCellHighResolutionRest.Name = "uiTxtCellHighResolutionRest";
            this.uiTxtCellHighResolutionRest.Size = new System.Drawing.Size(100, 23);
            this.uiTxtCellHighResolutionRest.TabIndex = 4;
            this.uiTxtCellHighResolutionRest.Text = "High Res. Rest";
            this.uiTxtCellHighResolutionRest.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiTxtCellAfterPointDigits
            // 
            this.uiTxtCellAfterPointDigits.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uiTxtCellAfterPointDigits.Location = new System.Drawing.Point(421, 30);
            this.uiTxtCellAfterPointDigits.Name = "uiTxtCellAfterPointDigits";
            this.uiTxtCellAfterPointDigits.Size = new System.Drawing.Size(100, 23);
            this.uiTxtCellAfterPointDigits.TabIndex = 5;
            this.uiTxtCellAfterPointDigits.Text = "AfterPointDigits";
            this.uiTxtCellAfterPointDigits.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiCellValue
            // 
            this.uiCellValue.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellValue.Location = new System.Drawing.Point(215, 32);
            this.uiCellValue.Name = "uiCellValue";
            this.uiCellValue.Size = new System.Drawing.Size(110, 20);
            this.uiCellValue.TabIndex = 6;
            this.uiCellValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.uiCellValue.TextChanged += new System.EventHandler(this.uiCellValue_TextChanged);
            // 
            // uiCellHighResolutionRest
            // 
            this.uiCellHighResolutionRest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCellHighResolutionRest.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellHighResolutionRest.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiCellHighResolutionRest.Location = new System.Drawing.Point(527, 5);
            this.uiCellHighResolutionRest.Name = "uiCellHighResolutionRest";
            this.uiCellHighResolutionRest.Size = new System.Drawing.Size(100, 23);
            this.uiCellHighResolutionRest.TabIndex = 7;
            this.uiCellHighResolutionRest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiCellAfterPointDigits
            // 
            this.uiCellAfterPointDigits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCellAfterPointDigits.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellAfterPointDigits.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiCellAfterPointDigits.Location = new System.Drawing.Point(527, 30);
            this.uiCellAfterPointDigits.Name = "uiCellAfterPointDigits";
            this.uiCellAfterPointDigits.Size = new System.Drawing.Size(100, 23);
            this.uiCellAfterPointDigits.TabIndex = 8;
            this.uiCellAfterPointDigits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiCellUnit
            // 
            this.uiCellUnit.BackColor = System.Drawing.SystemColors.Control;
            this.uiCellUnit.Location = new System.Drawing.Point(328, 31);
            this.uiCellUnit.Name = "uiCellUnit";
            this.uiCellUnit.Size = new System.Drawing.Size(75, 23);
            this.uiCellUnit.TabIndex = 9;
            this.uiCellUnit.Text = "Unit";
            this.uiCellUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiPosition
            // 
            this.uiPosition.BackColor = System.Drawing.Color.GhostWhite;
            this.uiPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiPosition.Location = new System.Drawing.Point(3, 30);
            this.uiPosition.Name = "uiPosition";
            this.uiPosition.Size = new System.Drawing.Size(100, 23);
            this.uiPosition.TabIndex = 10;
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
            this.uiEdit.TabIndex = 11;
            this.uiEdit.UseVisualStyleBackColor = true;
            this.uiEdit.Click += new System.EventHandler(this.uiEdit_Click);
            // 
            // ControlCounter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiEdit);
            this.Controls.Add(this.uiPosition);
            this.Controls.Add(this.uiCellUnit);
            this.Controls.Add(this.uiCellAfterPointDigits);
            this.Controls.Add(this.uiCellHighResolutionRest);
            this.Controls.Add(this.uiCellValue);
            this.Controls.Add(this.uiTxtCellAfterPointDigits);
            this.Controls.Add(this.uiTxtCellHighResolutionRest);
            this.Controls.Add(this.uiTxtCellValue);
            this.Controls.Add(this.uiCellIdentifier);
            this.Controls.Add(this.uiTxtCellIdentifier);
            this.Controls.Add(this.uiTitle);
            this.MinimumSize = new System.Drawing.Size(630, 56);
            this.Name = "ControlCounter";
            this.Size = new System.Drawing.Size(700, 56);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label uiTitle;
        private System.Windows.Forms.Label uiTxtCellIdentifier;
        private System.Windows.Forms.Label uiCellIdentifier;
        private System.Windows.Forms.Label uiTxtCellValue;
        private System.Windows.Forms.Label uiTxtCellHighResolutionRest;
        private System.Windows.Forms.Label uiTxtCellAfterPointDigits;
        private System.Windows.Forms.TextBox uiCellValue;
        private System.Windows.Forms.Label uiCellHighResolutionRest;
        private System.Windows.Forms.Label uiCellAfterPointDigits;
        private System.Windows.Forms.Label uiCellUnit;
        private System.Windows.Forms.Label uiPosition;
        private System.Windows.Forms.Button uiEdit;
    }
}
