using System.Windows.Forms;
using VelnefenLibrary.Properties;

namespace VelnefenLibrary
{
    partial class ControlFloat
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label uiTitle;

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Label uiTxtCellIdentifier;
        private Label uiCellIdentifier;
        private Label uiTxtCellValue;
        private Label uiTxtCellValueMin;
        private Label uiTxtCellValueMax;
        private NumericUpDown uiCellValue;
        private Label uiCellValueMin;
        private Label uiCellValueMax;
        private Label uiCellUnit;
        private Label uiPosition;
        private Button uiEdit;

        #region Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.uiTitle = new System.Windows.Forms.Label();
            this.uiTxtCellIdentifier = new System.Windows.Forms.Label();
            this.uiCellIdentifier = new System.Windows.Forms.Label();
            this.uiTxtCellValue = new System.Windows.Forms.Label();
            this.uiTxtCellValueMin = new System.Windows.Forms.Label();
            this.uiTxtCellValueMax = new System.Windows.Forms.Label();
            this.uiCellValue = new System.Windows.Forms.NumericUpDown();
            this.uiCellValueMin = new System.Windows.Forms.Label();
            this.uiCellValueMax = new System.Windows.Forms.Label();
            this.uiCellUnit = new System.Windows.Forms.Label();
            this.uiPosition = new System.Windows.Forms.Label();
            this.uiEdit = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uiCellValue)).BeginInit();
            this.SuspendLayout();
            // 
            // Title
            // 
            this.uiTitle.BackColor = System.Drawing.Color.GhostWhite;
            this.uiTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiTitle.Location = new System.Drawing.Point(3, 4);
            this.uiTitle.Name = "uiTitle";
            this.uiTitle.Size = new System.Drawing.Size(100, 23);
            this.uiTitle.TabIndex = 0;
            this.uiTitle.Text = "Number Value";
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
            // uiTxtCellValueMin
            // 
            this.uiTxtCellValueMin.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uiTxtCellValueMin.Location = new System.Drawing.Point(421, 4);
            this.uiTxtCellValueMin.Name = "uiTxtCellValueMin";
            this.uiTxtCellValueMin.Size = new System.Drawing.Size(100, 23);
            this.uiTxtCellValueMin.TabIndex = 4;
            this.uiTxtCellValueMin.Text = "Minimum";
            this.uiTxtCellValueMin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiTxtCellValueMax
            // 
            this.uiTxtCellValueMax.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uiTxtCellValueMax.Location = new System.Drawing.Point(421, 30);
            this.uiTxtCellValueMax.Name = "uiTxtCellValueMax";
            this.uiTxtCellValueMax.Size = new System.Drawing.Size(100, 23);
            this.uiTxtCellValueMax.TabIndex = 5;
            this.uiTxtCellValueMax.Text = "Maximum";
            this.uiTxtCellValueMax.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiCellValue
            // 
            this.uiCellValue.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellValue.DecimalPlaces = 3;
            this.uiCellValue.Location = new System.Drawing.Point(215, 32);
            this.uiCellValue.Name = "uiCellValue";
            this.uiCellValue.Size = new System.Drawing.Size(110, 20);
            this.uiCellValue.TabIndex = 6;
            this.uiCellValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.uiCellValue.ValueChanged += new System.EventHandler(this.uiCellValue_ValueChanged);
            // 
            // uiCellValueMin
            // 
            this.uiCellValueMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCellValueMin.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellValueMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiCellValueMin.Location = new System.Drawing.Point(527, 5);
            this.uiCellValueMin.Name = "uiCellValueMin";
            this.uiCellValueMin.Size = new System.Drawing.Size(100, 23);
            this.uiCellValueMin.TabIndex = 7;
            this.uiCellValueMin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiCellValueMax
            // 
            this.uiCellValueMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCellValueMax.BackColor = System.Drawing.Color.GhostWhite;
            this.uiCellValueMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiCellValueMax.Location = new System.Drawing.Point(527, 30);
            this.uiCellValueMax.Name = "uiCellValueMax";
            this.uiCellValueMax.Size = new System.Drawing.Size(100, 23);
            this.uiCellValueMax.TabIndex = 8;
            this.uiCellValueMax.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.uiPosition.TabIndex = 11;
            this.uiPosition.Text = "[Row|Column]";
            this.uiPosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiEdit
            // 
            uiEdit.BackgroundImage = global::VelnefenLibrary.Properties.Resources.Edit;
            this.uiEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.uiEdit.Location = new System.Drawing.Point(640, 3);
            this.uiEdit.Name = "uiEdit";
            this.uiEdit.Size = new System.Drawing.Size(50, 50);
            this.uiEdit.TabIndex = 12;
            this.uiEdit.UseVisualStyleBackColor = true;
            this.uiEdit.Click += new System.EventHandler(this.uiEdit_Click);
            // 
            // ControlFloat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiEdit);
            this.Controls.Add(this.uiPosition);
            this.Controls.Add(this.uiCellUnit);
            this.Controls.Add(this.uiCellValueMax);
            this.Controls.Add(this.uiCellValueMin);
            this.Controls.Add(this.uiCellValue);
            this.Controls.Add(this.uiTxtCellValueMax);
            this.Controls.Add(this.uiTxtCellValueMin);
            this.Controls.Add(this.uiTxtCellValue);
            this.Controls.Add(this.uiCellIdentifier);
            this.Controls.Add(this.uiTxtCellIdentifier);
            this.Controls.Add(this.uiTitle);
            this.MinimumSize = new System.Drawing.Size(300, 56);
            this.Name = "ControlFloat";
            this.Size = new System.Drawing.Size(700, 56);
            ((System.ComponentModel.ISupportInitialize)(this.uiCellValue)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
