/*
 * Inserts a cardholder by calling the Cardholders_Add stored procedure with one parameter per
 * cardholder field, then stores the scalar the procedure returns in the cardholder as its ID. The
 * command is built fluently from ncd.LoadStoredProc and chained WithSqlParam calls and executed
 * once. The call is logged at debug level only after it succeeds. The caller's object is updated
 * in place and handed back, so no second query is needed to learn the new key.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Returns the same Cardholder instance it was given, with its ID set; it does not return a
        /// copy, so callers holding the argument see the new ID as well.
        /// </summary>
        public async Task<Cardholder> AddCardholder(Cardholder cardholder)
        {
            // Each string parameter gets an explicit size, for example Sex 1, Zip 20 and
            // TenantsString 1000, while Comment1, Comment2 and the date, integer and boolean
            // parameters get none. CardholderType is cast to short to match its DbType.Int16
            // declaration.
            var command = ncd.LoadStoredProc("Cardholders_Add")
            .WithSqlParam("FirstName", DbType.String, cardholder.FirstName, p => p.Size = 150)
            .WithSqlParam("LastName", DbType.String, cardholder.LastName, p => p.Size = 150)
            .WithSqlParam("EmployeeID", DbType.String, cardholder.EmployeeID, p => p.Size = 150)
            .WithSqlParam("MiddleName", DbType.String, cardholder.MiddleName, p => p.Size = 50)
            .WithSqlParam("Sex", DbType.String, cardholder.Sex, p => p.Size = 1)
            .WithSqlParam("Address1", DbType.String, cardholder.Address1, p => p.Size = 150)
            .WithSqlParam("Address2", DbType.String, cardholder.Address2, p => p.Size = 150)
            .WithSqlParam("City", DbType.String, cardholder.City, p => p.Size = 150)
            .WithSqlParam("State", DbType.String, cardholder.State, p => p.Size = 50)
            .WithSqlParam("Zip", DbType.String, cardholder.Zip, p => p.Size = 20)
            .WithSqlParam("Phone", DbType.String, cardholder.Phone, p => p.Size = 150)
            .WithSqlParam("BirthDay", DbType.DateTime, cardholder.BirthDay)
            .WithSqlParam("PrimaryLocation", DbType.Int32, cardholder.PrimaryLocation)
            .WithSqlParam("Department", DbType.Int32, cardholder.Department)
            .WithSqlParam("EmployeeClass", DbType.Int32, cardholder.EmployeeClass)
            .WithSqlParam("MasterArea", DbType.String, cardholder.MasterArea, p => p.Size = 150)
            .WithSqlParam("Supervisor", DbType.String, cardholder.Supervisor, p => p.Size = 150)
            .WithSqlParam("IssueDate", DbType.DateTime, cardholder.IssueDate)
            .WithSqlParam("EmploymentDate", DbType.DateTime, cardholder.EmploymentDate)
            .WithSqlParam("CompanyEMail", DbType.String, cardholder.CompanyEMail, p => p.Size = 150)
            .WithSqlParam("InternalPhone", DbType.String, cardholder.InternalPhone, p => p.Size = 150)
            .WithSqlParam("Comment1", DbType.String, cardholder.Comment1)
            .WithSqlParam("AdaShunt", DbType.Boolean, cardholder.AdaShunt)
            .WithSqlParam("VehicleModel", DbType.String, cardholder.VehicleModel, p => p.Size = 150)
            .WithSqlParam("VehicleColor", DbType.String, cardholder.VehicleColor, p => p.Size = 150)
            .WithSqlParam("VehicleYear", DbType.String, cardholder.VehicleYear, p => p.Size = 150)
            .WithSqlParam("LicensePlateNo", DbType.String, cardholder.LicensePlateNo, p => p.Size = 150)
            .WithSqlParam("BadgeDate", DbType.DateTime, cardholder.BadgeDate)
            .WithSqlParam("ReIssueDate", DbType.DateTime, cardholder.ReIssueDate)
            .WithSqlParam("ParkingDesignation", DbType.Int32, cardholder.ParkingDesignation)
            .WithSqlParam("ParkingAssignment", DbType.Int32, cardholder.ParkingAssignment)
            .WithSqlParam("Comment2", DbType.String, cardholder.Comment2)
            .WithSqlParam("TenantsString", DbType.String, cardholder.TenantsString, p => p.Size = 1000)
            .WithSqlParam("EMail", DbType.String, cardholder.EMail, p => p.Size = 150)
            .WithSqlParam("CardholderType", DbType.Int16, (short)cardholder.CardholderType);

            // The single scalar result must come back as a boxed int. A null, a DBNull or a long
            // makes the unboxing cast throw, which leaves ID unchanged and skips the log line.
            // ConfigureAwait(false) lets the rest of the method continue without the caller's
            // synchronization context.
            cardholder.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
            // Runs after ID is assigned, so the logged record includes the key the procedure
            // returned. The interpolated message is built even when debug logging is disabled.
            ncd.logger.LogDebug($"Cardholders_Add {cardholder.ToJson()}");
            return cardholder;
        }
    }  
}
