// Stand-in for DevExpress.XtraReports.UI.XtraReport, DevExpress.XtraReports.Parameters.Parameter and
// ParameterCollection: a report with a name and named parameters. The stand-in has no report layout engine.
using System;
using System.Collections.ObjectModel;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : IDisposable
    {
        public string Name { get; set; }

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        public void Dispose()
        {
        }

        public override string ToString() => Name;
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
    }
}
