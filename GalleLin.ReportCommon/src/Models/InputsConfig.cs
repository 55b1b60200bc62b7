/*
 * Wraps a list of DCDInputConfig entries for reporting.
 */
using System.Collections.Generic;

namespace GalleLin.ReportCommon.Models
{
    public class InputsConfig
    {
        public List<DCDInputConfig> DCDInputs { get; set; }
    }
}
