/*
 * Shows one matrix page cell as an editable time: labels give the title, identifier and
 * [row|column] position, an HH:mm picker holds the value, and the edit button passes that value to
 * WriteCell. Setup stores the starting value for HasChanged and may disable input by lock level.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BaseLibrary;
using VelnefenLibrary.Properties;

namespace VelnefenLibrary
{
	public partial class ControlTime : ControlMatrixCell
	{
		public ControlTime() : this(null, "Time Value", "n.a.", DateTime.Now) {}
		public ControlTime(PageTypeDefinition.Page data) : this(data, "Time Value", "n.a.", DateTime.Now) {}

		public ControlTime(PageTypeDefinition.Page data, string title, string identifier, DateTime value) : base(data)
		{
			InitializeComponent();

			try
			{
				this.OriginalValue = value;
				this.MatrixPage = data;
				this.Title = title;
				// A page at row 3, column 7 gives "[03|07]"; with no page it gives "[NULL]".
				this.Position = "[" + (data == null ? "NULL" : $"{data?.Row:D02}|{data?.Column:D02}") + "]";
				this.Identifier = identifier;
				this.Value = value;
				
				// Input is offered only while the current lock level does not exceed the page's
				// access level.
				bool displayInput = this.MatrixPage.CurrentLockLevel <= this.MatrixPage.AccessLockLevel;
				this.uiEdit.Visible = displayInput;
				this.uiCellValue.Enabled = displayInput;
			}
			catch (Exception e)
			{
				// If setup fails, the control shows "Error" and keeps the exception in
				// LastException.
				this.Title = "Error";
				this.LastException = e;
			}
		}

		private DateTime OriginalValue { get; set; }
		/// <summary>
		/// Compares the whole DateTime, so the date and seconds count even though the picker shows
		/// only hours and minutes.
		/// </summary>
		public override bool HasChanged => this.Value != this.OriginalValue;

		public string Title
		{
			get => this.uiTitle.Text;
			set => this.uiTitle.Text = value;
		}

		public string Position
		{
			get => this.uiPosition.Text;
			set => this.uiPosition.Text = value;
		}

		public string Identifier
		{
			get => this.uiCellIdentifier.Text;
			set => this.uiCellIdentifier.Text = value;
		}

		public DateTime Value
		{
			get => this.uiCellValue.Value;
			set => this.uiCellValue.Value = value;
		}

		private void uiCellValue_ValueChanged(object sender, EventArgs e)
		{
			this.uiCellValue.BackColor = this.HasChanged ? Color.DarkSeaGreen : Color.GhostWhite;
		}

		private void uiEdit_Click(object sender, EventArgs e)
		{
			this.WriteCell(this.uiCellValue.Value);
		}
	}
}
