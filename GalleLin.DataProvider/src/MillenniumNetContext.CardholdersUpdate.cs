/*
 * Writes an edited `Cardholder` back to the database through the `Cardholders_Update` stored
 * procedure. `Cardholders_Update` builds the command inside a delegate handed to
 * `ExecutionExceptionHelper.ExecuteCode`, with one typed parameter for each cardholder field. It
 * then runs the command and logs the cardholder as JSON at debug level. Any exception is turned
 * into the exception returned by `ExecutionExceptionHelper.ParseException`, and the command is
 * disposed whether or not the call succeeded.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using GalleLin.Common;
using GalleLin.Common.Handlers.ScheduledEvents;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Models;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.UltraDesk;
using GalleLin.DataProvider.UltraDbCommands;

namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection
	{
		/// <summary>
		/// Returns nothing, and only a thrown exception shows failure. If `cardholder` is null, the
		/// first `cardholder.ID` read inside the delegate throws while `command` is still null, and
		/// that exception goes through the catch below.
		/// </summary>
		public void Cardholders_Update(Cardholder cardholder)
		{
			// Declared outside the `try` so the catch and finally blocks can reach the same
			// instance that the delegate assigns.
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// Builds the command only while none exists. If the delegate runs again, it
					// reuses the same command with the parameter values read the first time.
					if (command == null)
					{
						// Parameter names must match the stored procedure's. String sizes cap the
						// length, for example 1 for `Sex` and 1000 for `TenantsString`. `Comment1`
						// and `Comment2` set no size.
						command = this.LoadStoredProc("Cardholders_Update")
							.WithSqlParam("ID", DbType.Int32, cardholder.ID)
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
							.WithSqlParam("EMail", DbType.String, cardholder.EMail, p => p.Size = 150);
					}

					// The affected-row count is not read.
					command.ExecuteNonQuery();
					// Logging comes after execution, so only successful updates are logged, with
					// the whole cardholder serialized.
					this.logger.LogDebug($"Cardholders_Update {cardholder.ToJson()}");
				});
			}
			catch (Exception ex)
			{
				// `command` may still be null here if the failure came before or during building.
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// The null-conditional call covers the case where building never finished.
				command?.Dispose();
			}
		}
	}
}
