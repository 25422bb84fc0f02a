namespace SyvoVel
{
	partial class AmfloMAGBasic
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.Label uiSN_Text;
		private System.Windows.Forms.TextBox uiSN;
		private System.Windows.Forms.TextBox uiDN;
		private System.Windows.Forms.Label uiDN_Text;
		private System.Windows.Forms.TextBox uiGain;
		private System.Windows.Forms.Label uiGain_Text;
		private System.Windows.Forms.TextBox uiOffset;
		private System.Windows.Forms.Label uiOffset_Text;
		private System.Windows.Forms.TextBox uiPulseValue;
		private System.Windows.Forms.Label uiPulseValue_Text;
		private System.Windows.Forms.TextBox uiCutOff;
		private System.Windows.Forms.Label uiCutOff_Text;
		private System.Windows.Forms.TextBox uiVersion;
		private System.Windows.Forms.Label uiVersion_Text;
		private System.Windows.Forms.TextBox uiFredsMagicNumber;
		private System.Windows.Forms.Label uiFredsMagicNumber_Text;
		private System.Windows.Forms.TextBox uiFilter;
		private System.Windows.Forms.Label uiFilter_Text;
		private System.Windows.Forms.Label uiFlowDirection_Text;
		private System.Windows.Forms.Button uiSN_Write;
		private System.Windows.Forms.Button uiDN_Write;
		private System.Windows.Forms.Button uiGain_Write;
		private System.Windows.Forms.Button uiOffset_Write;
		private System.Windows.Forms.Button uiPulseValue_Write;
		private System.Windows.Forms.Button uiCutOff_Write;
		private System.Windows.Forms.Button uiFredsMagicNumber_Write;
		private System.Windows.Forms.Button uiFilter_Write;
		private System.Windows.Forms.Button uiFlowDirection_Write;
		private System.Windows.Forms.CheckBox uiFlowDirection;
		private System.Windows.Forms.Label uiTitle;

		private System.Windows.Forms.DataVisualization.Charting.Chart uiChart;
		private System.Windows.Forms.ListView uiLinearization;

		private System.Windows.Forms.ColumnHeader Number;
		private System.Windows.Forms.ColumnHeader Speed;
		private System.Windows.Forms.ColumnHeader Factor;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton uiFlowChart_Toggle;
		private System.Windows.Forms.ToolStripButton uiLinTable;
		private System.Windows.Forms.ToolStripButton uiUnlock;
		private System.Windows.Forms.ToolStripButton uiExport;
		private System.Windows.Forms.Label uiLinearization_Text;
		private System.Windows.Forms.Button uiWrite;
		private System.Windows.Forms.ProgressBar uiProgressBar;
		private System.Windows.Forms.Label uiModifiedByMode;
		private System.Windows.Forms.ToolStripButton uiService;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
			System.Windows.Forms.DataVisualization.Charting.Title title1 = new System.Windows.Forms.DataVisualization.Charting.Title();
			this.uiSN_Text = new System.Windows.Forms.Label();
			this.uiSN = new System.Windows.Forms.TextBox();
			this.uiDN = new System.Windows.Forms.TextBox();
			this.uiDN_Text = new System.Windows.Forms.Label();
			this.uiGain = new System.Windows.Forms.TextBox();
			this.uiGain_Text = new System.Windows.Forms.Label();
			this.uiOffset = new System.Windows.Forms.TextBox();
			this.uiOffset_Text = new System.Windows.Forms.Label();
			this.uiPulseValue = new System.Windows.Forms.TextBox();
			this.uiPulseValue_Text = new System.Windows.Forms.Label();
			this.uiCutOff = new System.Windows.Forms.TextBox();
			this.uiCutOff_Text = new System.Windows.Forms.Label();
			this.uiVersion = new System.Windows.Forms.TextBox();
			this.uiVersion_Text = new System.Windows.Forms.Label();
			this.uiFredsMagicNumber = new System.Windows.Forms.TextBox();
			this.uiFredsMagicNumber_Text = new System.Windows.Forms.Label();
			this.uiFilter = new System.Windows.Forms.TextBox();
			this.uiFilter_Text = new System.Windows.Forms.Label();
			this.uiFlowDirection_Text = new System.Windows.Forms.Label();
			this.uiFlowDirection = new System.Windows.Forms.CheckBox();
			this.uiTitle = new System.Windows.Forms.Label();
			this.uiChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
			this.uiLinearization = new System.Windows.Forms.ListView();
			this.Number = new System.Windows.Forms.ColumnHeader();
			this.Speed = new System.Windows.Forms.ColumnHeader();
			this.Factor = new System.Windows.Forms.ColumnHeader();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.uiLinTable = new System.Windows.Forms.ToolStripButton();
			this.uiFlowChart_Toggle = new System.Windows.Forms.ToolStripButton();
			this.uiExport = new System.Windows.Forms.ToolStripButton();
			this.uiService = new System.Windows.Forms.ToolStripButton();
			this.uiUnlock = new System.Windows.Forms.ToolStripButton();
			this.uiLinearization_Text = new System.Windows.Forms.Label();
			this.uiProgressBar = new System.Windows.Forms.ProgressBar();
			this.uiModifiedByMode = new System.Windows.Forms.Label();
			this.uiWrite = new System.Windows.Forms.Button();
			this.uiFlowDirection_Write = new System.Windows.Forms.Button();
			this.uiFilter_Write = new System.Windows.Forms.Button();
			this.uiFredsMagicNumber_Write = new System.Windows.Forms.Button();
			this.uiCutOff_Write = new System.Windows.Forms.Button();
			this.uiPulseValue_Write = new System.Windows.Forms.Button();
			this.uiOffset_Write = new System.Windows.Forms.Button();
			this.uiGain_Write = new System.Windows.Forms.Button();
			this.uiDN_Write = new System.Windows.Forms.Button();
			this.uiSN_Write = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.uiChart)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// uiSN_Text
			// 
			this.uiSN_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiSN_Text.Location = new System.Drawing.Point(3, 91);
			this.uiSN_Text.Name = "uiSN_Text";
			this.uiSN_Text.Size = new System.Drawing.Size(160, 23);
			this.uiSN_Text.TabIndex = 0;
			this.uiSN_Text.Text = "Serien-Nummer";
			this.uiSN_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiSN
			// 
			this.uiSN.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiSN.Location = new System.Drawing.Point(169, 92);
			this.uiSN.Name = "uiSN";
			this.uiSN.Size = new System.Drawing.Size(100, 23);
			this.uiSN.TabIndex = 1;
			this.uiSN.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiSN.MaxLength = 7;
			this.uiSN.TextChanged += new System.EventHandler(this.uiSN_TextChanged);
			// 
			// uiDN
			// 
			this.uiDN.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiDN.Location = new System.Drawing.Point(169, 121);
			this.uiDN.Name = "uiDN";
			this.uiDN.Size = new System.Drawing.Size(100, 23);
			this.uiDN.TabIndex = 3;
			this.uiDN.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiDN.MaxLength = 4;
			this.uiDN.TextChanged += new System.EventHandler(this.uiDN_TextChanged);
			// 
			// uiDN_Text
			// 
			this.uiDN_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiDN_Text.Location = new System.Drawing.Point(3, 120);
			this.uiDN_Text.Name = "uiDN_Text";
			this.uiDN_Text.Size = new System.Drawing.Size(160, 23);
			this.uiDN_Text.TabIndex = 2;
			this.uiDN_Text.Text = "Nennweite";
			this.uiDN_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiGain
			// 
			this.uiGain.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiGain.Location = new System.Drawing.Point(169, 150);
			this.uiGain.Name = "uiGain";
			this.uiGain.Size = new System.Drawing.Size(100, 23);
			this.uiGain.TabIndex = 5;
			this.uiGain.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiGain.MaxLength = 7;
			this.uiGain.TextChanged += new System.EventHandler(this.uiGain_TextChanged);
			// 
			// uiGain_Text
			// 
			this.uiGain_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiGain_Text.Location = new System.Drawing.Point(3, 149);
			this.uiGain_Text.Name = "uiGain_Text";
			this.uiGain_Text.Size = new System.Drawing.Size(160, 23);
			this.uiGain_Text.TabIndex = 4;
			this.uiGain_Text.Text = "Gain";
			this.uiGain_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiOffset
			// 
			this.uiOffset.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiOffset.Location = new System.Drawing.Point(169, 179);
			this.uiOffset.Name = "uiOffset";
			this.uiOffset.Size = new System.Drawing.Size(100, 23);
			this.uiOffset.TabIndex = 7;
			this.uiOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiOffset.MaxLength = 6;
			this.uiOffset.TextChanged += new System.EventHandler(this.uiOffset_TextChanged);
			// 
			// uiOffset_Text
			// 
			this.uiOffset_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiOffset_Text.Location = new System.Drawing.Point(3, 178);
			this.uiOffset_Text.Name = "uiOffset_Text";
			this.uiOffset_Text.Size = new System.Drawing.Size(160, 23);
			this.uiOffset_Text.TabIndex = 6;
			this.uiOffset_Text.Text = "Offset";
			this.uiOffset_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiPulseValue
			// 
			this.uiPulseValue.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiPulseValue.Location = new System.Drawing.Point(169, 208);
			this.uiPulseValue.Name = "uiPulseValue";
			this.uiPulseValue.Size = new System.Drawing.Size(100, 23);
			this.uiPulseValue.TabIndex = 9;
			this.uiPulseValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiPulseValue.MaxLength = 4;
			this.uiPulseValue.TextChanged += new System.EventHandler(this.uiPulseValue_TextChanged);
			// 
			// uiPulseValue_Text
			// 
			this.uiPulseValue_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiPulseValue_Text.Location = new System.Drawing.Point(3, 207);
			this.uiPulseValue_Text.Name = "uiPulseValue_Text";
			this.uiPulseValue_Text.Size = new System.Drawing.Size(160, 23);
			this.uiPulseValue_Text.TabIndex = 8;
			this.uiPulseValue_Text.Text = "Pulswertigkeit";
			this.uiPulseValue_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiCutOff
			// 
			this.uiCutOff.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiCutOff.Location = new System.Drawing.Point(169, 237);
			this.uiCutOff.Name = "uiCutOff";
			this.uiCutOff.Size = new System.Drawing.Size(100, 23);
			this.uiCutOff.TabIndex = 11;
			this.uiCutOff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiCutOff.MaxLength = 4;
			this.uiCutOff.TextChanged += new System.EventHandler(this.uiCutOff_TextChanged);
			// 
			// uiCutOff_Text
			// 
			this.uiCutOff_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiCutOff_Text.Location = new System.Drawing.Point(3, 236);
			this.uiCutOff_Text.Name = "uiCutOff_Text";
			this.uiCutOff_Text.Size = new System.Drawing.Size(160, 23);
			this.uiCutOff_Text.TabIndex = 10;
			this.uiCutOff_Text.Text = "Cuttoff";
			this.uiCutOff_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiVersion
			// 
			this.uiVersion.Enabled = false;
			this.uiVersion.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiVersion.Location = new System.Drawing.Point(169, 266);
			this.uiVersion.Name = "uiVersion";
			this.uiVersion.Size = new System.Drawing.Size(100, 23);
			this.uiVersion.TabIndex = 13;
			this.uiVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// uiVersion_Text
			// 
			this.uiVersion_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiVersion_Text.Location = new System.Drawing.Point(3, 265);
			this.uiVersion_Text.Name = "uiVersion_Text";
			this.uiVersion_Text.Size = new System.Drawing.Size(160, 23);
			this.uiVersion_Text.TabIndex = 12;
			this.uiVersion_Text.Text = "Version";
			this.uiVersion_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiFredsMagicNumber
			// 
			this.uiFredsMagicNumber.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiFredsMagicNumber.Location = new System.Drawing.Point(169, 342);
			this.uiFredsMagicNumber.Name = "uiFredsMagicNumber";
			this.uiFredsMagicNumber.Size = new System.Drawing.Size(100, 23);
			this.uiFredsMagicNumber.TabIndex = 15;
			this.uiFredsMagicNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiFredsMagicNumber.Visible = false;
			this.uiFredsMagicNumber.MaxLength = 1;
			this.uiFredsMagicNumber.TextChanged += new System.EventHandler(this.uiFredsMagicNumber_TextChanged);
			// 
			// uiFredsMagicNumber_Text
			// 
			this.uiFredsMagicNumber_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiFredsMagicNumber_Text.Location = new System.Drawing.Point(3, 341);
			this.uiFredsMagicNumber_Text.Name = "uiFredsMagicNumber_Text";
			this.uiFredsMagicNumber_Text.Size = new System.Drawing.Size(160, 23);
			this.uiFredsMagicNumber_Text.TabIndex = 14;
			this.uiFredsMagicNumber_Text.Text = "Max' magische Zahl";
			this.uiFredsMagicNumber_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.uiFredsMagicNumber_Text.Visible = false;
			// 
			// uiFilter
			// 
			this.uiFilter.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiFilter.Location = new System.Drawing.Point(169, 318);
			this.uiFilter.Name = "uiFilter";
			this.uiFilter.Size = new System.Drawing.Size(100, 23);
			this.uiFilter.TabIndex = 17;
			this.uiFilter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.uiFilter.Visible = false;
			this.uiFilter.MaxLength = 2;
			this.uiFilter.TextChanged += new System.EventHandler(this.uiFilter_TextChanged);
			// 
			// uiFilter_Text
			// 
			this.uiFilter_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiFilter_Text.Location = new System.Drawing.Point(3, 317);
			this.uiFilter_Text.Name = "uiFilter_Text";
			this.uiFilter_Text.Size = new System.Drawing.Size(160, 23);
			this.uiFilter_Text.TabIndex = 16;
			this.uiFilter_Text.Text = "Filter";
			this.uiFilter_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.uiFilter_Text.Visible = false;
			// 
			// uiFlowDirection_Text
			// 
			this.uiFlowDirection_Text.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiFlowDirection_Text.Location = new System.Drawing.Point(3, 294);
			this.uiFlowDirection_Text.Name = "uiFlowDirection_Text";
			this.uiFlowDirection_Text.Size = new System.Drawing.Size(160, 23);
			this.uiFlowDirection_Text.TabIndex = 18;
			this.uiFlowDirection_Text.Text = "Durchfluß vorwärts";
			this.uiFlowDirection_Text.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// uiFlowDirection
			// 
			this.uiFlowDirection.BackColor = System.Drawing.SystemColors.Control;
			this.uiFlowDirection.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.uiFlowDirection.Font = new System.Drawing.Font("Liberation Sans", 10F);
			this.uiFlowDirection.Location = new System.Drawing.Point(169, 294);
			this.uiFlowDirection.Name = "uiFlowDirection";
			this.uiFlowDirection.Size = new System.Drawing.Size(100, 24);
			this.uiFlowDirection.TabIndex = 29;
			this.uiFlowDirection.UseVisualStyleBackColor = false;
			this.uiFlowDirection.CheckedChanged += new System.EventHandler(this.uiFlowDirection_CheckedChanged);
			// 
			// uiTitle
			// 
			this.uiTitle.Font = new System.Drawing.Font("Liberation Sans", 20F);
			this.uiTitle.Location = new System.Drawing.Point(6, 34);
			this.uiTitle.Name = "uiTitle";
			this.uiTitle.Size = new System.Drawing.Size(292, 54);
			this.uiTitle.TabIndex = 30;
			this.uiTitle.Text = "#AMFLO MAG";
			this.uiTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.uiTitle.DoubleClick += new System.EventHandler(this.uiTitle_DoubleClick);
			// 
			// uiChart
			// 
			this.uiChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.uiChart.BackColor = System.Drawing.Color.Transparent;
			chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.DarkGray;
			chartArea1.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
			chartArea1.AxisX.Title = "Time [units]";
			chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.DarkGray;
			chartArea1.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
			chartArea1.AxisY.Title = "Flow [%]";
			chartArea1.BackColor = System.Drawing.Color.White;
			chartArea1.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.LeftRight;
			chartArea1.BackSecondaryColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			chartArea1.Name = "uiChartArea";
			this.uiChart.ChartAreas.Add(chartArea1);
			this.uiChart.IsSoftShadows = false;
			this.uiChart.Location = new System.Drawing.Point(304, 34);
			this.uiChart.Name = "uiChart";
			series1.ChartArea = "uiChartArea";
			series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
			series1.Color = System.Drawing.Color.Red;
			series1.Font = new System.Drawing.Font("Liberation Sans", 8F);
			series1.IsVisibleInLegend = false;
			series1.Name = "uiData";
			this.uiChart.Series.Add(series1);
			this.uiChart.Size = new System.Drawing.Size(385, 345);
			this.uiChart.TabIndex = 31;
			this.uiChart.Text = "chart1";
			title1.Font = new System.Drawing.Font("Liberation Sans", 16F, System.Drawing.FontStyle.Bold);
			title1.Name = "uiChartTitle";
			title1.Text = "Flow Graph";
			this.uiChart.Titles.Add(title1);
			// 
			// uiLinearization
			// 
			this.uiLinearization.AutoArrange = false;
			this.uiLinearization.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.Number,
			this.Speed,
			this.Factor});
			this.uiLinearization.Font = new System.Drawing.Font("Liberation Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiLinearization.FullRowSelect = true;
			this.uiLinearization.GridLines = true;
			this.uiLinearization.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.uiLinearization.HideSelection = false;
			this.uiLinearization.Location = new System.Drawing.Point(316, 91);
			this.uiLinearization.Name = "uiLinearization";
			this.uiLinearization.Size = new System.Drawing.Size(284, 227);
			this.uiLinearization.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.uiLinearization.TabIndex = 32;
			this.uiLinearization.UseCompatibleStateImageBehavior = false;
			this.uiLinearization.View = System.Windows.Forms.View.Details;
			this.uiLinearization.Visible = false;
			this.uiLinearization.SizeChanged += new System.EventHandler(this.uiLinearization_SizeChanged);
			// 
			// Number
			// 
			this.Number.Text = "Nr.";
			this.Number.Width = 40;
			// 
			// Speed
			// 
			this.Speed.Text = "Speed";
			this.Speed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Speed.Width = 120;
			// 
			// Factor
			// 
			this.Factor.Text = "Factor";
			this.Factor.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Factor.Width = 120;
			// 
			// toolStrip1
			// 
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.uiLinTable,
			this.uiFlowChart_Toggle,
			this.uiExport,
			this.uiService,
			this.uiUnlock});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 1, 2);
			this.toolStrip1.Size = new System.Drawing.Size(700, 40);
			this.toolStrip1.TabIndex = 35;
			// 
			// uiLinTable
			// 
			this.uiLinTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiLinTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.uiLinTable.Image = global::SyvoVel.Properties.Resources.Table_32x32;
			this.uiLinTable.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.uiLinTable.Name = "uiLinTable";
			this.uiLinTable.Size = new System.Drawing.Size(36, 35);
			this.uiLinTable.Text = "toolStripButton1";
			this.uiLinTable.ToolTipText = "Linearization";
			this.uiLinTable.Click += new System.EventHandler(this.uiLinTable_Click);
			// 
			// uiFlowChart_Toggle
			// 
			this.uiFlowChart_Toggle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiFlowChart_Toggle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.uiFlowChart_Toggle.Image = global::SyvoVel.Properties.Resources.Chart_32x32;
			this.uiFlowChart_Toggle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.uiFlowChart_Toggle.Name = "uiFlowChart_Toggle";
			this.uiFlowChart_Toggle.Size = new System.Drawing.Size(36, 35);
			this.uiFlowChart_Toggle.ToolTipText = "Chart";
			this.uiFlowChart_Toggle.Click += new System.EventHandler(this.uiFlowChart_Toggle_Changed);
			// 
			// uiExport
			// 
			this.uiExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.uiExport.Image = global::SyvoVel.Properties.Resources.Export_32x32;
			this.uiExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.uiExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.uiExport.Name = "uiExport";
			this.uiExport.Size = new System.Drawing.Size(36, 35);
			this.uiExport.ToolTipText = "Export";
			this.uiExport.Click += new System.EventHandler(this.uiExport_Click);
			// 
			// uiService
			// 
			this.uiService.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.uiService.Image = global::SyvoVel.Properties.Resources.Service_32x32;
			this.uiService.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.uiService.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.uiService.Name = "uiService";
			this.uiService.Size = new System.Drawing.Size(36, 35);
			this.uiService.Text = "toolStripButton1";
			this.uiService.Click += new System.EventHandler(this.uiService_Click);
			// 
			// uiUnlock
			// 
			this.uiUnlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.uiUnlock.Image = global::SyvoVel.Properties.Resources.Key_32x32;
			this.uiUnlock.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.uiUnlock.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.uiUnlock.Name = "uiUnlock";
			this.uiUnlock.Size = new System.Drawing.Size(36, 35);
			this.uiUnlock.Text = "toolStripButton1";
			this.uiUnlock.ToolTipText = "Administrator";
			this.uiUnlock.Click += new System.EventHandler(this.uiUnlock_Click);
			// 
			// uiLinearization_Text
			// 
			this.uiLinearization_Text.Font = new System.Drawing.Font("Liberation Sans", 20F);
			this.uiLinearization_Text.Location = new System.Drawing.Point(316, 59);
			this.uiLinearization_Text.Name = "uiLinearization_Text";
			this.uiLinearization_Text.Size = new System.Drawing.Size(284, 29);
			this.uiLinearization_Text.TabIndex = 36;
			this.uiLinearization_Text.Text = "Linearization";
			this.uiLinearization_Text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.uiLinearization_Text.Visible = false;
			// 
			// uiProgressBar
			// 
			this.uiProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.uiProgressBar.Location = new System.Drawing.Point(316, 397);
			this.uiProgressBar.Name = "uiProgressBar";
			this.uiProgressBar.Size = new System.Drawing.Size(373, 40);
			this.uiProgressBar.TabIndex = 38;
			this.uiProgressBar.Visible = false;
			// 
			// uiModifiedByMode
			// 
			this.uiModifiedByMode.Font = new System.Drawing.Font("Liberation Sans", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiModifiedByMode.ForeColor = System.Drawing.Color.Red;
			this.uiModifiedByMode.Location = new System.Drawing.Point(11, 372);
			this.uiModifiedByMode.Name = "uiModifiedByMode";
			this.uiModifiedByMode.Size = new System.Drawing.Size(678, 23);
			this.uiModifiedByMode.TabIndex = 39;
			this.uiModifiedByMode.Text = "Device was modified by service code.";
			this.uiModifiedByMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.uiModifiedByMode.Visible = false;
			this.uiModifiedByMode.Click += new System.EventHandler(this.uiModifiedByMode_Click);
			// 
			// uiWrite
			// 
			this.uiWrite.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiWrite.Image = global::SyvoVel.Properties.Resources.Edit_24x24;
			this.uiWrite.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.uiWrite.Location = new System.Drawing.Point(11, 397);
			this.uiWrite.Name = "uiWrite";
			this.uiWrite.Size = new System.Drawing.Size(287, 40);
			this.uiWrite.TabIndex = 37;
			this.uiWrite.Text = "Schreiben";
			this.uiWrite.UseVisualStyleBackColor = true;
			this.uiWrite.Click += new System.EventHandler(this.uiWrite_Click);
			// 
			// uiFlowDirection_Write
			// 
			this.uiFlowDirection_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiFlowDirection_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiFlowDirection_Write.Location = new System.Drawing.Point(275, 294);
			this.uiFlowDirection_Write.Name = "uiFlowDirection_Write";
			this.uiFlowDirection_Write.Size = new System.Drawing.Size(23, 23);
			this.uiFlowDirection_Write.TabIndex = 28;
			this.uiFlowDirection_Write.UseVisualStyleBackColor = true;
			this.uiFlowDirection_Write.Visible = false;
			// 
			// uiFilter_Write
			// 
			this.uiFilter_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiFilter_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiFilter_Write.Location = new System.Drawing.Point(275, 318);
			this.uiFilter_Write.Name = "uiFilter_Write";
			this.uiFilter_Write.Size = new System.Drawing.Size(23, 23);
			this.uiFilter_Write.TabIndex = 27;
			this.uiFilter_Write.UseVisualStyleBackColor = true;
			this.uiFilter_Write.Visible = false;
			// 
			// uiFredsMagicNumber_Write
			// 
			this.uiFredsMagicNumber_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiFredsMagicNumber_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiFredsMagicNumber_Write.Location = new System.Drawing.Point(275, 342);
			this.uiFredsMagicNumber_Write.Name = "uiFredsMagicNumber_Write";
			this.uiFredsMagicNumber_Write.Size = new System.Drawing.Size(23, 23);
			this.uiFredsMagicNumber_Write.TabIndex = 26;
			this.uiFredsMagicNumber_Write.UseVisualStyleBackColor = true;
			this.uiFredsMagicNumber_Write.Visible = false;
			// 
			// uiCutOff_Write
			// 
			this.uiCutOff_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiCutOff_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiCutOff_Write.Location = new System.Drawing.Point(275, 236);
			this.uiCutOff_Write.Name = "uiCutOff_Write";
			this.uiCutOff_Write.Size = new System.Drawing.Size(23, 23);
			this.uiCutOff_Write.TabIndex = 25;
			this.uiCutOff_Write.UseVisualStyleBackColor = true;
			this.uiCutOff_Write.Visible = false;
			// 
			// uiPulseValue_Write
			// 
			this.uiPulseValue_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiPulseValue_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiPulseValue_Write.Location = new System.Drawing.Point(275, 207);
			this.uiPulseValue_Write.Name = "uiPulseValue_Write";
			this.uiPulseValue_Write.Size = new System.Drawing.Size(23, 23);
			this.uiPulseValue_Write.TabIndex = 24;
			this.uiPulseValue_Write.UseVisualStyleBackColor = true;
			this.uiPulseValue_Write.Visible = false;
			// 
			// uiOffset_Write
			// 
			this.uiOffset_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiOffset_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiOffset_Write.Location = new System.Drawing.Point(275, 178);
			this.uiOffset_Write.Name = "uiOffset_Write";
			this.uiOffset_Write.Size = new System.Drawing.Size(23, 23);
			this.uiOffset_Write.TabIndex = 23;
			this.uiOffset_Write.UseVisualStyleBackColor = true;
			this.uiOffset_Write.Visible = false;
			// 
			// uiGain_Write
			// 
			this.uiGain_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiGain_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiGain_Write.Location = new System.Drawing.Point(275, 150);
			this.uiGain_Write.Name = "uiGain_Write";
			this.uiGain_Write.Size = new System.Drawing.Size(23, 23);
			this.uiGain_Write.TabIndex = 22;
			this.uiGain_Write.UseVisualStyleBackColor = true;
			this.uiGain_Write.Visible = false;
			// 
			// uiDN_Write
			// 
			this.uiDN_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiDN_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiDN_Write.Location = new System.Drawing.Point(275, 121);
			this.uiDN_Write.Name = "uiDN_Write";
			this.uiDN_Write.Size = new System.Drawing.Size(23, 23);
			this.uiDN_Write.TabIndex = 21;
			this.uiDN_Write.UseVisualStyleBackColor = true;
			this.uiDN_Write.Visible = false;
			// 
			// uiSN_Write
			// 
			this.uiSN_Write.BackgroundImage = global::SyvoVel.Properties.Resources.Edit_16x16;
			this.uiSN_Write.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.uiSN_Write.Location = new System.Drawing.Point(275, 91);
			this.uiSN_Write.Name = "uiSN_Write";
			this.uiSN_Write.Size = new System.Drawing.Size(23, 23);
			this.uiSN_Write.TabIndex = 20;
			this.uiSN_Write.UseVisualStyleBackColor = true;
			this.uiSN_Write.Visible = false;
			// 
			// AmfloMAGBasic
			// 
			this.Controls.Add(this.uiChart); 
			this.Controls.Add(this.uiProgressBar);
			this.Controls.Add(this.uiWrite);
			this.Controls.Add(this.uiLinearization_Text);
			this.Controls.Add(this.uiLinearization);
			this.Controls.Add(this.uiTitle);
			this.Controls.Add(this.uiFlowDirection);
			this.Controls.Add(this.uiFlowDirection_Write);
			this.Controls.Add(this.uiFilter_Write);
			this.Controls.Add(this.uiFredsMagicNumber_Write);
			this.Controls.Add(this.uiCutOff_Write);
			this.Controls.Add(this.uiPulseValue_Write);
			this.Controls.Add(this.uiOffset_Write);
			this.Controls.Add(this.uiGain_Write);
			this.Controls.Add(this.uiDN_Write);
			this.Controls.Add(this.uiSN_Write);
			this.Controls.Add(this.uiFlowDirection_Text);
			this.Controls.Add(this.uiFilter);
			this.Controls.Add(this.uiFilter_Text);
			this.Controls.Add(this.uiFredsMagicNumber);
			this.Controls.Add(this.uiFredsMagicNumber_Text);
			this.Controls.Add(this.uiVersion);
			this.Controls.Add(this.uiVersion_Text);
			this.Controls.Add(this.uiCutOff);
			this.Controls.Add(this.uiCutOff_Text);
			this.Controls.Add(this.uiPulseValue);
			this.Controls.Add(this.uiPulseValue_Text);
			this.Controls.Add(this.uiOffset);
			this.Controls.Add(this.uiOffset_Text);
			this.Controls.Add(this.uiGain);
			this.Controls.Add(this.uiGain_Text);
			this.Controls.Add(this.uiDN);
			this.Controls.Add(this.uiDN_Text);
			this.Controls.Add(this.uiSN);
			this.Controls.Add(this.uiSN_Text);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.uiModifiedByMode);
			this.MinimumSize = new System.Drawing.Size(600, 400);
			this.Name = "AmfloMAGBasic";
			this.Size = new System.Drawing.Size(700, 444);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SyvoVel_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.uiChart)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
