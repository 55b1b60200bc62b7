// Stand-in for ScottPlot.Plottable.Crosshair and ScottPlot.Plottable.VLine (ScottPlot 4 API): a crosshair
// whose vertical line can label its position, carried out on a ScottPlot 5 core crosshair.
extern alias ScottPlot5;

using System;
using Crosshair5 = ScottPlot5::ScottPlot.Plottables.Crosshair;

namespace ScottPlot.Plottable
{
    public class Crosshair
    {
        private readonly Crosshair5 crosshair;

        internal Crosshair(Crosshair5 crosshair)
        {
            this.crosshair = crosshair;
            VerticalLine = new VLine(this);
        }

        public VLine VerticalLine { get; }

        public bool IsVisible
        {
            get => crosshair.IsVisible;
            set => crosshair.IsVisible = value;
        }

        public double X
        {
            get => crosshair.X;
            set
            {
                crosshair.X = value;
                UpdateLabel();
            }
        }

        public double Y
        {
            get => crosshair.Y;
            set => crosshair.Y = value;
        }

        internal void UpdateLabel()
        {
            // The label text is set only when X or the formatter is set, and a null formatter
            // leaves it empty; ScottPlot 4 applies PositionFormatter to the position each time it
            // draws.
            crosshair.VerticalLine.Text = VerticalLine.PositionFormatter?.Invoke(crosshair.X) ?? string.Empty;
        }
    }

    public class VLine
    {
        private readonly Crosshair owner;
        private Func<double, string> positionFormatter;

        internal VLine(Crosshair owner)
        {
            this.owner = owner;
        }

        /// <summary>Turns the line's X position into its label text.</summary>
        public Func<double, string> PositionFormatter
        {
            get => positionFormatter;
            set
            {
                positionFormatter = value;
                owner.UpdateLabel();
            }
        }
    }
}
