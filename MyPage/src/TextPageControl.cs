/*
 * Shows one text parameter as a row with an identifier label, a help-text label, one or two
 * read-only value boxes and an edit button, and lets the user change the values in a small modal
 * dialog. Assigning PageData stores the TextPage and runs updateData, which fills the row, applies
 * the length limit, raises the semicolon warning and hides the edit button when the lock level
 * forbids changes. The edit button copies the values into a TextPageEditValue dialog, which warns
 * while any box holds a semicolon; on OK the new values go back through writeData and the row is
 * refreshed. Pressing and releasing the left button on either label hands the cursor's screen
 * position to dragAndDropPage. PageData must be assigned before any button or mouse handler runs,
 * because all of them read it.
 */
namespace MyPage
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using IData;
    using GalvoRix;

    /// <summary>
    /// Stellt das Aussehen der Textseite dar
    /// </summary>
    [Description("Control für Textseite")]
    [ToolboxItem(false)]
    internal class TextPageControl : System.Windows.Forms.UserControl, IData.IControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblAssistanceText;
        private System.Windows.Forms.Label lblIdentifier;
        private System.Windows.Forms.TextBox tbxValue1;
        private System.Windows.Forms.TextBox tbxValue2;
        private System.Windows.Forms.Button btnEdit;
        /// <summary>
        /// Page currently shown; null until PageData is set, and every handler below dereferences
        /// it.
        /// </summary>
        private TextPage _mfpData;
        /// <summary>
        /// Set by a left press on a label and cleared by the matching release, so a release is only
        /// acted on after a press that started here.
        /// </summary>
        private bool _bolDragStarted = false;
        /// <summary>
        /// When above zero, the next updateData colours the row yellow and shows a warning; a
        /// confirmed edit resets it to 0.
        /// </summary>
        private int _intNumberOfUnwantedSemicolon;
        #endregion
        #region Constructors & Destructors
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TextPageControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Aufräumarbeiten
        /// </summary>
        /// 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion
        #region Windows Form Designer generated code
        ///<summary>
        /// Erforderliche Methode für Designerunterstützung
        /// Der Inhalt der Methode darf mit Hand nicht geändert werden.
        ///</summary>
        private void InitializeComponent()
       {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextPageControl));
            this.tbxValue1 = new System.Windows.Forms.TextBox();
            this.lblIdentifier = new System.Windows.Forms.Label();
            this.tbxValue2 = new System.Windows.Forms.TextBox();
            this.lblAssistanceText = new System.Windows.Forms.Label();
            this.btnEdit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbxValue1
            // 
            this.tbxValue1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxValue1.Location = new System.Drawing.Point(288, 4);
            this.tbxValue1.MaxLength = 8;
            this.tbxValue1.Name = "tbxValue1";
            this.tbxValue1.ReadOnly = true;
            this.tbxValue1.Size = new System.Drawing.Size(120, 21);
            this.tbxValue1.TabIndex = 2;
            this.tbxValue1.Text = "Wert 1";
            // 
            // lblIdentifier
            // 
            this.lblIdentifier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblIdentifier.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIdentifier.Location = new System.Drawing.Point(3, 3);
            this.lblIdentifier.Name = "lblIdentifier";
            this.lblIdentifier.Size = new System.Drawing.Size(73, 23);
            this.lblIdentifier.TabIndex = 1;
            this.lblIdentifier.Text = "Bezeichner";
            this.lblIdentifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblIdentifier.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PageMouseDown);
            this.lblIdentifier.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PageMouseUp);
            // 
            // tbxValue2
            // 
            this.tbxValue2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxValue2.Location = new System.Drawing.Point(414, 4);
            this.tbxValue2.MaxLength = 8;
            this.tbxValue2.Name = "tbxValue2";
            this.tbxValue2.ReadOnly = true;
            this.tbxValue2.Size = new System.Drawing.Size(120, 21);
            this.tbxValue2.TabIndex = 3;
            this.tbxValue2.Text = "Wert 2";
            // 
            // lblAssistanceText
            // 
            this.lblAssistanceText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAssistanceText.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAssistanceText.Location = new System.Drawing.Point(82, 3);
            this.lblAssistanceText.Name = "lblAssistanceText";
            this.lblAssistanceText.Size = new System.Drawing.Size(200, 23);
            this.lblAssistanceText.TabIndex = 13;
            this.lblAssistanceText.Text = "Hilfestext";
            this.lblAssistanceText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAssistanceText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PageMouseDown);
            this.lblAssistanceText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PageMouseUp);
            // 
            // btnEdit
            // 
            this.btnEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImage")));
            this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnEdit.Location = new System.Drawing.Point(540, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(24, 23);
            this.btnEdit.TabIndex = 14;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // TextPageControl
            // 
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.lblAssistanceText);
            this.Controls.Add(this.tbxValue2);
            this.Controls.Add(this.tbxValue1);
            this.Controls.Add(this.lblIdentifier);
            this.Name = "TextPage";
            this.Size = new System.Drawing.Size(567, 29);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gibt Vatiable für die falsche(n) Semikolons zurück
        /// </summary>
        public int NumberOfUnwantedSemicolon
        {
            get
            {
                return _intNumberOfUnwantedSemicolon;
            }
            // Set this before PageData, because the PageData setter runs updateData, which reads
            // the count at that moment.
            set
            {
                _intNumberOfUnwantedSemicolon = value;
            }
        }
        #endregion
        #region IControl Members

        /// <summary>
        /// Schreibt alle Daten einer Seite in das Control
        /// </summary>
        public IData.IPage PageData
        {
            set
            {
                // A page that is not a TextPage makes the cast throw InvalidCastException; null
                // passes the cast and then fails with NullReferenceException inside updateData.
                _mfpData = (TextPage)value;
                this.updateData();
            }
            get
            {
                return _mfpData;
            }
        }
        #endregion
        /// <summary>
        /// Updatet die Daten
        /// </summary>
        private void updateData()
        {
            lblAssistanceText.Text = _mfpData.AssistanceText;
            lblIdentifier.Text = _mfpData.Identifier;
            // With one text, the first box grows to 246 wide, which is 120 + 6 + 120, so it spans
            // from x 288 to 534 and covers the slot of the hidden second box. Any count other than
            // 1 or 2 leaves the designer texts in both boxes.
            switch (_mfpData.IntNumberOfTexts)
            {
                case 1:
                    tbxValue1.Text = _mfpData.Text[0];
                    tbxValue1.Size = new Size(246, 21);
                    tbxValue2.Visible = false;
                    break;
                case 2:
                    tbxValue1.Text = _mfpData.Text[0];
                    tbxValue2.Text = _mfpData.Text[1];
                    break;
                default :
                    break;
            }
            // Both boxes get the same limit. MaxLength only restricts typed input, so longer
            // stored texts set above are still shown in full.
            tbxValue1.MaxLength = _mfpData.NumberOfChar;
            tbxValue2.MaxLength = _mfpData.NumberOfChar;
            // The warning appears on every updateData while the count is above zero, so each new
            // PageData assignment repeats it.
            if (_intNumberOfUnwantedSemicolon > 0)
            {
                this.BackColor = Color.Yellow;
                ResourceFormatter VELNEFENResource = ResourceFormatter.CreateInstance();
                // Each "#" in the resource text is replaced by the help text, so the message names
                // the affected parameter.
                MessageBox.Show(VELNEFENResource.getString("textsemicolon").Replace("#", _mfpData.AssistanceText), VELNEFENResource.getString("warning"),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            //Wenn der aktuelle Loclevel größer als der Loclevel des Parameters ist darf
            //er nicht geändert werden
            if (_mfpData.CurrentLoclevel > _mfpData.Loclevel)
            {
                // This is the exact opposite of the test in btnEdit_Click, so a hidden button and
                // a refused edit always go together.
                btnEdit.Visible = false;
            }
        }
        /// <summary>
        /// Ruft die Funktion zum Anzeigen des Textbereiches auf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            //Prüfen, ob der Parameter bearbeitet werden darf
            if (_mfpData.Loclevel >= _mfpData.CurrentLoclevel)
            {
                //Der Title der neuen Form wird mit dem Hilfetext des Parameters befüllt
                TextPageEditValue CALECeditvalue = new TextPageEditValue(_mfpData.AssistanceText);
                //Die Position des Formularsfenster wird berechnet
                Point pointPosition =  this.PointToScreen(btnEdit.Location);
                // PointToScreen turns the button's position in this control into screen
                // coordinates, and subtracting the dialog's width puts the dialog's right edge at
                // the button's left edge. This takes effect only because the dialog uses
                // StartPosition Manual.
                CALECeditvalue.SetDesktopLocation(pointPosition.X - CALECeditvalue.Width, pointPosition.Y);
                // Same layout rule as updateData. With one text, the first box grows to 279 wide,
                // running from x 8 to the second box's right edge at 152 + 135 = 287.
                switch (_mfpData.IntNumberOfTexts)
                {
                    case 1:
                        CALECeditvalue.tbxValue1.Text = _mfpData.Text[0];
                        CALECeditvalue.tbxValue1.Size = new Size(279, 20);
                        CALECeditvalue.tbxValue2.Visible = false;
                        break;
                    case 2:
                        CALECeditvalue.tbxValue1.Text = _mfpData.Text[0];
                        CALECeditvalue.tbxValue2.Text = _mfpData.Text[1];
                        break;
                    default:
                        break;
                }
                // Filling the boxes above already fires InputTextChanged, so a stored value that
                // contains a semicolon brings up the warning before the dialog appears.
                CALECeditvalue.tbxValue1.MaxLength = _mfpData.NumberOfChar;
                CALECeditvalue.tbxValue2.MaxLength = _mfpData.NumberOfChar;
                // OK comes from the Parametrieren button or from Return in EditKeyDown. Cancel or
                // closing the window leaves the page unchanged.
                if (CALECeditvalue.ShowDialog() == DialogResult.OK)
               {
                    // For counts other than 1 or 2 the array stays null, and writeData receives
                    // null.
                    string[] strValue = null;
                    switch (_mfpData.IntNumberOfTexts)
                    {
                        case 1:
                            strValue = new string[1];
                            strValue[0] = CALECeditvalue.tbxValue1.Text;
                            break;
                        case 2:
                            strValue = new string[2];
                            strValue[0] = CALECeditvalue.tbxValue1.Text;
                            strValue[1] = CALECeditvalue.tbxValue2.Text;
                            break;
                        default:
                            break;
                    }
                    // The dialog only warns about semicolons; the text is passed on exactly as
                    // typed.
                    _mfpData.writeData(strValue);
                    // Cleared before the refresh so that updateData does not repeat the warning
                    // after a confirmed edit.
                    _intNumberOfUnwantedSemicolon = 0;
                    updateData();
                }
            }
        }

        /// <summary>
        /// Prüft, ob das Semikolon in der Eingabe enthalten ist
        /// </summary>
        /// <param name="strTextToCheck"></param>
        /// <returns></returns>
        private bool checkTextForSemicolons(string strTextToCheck)
        {
            // Matches any semicolon in the string; a null argument throws NullReferenceException.
            return strTextToCheck.Contains(";");
        }
		private void PageMouseDown(object sender, MouseEventArgs e)
		{			
			// Only the left button starts a drag, and the hand cursor shows that one is under way.
			if (e.Button == MouseButtons.Left)
			{
                Cursor = Cursors.Hand;
				_bolDragStarted = true;
			}
        }
		private void PageMouseUp(object sender, MouseEventArgs e)
		{
			// A release without an earlier press on these labels, for example one that began
			// elsewhere, is ignored.
			if (e.Button == MouseButtons.Left && _bolDragStarted == true)
			{
                Cursor = Cursors.Default;
				_bolDragStarted = false;
				// While the button is held down, the label that got MouseDown keeps mouse capture
				// and also gets MouseUp. The cursor's screen position is passed on (under Mono a
				// mouse-up outside the label carries no usable e.Location).
				Control senderControl = (Control) sender;
				int mX = Control.MousePosition.X;
				int mY = Control.MousePosition.Y;
				
				// The coordinates are screen coordinates, not coordinates relative to the label.
				_mfpData.dragAndDropPage(mX, mY);
			}
		}
    }
    #region EditValue
    /// <summary>
    /// Definiert das Erscheinungsbild des Textbereiches
    /// </summary>
    [Description("Formular zur Parametrierung von Textwerten")]
    [ToolboxItem(false)]
    internal class TextPageEditValue : System.Windows.Forms.Form
    {
        /// <summary>
        /// Becomes true once the semicolon warning has been shown, so later keystrokes do not show
        /// the message box again until every box is free of semicolons.
        /// </summary>
        private bool _bolActiveWarning;

        private System.ComponentModel.IContainer components;
        #region Windows-Komponenten
        /// <summary>
        /// Public so that TextPageControl can fill, resize and read the boxes directly.
        /// </summary>
        public System.Windows.Forms.TextBox tbxValue1;
        public System.Windows.Forms.TextBox tbxValue2;
        public System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.Button btnParametrieren;
        #endregion


        /// <summary>
        /// Der Konstruktor
        /// </summary>
        public TextPageEditValue(string strTitel)
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the buttons only exist from then on; the
            // resource captions replace the designer captions.
            ResourceFormatter VELNEFENResource = ResourceFormatter.CreateInstance();
            // The title is also inserted into the semicolon warning through the "#" replacement.
            this.Text = strTitel;
            btnParametrieren.Text = VELNEFENResource.getString("parameterisation");
            btnCancel.Text = VELNEFENResource.getString("cancel");
        }
        /// <summary>
        /// Prüft, ob der Benutzer die Return-Taste drückt und führt eine bestimmte Aktion aus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Setting DialogResult on a modal form ends ShowDialog with OK; the caller then
                // reads the boxes.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// Prüft, ob die Eingabe gültig ist und löst gegebenenfalls eine Waarnung aus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputTextChanged(object sender, EventArgs e)
        {
            // Both boxes are checked even when the second one is hidden. That box then keeps its
            // designer text, which has no semicolon.
            if (tbxValue1.Text.Contains(";") || tbxValue2.Text.Contains(";"))
            {
                this.BackColor = Color.Yellow;
                if (_bolActiveWarning == false)
                {
                    ResourceFormatter VELNEFENResource = ResourceFormatter.CreateInstance();
                    MessageBox.Show(VELNEFENResource.getString("textsemicolon").Replace("#", this.Text), VELNEFENResource.getString("warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                _bolActiveWarning = true;
            }
            else
            {
                // Clearing the flag means the next semicolon that is typed warns again.
                this.BackColor = SystemColors.Control;
                _bolActiveWarning = false;
            }
        }
        /// <summary>
        /// Bereinigen der verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnParametrieren = new System.Windows.Forms.Button();
            this.tbxValue2 = new System.Windows.Forms.TextBox();
            this.tbxValue1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(8, 37);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnParametrieren
            // 
            this.btnParametrieren.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnParametrieren.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnParametrieren.Location = new System.Drawing.Point(184, 37);
            this.btnParametrieren.Name = "btnParametrieren";
            this.btnParametrieren.Size = new System.Drawing.Size(100, 23);
            this.btnParametrieren.TabIndex = 1;
            this.btnParametrieren.Text = "Parametrieren";
            // 
            // tbxValue2
            // 
            this.tbxValue2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxValue2.Location = new System.Drawing.Point(152, 8);
            this.tbxValue2.MaxLength = 8;
            this.tbxValue2.Name = "tbxValue2";
            this.tbxValue2.Size = new System.Drawing.Size(135, 20);
            this.tbxValue2.TabIndex = 5;
            this.tbxValue2.Text = "Wert 2";
            this.tbxValue2.TextChanged += new System.EventHandler(this.InputTextChanged);
            this.tbxValue2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditKeyDown);
            // 
            // tbxValue1
            // 
            this.tbxValue1.Location = new System.Drawing.Point(8, 8);
            this.tbxValue1.MaxLength = 8;
            this.tbxValue1.Name = "tbxValue1";
            this.tbxValue1.Size = new System.Drawing.Size(135, 20);
            this.tbxValue1.TabIndex = 4;
            this.tbxValue1.Text = "Wert 1";
            this.tbxValue1.TextChanged += new System.EventHandler(this.InputTextChanged);
            this.tbxValue1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditKeyDown);
            // 
            // TextPageEditValue
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(296, 72);
            this.Controls.Add(this.tbxValue2);
            this.Controls.Add(this.tbxValue1);
            this.Controls.Add(this.btnParametrieren);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextPageEditValue";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }    
    #endregion
}
