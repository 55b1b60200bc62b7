/*
 * Tests the licence path against a fake master database. Master acts as its own scope factory,
 * scope and service provider, so code that resolves IMillenniumMaster through a scope gets a
 * DispatchProxy whose MasterProxy answers by method name. The proxy lists one company, ID 1, whose
 * Data each test chooses. It records the third argument of every Companies_Update and throws
 * NotSupportedException for any member it does not handle.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.LicenseSDK;
using GalleLin.ServerCommon.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace GalleLin.Tests.ServerCommon
{
    /// <summary>
    /// The licence gate with a master database that holds the company but no licence.
    /// </summary>
    public class LicenseGateTests
    {
        [Fact]
        public async Task No_stored_licence_gives_a_demo_licence_and_no_extra_tasks()
        {
            // Null company Data means there is no stored licence for LicenseHelper to read.
            var db = new Master(null);
            var licenses = new LicenseHelper(db, NullLogger<LicenseHelper>.Instance);

            var license = licenses.GetLicense(1);

            Assert.True(license.IsDemoVersion);
            // The demo licence is already expired when it is returned.
            Assert.True(license.EndDate < DateTime.Now);
            Assert.Empty(license.LicenseFeatureLevel);
            // A demo licence ends the check before the company database is read.
            Assert.Empty(await new ExTaskLicenseHelper(licenses, null, null).GetAllowedExTasks(1, "MillenniumNet1"));
        }

        /// <summary>
        /// The client's view of a licence whose feature levels (as its key gives them) hold DCD and Lanlato
        /// hardware: both hardware types are enabled, looked up by their names.
        /// </summary>
        [Fact]
        public void Licensed_dcd_and_lanlato_hardware_is_enabled_in_the_clients_licence()
        {
            var license = new GalleLin.Common.License();
            // The feature levels are set directly on the dictionary, with no key to parse.
            license.LicenseFeatureLevel[LicenseFeature.DCD] = 2;
            license.LicenseFeatureLevel[LicenseFeature.Lanlato] = 1;

            // Assert.Equal compares sequences in order, so the allowed types must come back as DCD
            // first, then Lanlato.
            Assert.Equal(new[] { HardwareType.DCD, HardwareType.Lanlato }, new GalleLin.ClientCommon.WebServiceModels.LicenseInfo(license).GetAllowedHardwareTypes());
        }

        // Throwaway numbers: they only let FossKey start, so the stored value is what is checked.
        [Theory]
        [InlineData(null, (int)CKAuthErrorEnum.CKAuthNotPresent)]
        [InlineData("123456789012345678901234567890", (int)CKAuthErrorEnum.CKAuthSiteKeyCRC)]
        public void Authorization_is_refused_without_a_valid_stored_key(string companyData, int expected)
        {
            var fossKey = new FossKey(new Master(companyData), NullLogger.Instance);
            // The check on a zero start result makes sure a failed start is not mistaken for the
            // refusal code checked below.
            Assert.Equal(0, fossKey.InitFossKey("0B", "3", 1));

            Assert.Equal(expected, fossKey.GetAuthorization2(0));
        }

        [Fact]
        public void A_mistyped_site_key_is_refused_and_nothing_is_stored()
        {
            var db = new Master(null);
            var fossKey = new FossKey(db, NullLogger.Instance);
            // Only the start is needed here; its result is checked in the theory above.
            fossKey.InitFossKey("0B", "3", 1);

            // The spaced key must fail its entry CRC check before anything is written.
            Assert.Equal((int)CKKeyErrorEnum.CKKeyEntryCRCFail, fossKey.SaveSiteKey("1234 5678 9ABC"));
            // An empty Updates list shows that Companies_Update was never called.
            Assert.Empty(db.Updates);
        }

        /// <summary>
        /// A master database with company 1 whose Data is given; it records Companies_Update calls.
        /// </summary>
        private class Master : IServiceScopeFactory, IServiceScope, IServiceProvider
        {
            private readonly IMillenniumMaster master;
            public List<string> Updates { get; } = new List<string>();

            public Master(string companyData)
            {
                // The object Create returns derives from MasterProxy, so the cast through object
                // reaches Setup on that same instance.
                master = DispatchProxy.Create<IMillenniumMaster, MasterProxy>();
                ((MasterProxy)(object)master).Setup(new Company { ID = 1, Data = companyData }, Updates);
            }

            /// <summary>
            /// Returning this makes every scope share one proxy and one Updates list, which is why
            /// Dispose does nothing.
            /// </summary>
            public IServiceScope CreateScope() => this;
            public IServiceProvider ServiceProvider => this;
            /// <summary>
            /// Any other service type resolves to null.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IMillenniumMaster) ? master : null;
            public void Dispose() { }
        }

        public class MasterProxy : DispatchProxy
        {
            private Company company;
            private List<string> updates;

            public void Setup(Company company, List<string> updates)
            {
                this.company = company;
                this.updates = updates;
            }

            /// <summary>
            /// Calls are matched by name alone, so overloads that share a name get the same answer.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    case "Companies_GetList":
                        // Each call gets a new list that holds the same Company instance.
                        return new List<Company> { company };
                    case "Companies_Update":
                        // The third argument is taken as a string and recorded in order of
                        // arrival.
                        updates.Add((string)args[2]);
                        return null;
                    case "Open":
                    case "Close":
                    case "Dispose":
                        return null;
                    default:
                        throw new NotSupportedException(targetMethod.Name);
                }
            }
        }
    }
}
