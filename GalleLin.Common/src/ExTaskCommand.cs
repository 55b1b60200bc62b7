/*
 * Command addressed to a company's task, with its parameters kept as a JSON string. ToString
 * writes the four fields on separate tab-indented lines.
 */
using System;

namespace GalleLin.Common {
    public class ExTaskCommand {
        public int CompanyID { get; set; }
        public ExTaskType ExTaskType { get; set; }
        public ExTaskCommandType CommandID { get; set; }
        public string JsonParams { get; set; }

        public override string ToString() {
            return String.Format("ExTaskCommand:\n\tCompanyID={0}\n\tExTask={1}\n\tCommand={2}\n\tJsonParam={3}", 
                CompanyID, ExTaskType, CommandID, JsonParams);
        }
    }
}
