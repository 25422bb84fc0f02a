namespace MySmartPage
{
  partial class UnitListPageControl
  {
    private System.Windows.Forms.Label lblPageControlDesignation;
    private System.Windows.Forms.ComboBox cmbPageControlUnitList;

    private void InitializeComponent()
    {
      this.lblPageControlDesignation = new System.Windows.Forms.Label();
      this.cmbPageControlUnitList = new System.Windows.Forms.ComboBox();
      //
      // cmbPageControlUnitList
      //
      this.cmbPageControlUnitList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbPageControlUnitList.Name = "cmbPageControlUnitList";
      this.cmbPageControlUnitList.Size = new System.Drawing.Size(200, 21);
      this.cmbPageControlUnitList.SelectedIndexChanged += new System.EventHandler(this.cmbPageControlUnitList_SelectedIndexChanged);
      //
      // UnitListPageControl
      //
      this.Name = "UnitListPageControl";
      this.Load += new System.EventHandler(this.UnitListPageControl_Load);
      initRow(this.lblPageControlDesignation, this.cmbPageControlUnitList);
    }
  }
}
