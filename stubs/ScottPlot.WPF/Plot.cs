// Stand-in for ScottPlot.Plot (ScottPlot 4 API): the calls the code makes, each carried out on a ScottPlot 5
// core Plot.
extern alias ScottPlot5;

using System.Drawing;
using Plot5Type = ScottPlot5::ScottPlot.Plot;

namespace ScottPlot
{
    public class Plot
    {
        internal Plot5Type Plot5 { get; } = new Plot5Type();

        public Plot()
        {
            XAxis = new Axis(this);
        }

        /// <summary>The bottom axis.</summary>
        public Axis XAxis { get; }

        /// <summary>Removes every plottable (series and crosshairs).</summary>
        public void Clear()
        {
            Plot5.Clear();
        }

        /// <summary>
        /// Returns nothing, unlike ScottPlot 4, whose AddScatter returns the ScatterPlot it adds
        /// and also takes colour, width and label arguments.
        /// </summary>
        public void AddScatter(double[] xs, double[] ys)
        {
            Plot5.Add.Scatter(xs, ys);
        }

        public Plottable.Crosshair AddCrosshair(double x, double y)
        {
            return new Plottable.Crosshair(Plot5.Add.Crosshair(x, y));
        }

        public void Title(string label)
        {
            Plot5.Title(label);
        }

        public void XLabel(string label)
        {
            Plot5.XLabel(label);
        }

        public void YLabel(string label)
        {
            Plot5.YLabel(label);
        }

        /// <summary>Colours of the figure; a null colour leaves that part as it is.</summary>
        public void Style(Color? figureBackground = null, Color? dataBackground = null, Color? grid = null, Color? tick = null, Color? axisLabel = null, Color? titleLabel = null)
        {
            if (figureBackground.HasValue)
                Plot5.FigureBackground.Color = ToColor5(figureBackground.Value);
            if (dataBackground.HasValue)
                Plot5.DataBackground.Color = ToColor5(dataBackground.Value);
            if (grid.HasValue)
                Plot5.Grid.MajorLineColor = ToColor5(grid.Value);
            if (tick.HasValue)
                Plot5.Axes.Color(ToColor5(tick.Value));
            if (axisLabel.HasValue)
            {
                Plot5.Axes.Bottom.Label.ForeColor = ToColor5(axisLabel.Value);
                Plot5.Axes.Left.Label.ForeColor = ToColor5(axisLabel.Value);
            }
            if (titleLabel.HasValue)
                Plot5.Axes.Title.Label.ForeColor = ToColor5(titleLabel.Value);
        }

        private static ScottPlot5::ScottPlot.Color ToColor5(Color color)
        {
            return new ScottPlot5::ScottPlot.Color(color.R, color.G, color.B, color.A);
        }
    }
}
