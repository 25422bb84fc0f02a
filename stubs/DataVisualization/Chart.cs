// Stand-in for the chart control (System.Windows.Forms.DataVisualization.Charting), whose Mono
// build is an empty shell (BeginInit throws, ChartArea has no axes). Only the members SyvoVel
// uses: one area with axis titles and a dotted grid, line series drawn from their Y values, titles.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum ChartDashStyle { Solid, Dot }

    public enum GradientStyle { None, LeftRight }

    public enum SeriesChartType { Line }

    public class Grid
    {
        public Color LineColor { get; set; } = Color.Black;
        public ChartDashStyle LineDashStyle { get; set; }
    }

    public class Axis
    {
        public string Title { get; set; } = "";
        public Grid MajorGrid { get; } = new Grid();
    }

    public class ChartArea
    {
        public string Name { get; set; } = "";
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Color BackColor { get; set; } = Color.White;
        public Color BackSecondaryColor { get; set; } = Color.White;
        public GradientStyle BackGradientStyle { get; set; }
    }

    public class Title
    {
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public Font Font { get; set; } = SystemFonts.DefaultFont;
    }

    public class DataPoint
    {
        public double YValue { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        internal Chart Chart;

        public int AddY(double yValue)
        {
            Add(new DataPoint { YValue = yValue });
            Chart?.Invalidate();
            return Count - 1;
        }

        public new void Clear()
        {
            base.Clear();
            Chart?.Invalidate();
        }
    }

    public class Series
    {
        public string Name { get; set; } = "";
        public string ChartArea { get; set; } = "";
        public SeriesChartType ChartType { get; set; }
        public Color Color { get; set; } = Color.Blue;
        public Font Font { get; set; } = SystemFonts.DefaultFont;
        public bool IsVisibleInLegend { get; set; } = true;
        public object Tag { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class Chart : Control, ISupportInitialize
    {
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        /// <summary>
        /// Only Add on this list links a series' points to the chart for repainting. A series put
        /// in by Insert, AddRange or the indexer does not redraw on AddY or Clear, unlike the
        /// library's chart, which redraws whenever its data changes.
        /// </summary>
        public SeriesList Series { get; }
        public List<Title> Titles { get; } = new List<Title>();
        public bool IsSoftShadows { get; set; }

        public class SeriesList : List<Series>
        {
            internal Chart Chart;

            public new void Add(Series series)
            {
                series.Points.Chart = Chart;
                base.Add(series);
            }
        }

        public Chart()
        {
            Series = new SeriesList { Chart = this };
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// BeginInit and EndInit do nothing here, unlike the library's chart, which holds back work
        /// between them.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = ClientRectangle;
            int top = 4;
            foreach (Title title in Titles)
            {
                SizeF size = g.MeasureString(title.Text, title.Font);
                g.DrawString(title.Text, title.Font, Brushes.Black, (r.Width - size.Width) / 2, top);
                top += (int)size.Height + 4;
            }
            if (ChartAreas.Count == 0)
                return;
            // Only the first chart area is drawn, and every series is drawn into it whatever its
            // ChartArea name. ChartType and IsSoftShadows are ignored, and lines are always drawn.
            // The library's chart draws every area and places each series in the area it names.
            ChartArea area = ChartAreas[0];
            Font font = Font;
            int labelHeight = (int)g.MeasureString("0", font).Height;
            Rectangle plot = new Rectangle(r.Left + 2 * labelHeight + 40, top + 4, r.Width - 2 * labelHeight - 50, r.Bottom - top - 2 * labelHeight - 12);
            if (plot.Width < 10 || plot.Height < 10)
                return;
            using (Brush back = area.BackGradientStyle == GradientStyle.None ? (Brush)new SolidBrush(area.BackColor)
                : new LinearGradientBrush(plot, area.BackColor, area.BackSecondaryColor, 0f))
                g.FillRectangle(back, plot);

            // Y range over all points, X is the point index
            double min = double.MaxValue, max = double.MinValue;
            int count = 0;
            foreach (Series series in Series)
            {
                foreach (DataPoint p in series.Points)
                {
                    min = Math.Min(min, p.YValue);
                    max = Math.Max(max, p.YValue);
                }
                count = Math.Max(count, series.Points.Count);
            }
            if (count == 0) { min = 0; max = 100; }
            if (max - min < 1e-9) { min -= 1; max += 1; }

            using (Pen gridX = GridPen(area.AxisX.MajorGrid), gridY = GridPen(area.AxisY.MajorGrid))
            {
                for (int i = 0; i <= 4; i++)
                {
                    float y = plot.Bottom - i * plot.Height / 4f;
                    g.DrawLine(gridY, plot.Left, y, plot.Right, y);
                    string label = (min + i * (max - min) / 4).ToString("0.##");
                    SizeF size = g.MeasureString(label, font);
                    g.DrawString(label, font, Brushes.Black, plot.Left - size.Width - 2, y - size.Height / 2);
                    float x = plot.Left + i * plot.Width / 4f;
                    g.DrawLine(gridX, x, plot.Top, x, plot.Bottom);
                    label = (i * Math.Max(count - 1, 1) / 4.0).ToString("0.#");
                    size = g.MeasureString(label, font);
                    g.DrawString(label, font, Brushes.Black, x - size.Width / 2, plot.Bottom + 2);
                }
            }
            g.DrawRectangle(Pens.Black, plot);
            SizeF xTitle = g.MeasureString(area.AxisX.Title, font);
            g.DrawString(area.AxisX.Title, font, Brushes.Black, plot.Left + (plot.Width - xTitle.Width) / 2, plot.Bottom + labelHeight + 4);
            SizeF yTitle = g.MeasureString(area.AxisY.Title, font);
            GraphicsState state = g.Save();
            g.TranslateTransform(r.Left + 2, plot.Top + (plot.Height + yTitle.Width) / 2);
            g.RotateTransform(-90);
            g.DrawString(area.AxisY.Title, font, Brushes.Black, 0, 0);
            g.Restore(state);

            foreach (Series series in Series)
            {
                if (series.Points.Count == 0)
                    continue;
                PointF[] points = new PointF[series.Points.Count];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new PointF(plot.Left + (count > 1 ? i * plot.Width / (float)(count - 1) : 0),
                        (float)(plot.Bottom - (series.Points[i].YValue - min) * plot.Height / (max - min)));
                }
                using (Pen pen = new Pen(series.Color, 2))
                {
                    if (points.Length > 1)
                        g.DrawLines(pen, points);
                }
            }
        }

        private static Pen GridPen(Grid grid)
        {
            Pen pen = new Pen(grid.LineColor);
            if (grid.LineDashStyle == ChartDashStyle.Dot)
                pen.DashStyle = DashStyle.Dot;
            return pen;
        }
    }
}
