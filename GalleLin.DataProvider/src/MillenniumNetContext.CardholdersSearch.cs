/*
 * Runs a cardholder search by building a stored-procedure command from every filter field of a
 * CardholderSearch, executing it and mapping the single returned result set to Cardholder objects.
 * Each successful call is logged at debug level with its input and output, and failures are logged
 * with the same tag and search before being rethrown unchanged.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Models;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Extensions;
using GalleLin.DataProvider.Interfaces.MillenniumNetBackup;
using GalleLin.DataProvider.Models.MillenniumNetBackup;
using GalleLin.Models;
using GalleLin.DataProvider.Models.Ponto;
using GalleLin.DataProvider.Models.Panels;
using GalleLin.DataProvider.Extensions;
using Microsoft.Extensions.Configuration;
using GalleLin.DataProvider.Models.Milestone;
// using GalleLin.FENRIVEX.APIMobile.Models; (namespace defined nowhere; see UsingNamespaces.cs)
using GalleLin.DataProvider.Models.Dahua;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.DataProvider.Models.MillenniumNet.Charts;
using GalleLin.DataProvider.Models.Panels.Events;
using GalleLin.DataProvider.Models.Panels.Filters;
using GalleLin.DataProvider.Models.Dashboards;
using GalleLin.DataProvider.Models.Panels.Parameters;

namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext
	{
		public IList<Cardholder> Cardholders_Search(CardholderSearch search)
		{
			// Shared label for the debug log entry and the exception log, so both can be traced to
			// this search.
			const string tag = "Cardholders_Search";

			DbCommand command = null;
			// Stays null unless the execution callback runs, which is why the return below falls
			// back to an empty list.
			IList<Cardholder> result = null;

			try
			{
				// The command is built fresh on each call, because it starts as null just above.
				if (command == null)
				{
					// Each filter is passed as a named parameter with an explicit DbType. Tenants
					// sends the string form TenantsString, and CardAccessLevel and UserFields go
					// as Xml. The nullable CardAssaAbloyUserFlag and CardholderTypeSearch are cast
					// to byte and short when set, and sent as null otherwise, so an unset filter
					// still reaches the procedure as null.
					command = this.LoadStoredProc("Cardholders_Search")
					.WithSqlParam("OperatorID", DbType.Int32, search.OperatorID)
					.WithSqlParam("FirstName", DbType.String, search.FirstName)
					.WithSqlParam("LastName", DbType.String, search.LastName)
					.WithSqlParam("EmployeeID", DbType.String, search.EmployeeID)
					.WithSqlParam("MiddleName", DbType.String, search.MiddleName)
					.WithSqlParam("Sex", DbType.String, search.Sex)
					.WithSqlParam("Address1", DbType.String, search.Address1)
					.WithSqlParam("Address2", DbType.String, search.Address2)
					.WithSqlParam("City", DbType.String, search.City)
					.WithSqlParam("State", DbType.String, search.State)
					.WithSqlParam("Zip", DbType.String, search.Zip)
					.WithSqlParam("Phone", DbType.String, search.Phone)
					.WithSqlParam("BirthDay", DbType.DateTime, search.BirthDay)
					.WithSqlParam("PrimaryLocation", DbType.Int32, search.PrimaryLocation)
					.WithSqlParam("Department", DbType.Int32, search.Department)
					.WithSqlParam("EmployeeClass", DbType.Int32, search.EmployeeClass)
					.WithSqlParam("MasterArea", DbType.String, search.MasterArea)
					.WithSqlParam("Supervisor", DbType.String, search.Supervisor)
					.WithSqlParam("IssueDate", DbType.DateTime, search.IssueDate)
					.WithSqlParam("EmploymentDate", DbType.DateTime, search.EmploymentDate)
					.WithSqlParam("CompanyEMail", DbType.String, search.CompanyEMail)
					.WithSqlParam("InternalPhone", DbType.String, search.InternalPhone)
					.WithSqlParam("Comment1", DbType.String, search.Comment1)
					.WithSqlParam("AdaShunt", DbType.Boolean, search.AdaShunt)
					.WithSqlParam("VehicleModel", DbType.String, search.VehicleModel)
					.WithSqlParam("VehicleColor", DbType.String, search.VehicleColor)
					.WithSqlParam("VehicleYear", DbType.String, search.VehicleYear)
					.WithSqlParam("LicensePlateNo", DbType.String, search.LicensePlateNo)
					.WithSqlParam("BadgeDate", DbType.DateTime, search.BadgeDate)
					.WithSqlParam("ReIssueDate", DbType.DateTime, search.ReIssueDate)
					.WithSqlParam("ParkingDesignation", DbType.Int32, search.ParkingDesignation)
					.WithSqlParam("ParkingAssignment", DbType.Int32, search.ParkingAssignment)
					.WithSqlParam("Comment2", DbType.String, search.Comment2)
					.WithSqlParam("Tenants", DbType.String, search.TenantsString)
					.WithSqlParam("CardEncodedCardNumber", DbType.Int64, search.CardEncodedCardNumber)
					.WithSqlParam("CardPrintedNumber", DbType.String, search.CardPrintedNumber)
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
					.WithSqlParam("CardAssaAbloyUserFlag", DbType.Byte, search.CardAssaAbloyUserFlag.HasValue ? (byte)search.CardAssaAbloyUserFlag : (byte?)null)
					.WithSqlParam("EMail", DbType.String, search.EMail)
					.WithSqlParam("CardholderType", DbType.Int16, search.CardholderTypeSearch.HasValue ? (short)search.CardholderTypeSearch : (short?)null)
					;
				}

				// SingleResult asks the provider for only the first result set, so only that set
				// is mapped.
				command.ExecuteStoredProc(p =>
				{
					// The mapped rows are copied out through the captured local, since the
					// callback has no return value.
					result = p.ToList<Cardholder>();
				}, CommandBehavior.SingleResult);

				// Both objects are serialised to JSON for the debug entry. The null-conditional
				// call keeps logging from failing when no list was produced.
				logger.LogDebug($"{tag} {search.ToJson()}{Environment.NewLine}{result?.ToJson()}");

				// Callers always get a non-null list: an empty one when nothing was mapped.
				return result ?? new List<Cardholder>();
			}
			catch (Exception ex)
			{
				// The original search is logged with the exception, so the failing filter values
				// can be recovered from the log.
				logger.LogException(ex, tag, search);
				// A bare throw rethrows the same exception with its original stack trace, leaving
				// handling to the caller.
				throw;
			}
		}
	}
}
