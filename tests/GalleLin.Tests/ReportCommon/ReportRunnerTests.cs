using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ReportCommon;
using Xunit;

namespace GalleLin.Tests.ReportCommon
{
    /// <summary>
    /// ReportRunner.GetReport's rules, over a report data source that answers Tenants with the rows given.
    /// </summary>
    public class ReportRunnerTests
    {
        /// <summary>
        /// Answers only Tenants, the logo and the audit event. Any other member throws with its
        /// name, so GetReport calling anything more fails the test.
        /// </summary>
        public class TenantsData : DispatchProxy
        {
            public List<Tenant> Tenants = new List<Tenant>();
            public List<string> Calls = new List<string>();

            /// <summary>
            /// Every call is recorded in order, so the test can count the audit events.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name);
                return method.Name switch
                {
                    nameof(IReportData.Tenants) => Task.FromResult<IList<Tenant>>(Tenants),
                    nameof(IReportData.GetReportLogoImage) => Task.FromResult(string.Empty),
                    nameof(IReportData.SendRunReportAuditEvent) => Task.CompletedTask,
                    _ => throw new InvalidOperationException(method.Name),
                };
            }
        }

        [Fact]
        public async Task GetReport_NoRowsIsNoData_NoDataSourceIsNotImplemented_RowsMakeTheReport()
        {
            // Create returns a TenantsData that implements IReportData; the cast goes through
            // object to reach its lists.
            var data = DispatchProxy.Create<IReportData, TenantsData>();
            var fake = (TenantsData)(object)data;
            var runner = new ReportRunner(data);
            var tenants = new ReportType { ID = 33, Name = "Tenants" };

            // With no rows the report is not built and no audit event is sent.
            await Assert.ThrowsAsync<NoDataAvailableException>(() => runner.GetReport(tenants, new Dictionary<string, object>()));
            Assert.DoesNotContain(nameof(IReportData.SendRunReportAuditEvent), fake.Calls);

            // Report 105 has no data source, and the message must name the report.
            var error = await Assert.ThrowsAsync<NotImplementedException>(() => runner.GetReport(new ReportType { ID = 105, Name = "EventLog" }, new Dictionary<string, object>()));
            Assert.Contains("EventLog", error.Message);

            fake.Tenants.Add(new Tenant { ID = 4, Name = "North Tower" });
            using var report = await runner.GetReport(tenants, new Dictionary<string, object>());
            Assert.Equal("North Tower", Assert.Single(((IEnumerable)report.DataSource).Cast<Tenant>()).Name);
            Assert.Equal("Tenants", Assert.Single(report.Parameters, x => x.Name == "Title").Value);
            // Across all three calls only the one that built a report sent an audit event.
            Assert.Single(fake.Calls, nameof(IReportData.SendRunReportAuditEvent));
        }
    }
}
