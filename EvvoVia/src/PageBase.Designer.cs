using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoVia
{
    partial class PageBase
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnSet = new Button();
            btnGet = new Button();
            lblUnit = new Label();
            lblName = new Label();
            lblId = new Label();
            toolTip = new ToolTip(components);

            SuspendLayout();
            // 
            // btnSet
            // 
            btnSet.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSet.Image = Properties.Resources.save;
            btnSet.Location = new Point(322, 0);
            btnSet.Name = "btnSet";
            btnSet.Size = new Size(26, 26);
            btnSet.TabIndex = 104;
            btnSet.UseVisualStyleBackColor = true;
            btnSet.Click += btnSet_Click;
            // 
            // btnGet
            // 
            btnGet.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnGet.Image = Properties.Resources.update;
            btnGet.Location = new Point(294, 0);
            btnGet.Name = "btnGet";
            btnGet.Size = new Size(26, 26);
            btnGet.TabIndex = 103;
            btnGet.UseVisualStyleBackColor = true;
            btnGet.Click += btnGet_Click;
            // 
            // lblUnit
            // 
            lblUnit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblUnit.BorderStyle = BorderStyle.FixedSingle;
            lblUnit.Location = new Point(252, 3);
            lblUnit.Name = "lblUnit";
            lblUnit.Size = new Size(40, 20);
            lblUnit.TabIndex = 102;
            lblUnit.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblName
            // 
            lblName.BorderStyle = BorderStyle.FixedSingle;
            lblName.Location = new Point(30, 1);
            lblName.Name = "lblName";
            lblName.Size = new Size(120, 24);
            lblName.TabIndex = 101;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblId
            // 
            lblId.BorderStyle = BorderStyle.FixedSingle;
            lblId.Location = new Point(0, 1);
            lblId.Name = "lblId";
            lblId.Size = new Size(28, 24);
            lblId.TabIndex = 100;
            lblId.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // PageBase
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnSet);
            Controls.Add(btnGet);
            Controls.Add(lblUnit);
            Controls.Add(lblName);
            Controls.Add(lblId);
            Name = "PageBase";
            Size = new Size(350, 26);
            ResumeLayout(false);
            // Hooked after the layout: Mono scales the fonts here, before a derived page has made
            // the controls its SetGeometry moves.
            Resize += PageBase_Resize;
        }

        #endregion

        protected Button btnSet;
        protected Button btnGet;
        protected Label lblUnit;
        protected Label lblName;
        protected Label lblId;
        protected ToolTip toolTip;
    }
}
