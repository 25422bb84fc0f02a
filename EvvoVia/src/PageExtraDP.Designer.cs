using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoVia
{
    partial class PageExtraDP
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
            tbValue = new TextBox();
            btnEdit = new Button();
            SuspendLayout();
            // 
            // tbValue
            // 
            tbValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbValue.Location = new Point(136, 3);
            tbValue.Name = "tbValue";
            tbValue.Size = new Size(78, 20);
            tbValue.TabIndex = 1;
            // 
            // btnEdit
            // 
            btnEdit.Image = Properties.Resources.edit;
            btnEdit.Location = new Point(220, 0);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(26, 26);
            btnEdit.TabIndex = 2;
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += btnEdit_Click;
            // 
            // PageExtraDP
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnEdit);
            Controls.Add(tbValue);
            Name = "PageExtraDP";
            Controls.SetChildIndex(lblId, 0);
            Controls.SetChildIndex(lblName, 0);
            Controls.SetChildIndex(lblUnit, 0);
            Controls.SetChildIndex(btnGet, 0);
            Controls.SetChildIndex(btnSet, 0);
            Controls.SetChildIndex(tbValue, 0);
            Controls.SetChildIndex(btnEdit, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        protected TextBox tbValue;
        private Button btnEdit;
    }
}
