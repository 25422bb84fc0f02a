using System.Windows.Forms;
using VelnefenLibrary.Properties;

namespace VelnefenLibrary
{
    partial class ControlInfo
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
        private Label uiPosition;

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
            this.uiPosition = new System.Windows.Forms.Label();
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
            // ControlInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiPosition);
            this.Controls.Add(this.uiCellIdentifier);
            this.Controls.Add(this.uiTxtCellIdentifier);
            this.Controls.Add(this.uiTitle);
            this.MinimumSize = new System.Drawing.Size(630, 56);
            this.Name = "ControlInfo";
            this.Size = new System.Drawing.Size(700, 56);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
