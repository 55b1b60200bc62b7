// Stand-in for ScottPlot.Renderable.Axis (ScottPlot 4 API): the bottom axis settings the code calls, carried
// out on the ScottPlot 5 core plot.
extern alias ScottPlot5;

using DateTimeAutomatic = ScottPlot5::ScottPlot.TickGenerators.DateTimeAutomatic;

namespace ScottPlot
{
    public class Axis
    {
        private readonly Plot plot;

        internal Axis(Plot plot)
        {
            this.plot = plot;
        }

        /// <summary>Shows the axis values (OLE Automation dates) as dates and times.</summary>
        public void DateTimeFormat(bool enable)
        {
            if (enable)
            {
                plot.Plot5.Axes.DateTimeTicksBottom();
            }
        }

        /// <summary>Sets the format of the tick labels; with dateTimeFormat the format is a DateTime format string.</summary>
        public void TickLabelFormat(string format, bool dateTimeFormat)
        {
            if (dateTimeFormat && plot.Plot5.Axes.Bottom.TickGenerator is DateTimeAutomatic dateTimeTicks)
            {
                dateTimeTicks.LabelFormatter = value => value.ToString(format);
            }
        }
    }
}
