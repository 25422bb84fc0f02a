using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoVia
{
    partial class PageNumericUpDown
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
            numValue = new NumericUpDown();
            ((ISupportInitialize)numValue).BeginInit();
            SuspendLayout();
            // 
            // numValue
            // 
            numValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            numValue.Location = new Point(136, 3);
            numValue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            numValue.Name = "numValue";
            numValue.Size = new Size(102, 20);
            numValue.TabIndex = 1;
            // 
            // PageNumericUpDown
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(numValue);
            Name = "PageNumericUpDown";
            Controls.SetChildIndex(lblId, 0);
            Controls.SetChildIndex(lblName, 0);
            Controls.SetChildIndex(lblUnit, 0);
            Controls.SetChildIndex(btnGet, 0);
            Controls.SetChildIndex(btnSet, 0);
            Controls.SetChildIndex(numValue, 0);
            ((ISupportInitialize)numValue).EndInit();
            ResumeLayout(false);

        }

        #endregion
        protected NumericUpDown numValue;
    }
}
