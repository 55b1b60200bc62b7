/*
 * Runs the "Cardholders_Search" stored procedure as the cardholder search for one operator,
 * filtered by the fields of an OperatorAccessLevelBasedCardholderSearch. The method builds the
 * command in one fluent chain, executes it, and reads the first result set into Cardholder
 * objects, stopping at RowsToRead rows. It then writes the search and its result to the debug log
 * and returns a list that is never null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;


namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Returns the cardholders matched by the stored procedure, up to RowsToRead of them, or an
    /// empty list when the reader callback leaves no result.
    /// </summary>
    public async Task<IList<Cardholder>> GetCardholderBySearchAsync(OperatorAccessLevelBasedCardholderSearch search, CancellationToken ct)
    {
        // Each search property is bound to a procedure parameter of the same name, except Tenants,
        // which takes TenantsString with a size of 1000. String parameters carry sizes between 1
        // and 1000, and Comment1 and Comment2 have none. CardAccessLevel and UserFields are sent
        // as Xml. The two nullable enum filters are cast to their numeric parameter types only
        // when set: a CardholderTypeSearch with a value is sent as a short, and one without a
        // value is sent as null.
        var command = this.LoadStoredProc("Cardholders_Search")
            .WithSqlParam("OperatorID", DbType.Int32, search.OperatorID) // mandatory
            .WithSqlParam("FirstName", DbType.String, search.FirstName, p => p.Size = 150)
            .WithSqlParam("LastName", DbType.String, search.LastName, p => p.Size = 150)
            .WithSqlParam("EmployeeID", DbType.String, search.EmployeeID, p => p.Size = 50)
            .WithSqlParam("MiddleName", DbType.String, search.MiddleName, p => p.Size = 50)
            .WithSqlParam("Sex", DbType.String, search.Sex, p => p.Size = 1)
            .WithSqlParam("Address1", DbType.String, search.Address1, p => p.Size = 150)
            .WithSqlParam("Address2", DbType.String, search.Address2, p => p.Size = 150)
            .WithSqlParam("City", DbType.String, search.City, p => p.Size = 150)
            .WithSqlParam("State", DbType.String, search.State, p => p.Size = 50)
            .WithSqlParam("Zip", DbType.String, search.Zip, p => p.Size = 20)
            .WithSqlParam("Phone", DbType.String, search.Phone, p => p.Size = 150)
            .WithSqlParam("BirthDay", DbType.DateTime, search.BirthDay)
            .WithSqlParam("PrimaryLocation", DbType.Int32, search.PrimaryLocation)
            .WithSqlParam("Department", DbType.Int32, search.Department)
            .WithSqlParam("EmployeeClass", DbType.Int32, search.EmployeeClass)
            .WithSqlParam("MasterArea", DbType.String, search.MasterArea, p => p.Size = 150)
            .WithSqlParam("Supervisor", DbType.String, search.Supervisor, p => p.Size = 150)
            .WithSqlParam("IssueDate", DbType.DateTime, search.IssueDate)
            .WithSqlParam("EmploymentDate", DbType.DateTime, search.EmploymentDate)
            .WithSqlParam("CompanyEMail", DbType.String, search.CompanyEMail, p => p.Size = 150)
            .WithSqlParam("InternalPhone", DbType.String, search.InternalPhone, p => p.Size = 150)
            .WithSqlParam("Comment1", DbType.String, search.Comment1)
            .WithSqlParam("AdaShunt", DbType.Boolean, search.AdaShunt)
            .WithSqlParam("VehicleModel", DbType.String, search.VehicleModel, p => p.Size = 150)
            .WithSqlParam("VehicleColor", DbType.String, search.VehicleColor, p => p.Size = 150)
            .WithSqlParam("VehicleYear", DbType.String, search.VehicleYear, p => p.Size = 150)
            .WithSqlParam("LicensePlateNo", DbType.String, search.LicensePlateNo, p => p.Size = 150)
            .WithSqlParam("BadgeDate", DbType.DateTime, search.BadgeDate)
            .WithSqlParam("ReIssueDate", DbType.DateTime, search.ReIssueDate)
            .WithSqlParam("ParkingDesignation", DbType.Int32, search.ParkingDesignation)
            .WithSqlParam("ParkingAssignment", DbType.Int32, search.ParkingAssignment)
            .WithSqlParam("Comment2", DbType.String, search.Comment2)
            .WithSqlParam("Tenants", DbType.String, search.TenantsString, p => p.Size = 1000)
            .WithSqlParam("CardEncodedCardNumber", DbType.Int64, search.CardEncodedCardNumber)
            .WithSqlParam("CardPrintedNumber", DbType.String, search.CardPrintedNumber, p => p.Size = 150)
            .WithSqlParam("CardFacilityCode", DbType.Int16, search.CardFacilityCode)
            .WithSqlParam("CardActive", DbType.Boolean, search.CardActive)
            .WithSqlParam("CardActivationDate", DbType.DateTime, search.CardActivationDate)
            .WithSqlParam("CardExpirationDate", DbType.DateTime, search.CardExpirationDate)
            .WithSqlParam("CardCardFormat", DbType.Int32, search.CardCardFormat)
            .WithSqlParam("CardBadgeType", DbType.Int32, search.CardBadgeType)
            .WithSqlParam("CardCardClass", DbType.Int32, search.CardCardClass)
            .WithSqlParam("CardPINCode", DbType.Int32, search.CardPINCode)
            .WithSqlParam("CardIssueCode", DbType.Int32, search.CardIssueCode)
            .WithSqlParam("CardAccessLevel", DbType.Xml, search.CardAccessLevel)
            .WithSqlParam("UserFields", DbType.Xml, search.UserFields)
            .WithSqlParam("CardAssaAbloyUserFlag", DbType.Byte, search.CardAssaAbloyUserFlag.HasValue ? (byte)search.CardAssaAbloyUserFlag : null)
            .WithSqlParam("EMail", DbType.String, search.EMail, p => p.Size = 150)
            .WithSqlParam("CardholderType", DbType.Int16, search.CardholderTypeSearch.HasValue ? (short)search.CardholderTypeSearch : null);

        // The reader callback assigns this variable, so it stays null if the callback never
        // assigns it.
        IList<Cardholder> result = null;

        // CommandBehavior.SingleResult tells the provider that only the first result set is
        // wanted, which matches the single ReadToListAsync call inside the callback.
        await command.ExecuteStoredProcAsync(async h =>
        {
            // The rowsToRead limit caps the size of the list. The token lets this read be
            // cancelled.
            result = await h.ReadToListAsync<Cardholder>(
                rowsToRead: RowsToRead,
                ct: ct).ConfigureAwait(false);
        },
            commandBehaviour: CommandBehavior.SingleResult).ConfigureAwait(false);

        // Both the search and the result are serialized to JSON on one log entry. A null result
        // adds nothing after the line break because of the null-conditional call.
        logger.LogDebug($"Cardholders_Search {search.ToJson()}{Environment.NewLine}{result?.ToJson()}");

        // Callers never receive null. A missing result becomes an empty list.
        return result ?? new List<Cardholder>();
    }
}
