using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoVia
{
    partial class PageComboBox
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
            cbValue = new ComboBox();

            SuspendLayout();
            // 
            // cbValue
            // 
            cbValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbValue.DropDownStyle = ComboBoxStyle.DropDownList;
            cbValue.FormattingEnabled = true;
            cbValue.Location = new Point(136, 3);
            cbValue.Name = "cbValue";
            cbValue.Size = new Size(110, 21);
            cbValue.TabIndex = 1;
            // 
            // PageComboBox
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(cbValue);
            Name = "PageComboBox";
            Controls.SetChildIndex(lblId, 0);
            Controls.SetChildIndex(lblName, 0);
            Controls.SetChildIndex(lblUnit, 0);
            Controls.SetChildIndex(btnGet, 0);
            Controls.SetChildIndex(btnSet, 0);
            Controls.SetChildIndex(cbValue, 0);
            ResumeLayout(false);

        }

        #endregion
        protected ComboBox cbValue;
    }
}
