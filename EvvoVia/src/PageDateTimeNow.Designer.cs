using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoVia
{
    partial class PageDateTimeNow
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
            timePicker = new DateTimePicker();
            datePicker = new DateTimePicker();

            SuspendLayout();
            // 
            // timePicker
            // 
            timePicker.CustomFormat = ""; //use the system settings
            timePicker.Format = DateTimePickerFormat.Time;
            timePicker.Location = new Point(187, 3);
            timePicker.Name = "timePicker";
            timePicker.ShowUpDown = true;
            timePicker.Size = new Size(59, 20);
            timePicker.TabIndex = 2;
            // 
            // datePicker
            // 
            datePicker.CustomFormat = ""; //use the system settings
            datePicker.Format = DateTimePickerFormat.Short;
            datePicker.Location = new Point(136, 3);
            datePicker.Name = "datePicker";
            datePicker.Size = new Size(45, 20);
            datePicker.TabIndex = 1;
            // 
            // PageDateTimeNow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(timePicker);
            Controls.Add(datePicker);
            Name = "PageDateTimeNow";
            Controls.SetChildIndex(lblId, 0);
            Controls.SetChildIndex(lblName, 0);
            Controls.SetChildIndex(lblUnit, 0);
            Controls.SetChildIndex(btnGet, 0);
            Controls.SetChildIndex(btnSet, 0);
            Controls.SetChildIndex(datePicker, 0);
            Controls.SetChildIndex(timePicker, 0);
            ResumeLayout(false);

        }

        #endregion
        protected DateTimePicker timePicker;
        protected DateTimePicker datePicker;
    }
}
