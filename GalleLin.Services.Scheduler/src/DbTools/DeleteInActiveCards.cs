/*
 * Runs a background job that finds cards with no activity in a company's history log since a given
 * date, then either exports them to a CSV file or deletes them. DeleteCards refuses to start while
 * an unfinished run exists for the same company and operator, records a status entry and queues
 * deleteInActiveCards. The worker looks up the company's configuration and log database names. It
 * copies the numbers of recently used cards into the operator's active-card table in batches, then
 * exports or deletes the inactive list read from the configuration database. It finishes by
 * clearing the active-card table. Each outcome updates the status with 100, plus a file name or an
 * error text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using CsvHelper;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Interfaces.DbTools;

namespace GalleLin.Services.Scheduler.DbTools
{
  public class DeleteInActiveCards : IDeleteInActiveCards
  {
    private readonly ILoggerAdapter<DeleteInActiveCards> logger;
    private readonly ILongOperation longOperation;
    private readonly IBackgroundTaskQueue queue;
    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// Every failure message written to the status starts with this caption.
    /// </summary>
    private readonly string errorCaption = "Delete inactive cards failed.";

    public DeleteInActiveCards(ILoggerAdapter<DeleteInActiveCards> logger, ILongOperation longOperation,
      IBackgroundTaskQueue queue, IServiceProvider serviceProvider)
    {
      this.logger = logger;
      this.longOperation = longOperation;
      this.queue = queue;
      this.serviceProvider = serviceProvider;
    }

    /// <summary>
    /// True means only that the work was queued. False means an earlier run for this company and
    /// operator has a status that is not Completed. A missing status counts as free to start.
    /// </summary>
    public async Task<bool> DeleteCards(int CompanyID, int OperatorID, DateTime FromDate, bool IsDelete)
    {
      logger.LogInformation($"{Helpers.GetMethodFullName(this, "DeleteCards")}(); called");

      var status = await longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.DeleteInActiveCards, CompanyID, OperatorID);
      if (status != null && !status.Completed)
      {
        logger.LogInformation($"{Helpers.GetMethodFullName(this, "DeleteCards")}(); not finished DeleteInActiveCards task found.");
        return false;
      }

      // The status is recorded before queuing, so the work item never runs ahead of its status
      // entry.
      await longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.DeleteInActiveCards, CompanyID, OperatorID);
      // The cancellation token is not passed on. The lambda captures the arguments and runs after
      // this method has returned.
      queue.QueueBackgroundWorkItem(token => { return deleteInActiveCards(CompanyID, OperatorID, FromDate, IsDelete); });
      return true;
    }

    /// <summary>
    /// Exceptions are caught here and reported through the status instead of reaching the
    /// background queue.
    /// </summary>
    private async Task deleteInActiveCards(int companyID, int operatorID, DateTime FromDate, bool IsDelete)
    {
      try
      {
        var dbs = await GetCompanyDatabases(companyID, operatorID).ConfigureAwait(false);
        string configDb = dbs.Item1;
        string logDb = dbs.Item2;
        // Empty names mean GetCompanyDatabases has already written the error status.
        if (String.IsNullOrEmpty(configDb) || String.IsNullOrEmpty(logDb))
          return;

        // The same millenniumNet instance is shared by every later step. ProcessActiveCards
        // switches it to the configuration database and opens it, and the export, delete and clear
        // calls rely on that.
        using var scope = serviceProvider.CreateScope();
        var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
        await ProcessActiveCards(operatorID, millenniumNet, configDb, logDb, FromDate).ConfigureAwait(false);
        var filesHelper = scope.ServiceProvider.GetRequiredService<IFilesHelper>();
        string fileName = null;
        if (!IsDelete)
          fileName = await ExportInActiveCardsToCsv(operatorID, millenniumNet, filesHelper).ConfigureAwait(false);
        else
          await DeleteInActiveCardsFromDatabase(operatorID, millenniumNet).ConfigureAwait(false);
        // This is skipped if a step throws. The rows left behind are cleared at the start of the
        // next run's ProcessActiveCards.
        await millenniumNet.ActiveCards_ClearAsync(operatorID).ConfigureAwait(false);
        // fileName stays null when deleting, so no file is reported.
        await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.DeleteInActiveCards, companyID, operatorID, 100,
          String.Empty, fileName).ConfigureAwait(false);
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "deleteInActiveCards")}(); not finished {nameof(DeleteInActiveCards)}({companyID},{operatorID}.");
        await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.DeleteInActiveCards, companyID, operatorID, 100,
          errorCaption + Environment.NewLine + ex.Message).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Returns (configuration database, history log database), or (null, null) after writing an
    /// error status. Only the first company in the returned list is used.
    /// </summary>
    private async Task<(string, string)> GetCompanyDatabases(int companyID, int operatorID)
    {
      using var scope = serviceProvider.CreateScope();
      var millenniumMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
      await millenniumMaster.OpenAsync().ConfigureAwait(false);
      var ret = await millenniumMaster.Companies_GetListAsync(companyID).ConfigureAwait(false);
      var company = ret.FirstOrDefault();
      if (company == null)
      {
        await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.DeleteInActiveCards, companyID, operatorID, 100,
          errorCaption + Environment.NewLine + $"Company with ID = {companyID} not found.").ConfigureAwait(false);
        return (null, null);
      }
      if (String.IsNullOrEmpty(company.DatabaseName) || String.IsNullOrEmpty(company.HistoricalLog))
      {
        await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.DeleteInActiveCards, companyID, operatorID, 100,
          errorCaption + Environment.NewLine + $"Company with ID = {companyID} has no database configured.").ConfigureAwait(false);
        return (null, null);
      }
      return (company.DatabaseName, company.HistoricalLog);
    }

    /// <summary>
    /// Sends the cards found in the log to ActiveCards_AddAsync as XML fragments such as
    /// &lt;cd&gt;&lt;c e=".." f=".."/&gt;…&lt;/cd&gt;, 100 cards per call. For example, 250 rows
    /// are sent as calls of 100, 100 and 50 cards.
    /// </summary>
    private async Task ProcessActiveCards(int OperatorID, IMillenniumNet millenniumNet, string configDb, string logDb, DateTime FromDate)
    {
      using var scope = serviceProvider.CreateScope();
      var millenniumLog = scope.ServiceProvider.GetRequiredService<IMillenniumLog>();
      millenniumLog.ChangeDatabase(logDb);
      await millenniumLog.OpenAsync().ConfigureAwait(false);
      int count = 0;
      var buffer = new StringBuilder();
      // Without the declaration, each batch is a bare fragment.
      var settings = new XmlWriterSettings {OmitXmlDeclaration = true};
      var accWriter = XmlWriter.Create(buffer, settings);
      accWriter.WriteStartElement("cd");
      bool rowsAdded = false;
      using (var reader = await millenniumLog.ActiveCards_GetListAsync(FromDate).ConfigureAwait(false))
      {
        millenniumNet.ChangeDatabase(configDb);
        await millenniumNet.OpenAsync().ConfigureAwait(false);
        // Clearing before adding keeps rows from an earlier run from counting as active.
        await millenniumNet.ActiveCards_ClearAsync(OperatorID).ConfigureAwait(false);
        while (await reader.ReadAsync().ConfigureAwait(false))
        {
          // A full batch is sent only when one more row exists. The last batch, full or partial,
          // is sent after the loop. So exactly 100 rows make a single call there.
          if (count >= 100)
          {
            accWriter.WriteEndElement();
            // Closing flushes the writer into the buffer before ToString reads it.
            accWriter.Close();
            await millenniumNet.ActiveCards_AddAsync(OperatorID, buffer.ToString()).ConfigureAwait(false);
            buffer.Clear();
            rowsAdded = false;
            accWriter.Dispose();
            accWriter = XmlWriter.Create(buffer, settings);
            accWriter.WriteStartElement("cd");
            count = 0;
          }

          count++;
          accWriter.WriteStartElement("c");
          // add encoded to have such as older Millennium
          accWriter.WriteAttributeString("e", reader["EncodedCardNumber"].ToString());
          accWriter.WriteAttributeString("f", reader["FacilityCode"].ToString());
          accWriter.WriteEndElement();
          rowsAdded = true;
        }
      }

      accWriter.WriteEndElement();
      accWriter.Close();
      accWriter.Dispose();
      // This is false only when the log returned no rows. No call is made then, and the table
      // stays empty after the earlier clear.
      if (rowsAdded)
        await millenniumNet.ActiveCards_AddAsync(OperatorID, buffer.ToString()).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes the inactive list to a randomly named file in a new temporary directory and returns
    /// its full path.
    /// </summary>
    private async Task<string> ExportInActiveCardsToCsv(int OperatorID, IMillenniumNet millenniumNet, IFilesHelper filesHelper)
    {
      string fileName;
      fileName = Path.Combine(filesHelper.CreateTempDirectory(), Path.GetRandomFileName());
      using (var writer = new StreamWriter(fileName))
      using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture, false))
      {
        // The header comes from InActiveCardRow's members, and NextRecord ends the header line.
        csv.WriteHeader<InActiveCardRow>();
        csv.NextRecord();
        using var reader = await millenniumNet.InActiveCards_GetListAsync(OperatorID).ConfigureAwait(false);
        while (await reader.ReadAsync().ConfigureAwait(false))
        {
          // Card columns may be DBNull and then map to 0. A DBNull in ID, the names, EmployeeID or
          // the flag fails the cast, and the worker's catch handles it.
          csv.WriteRecord(new InActiveCardRow
          {
            ID = (int)reader["ID"],
            FirstName = (string)reader["FirstName"],
            LastName = (string)reader["LastName"],
            EmployeeID = (string)reader["EmployeeID"],
            CardholderWillBeDeleted = (bool)reader["CardholderWillBeDeleted"],
            CardID = reader["CardID"] != DBNull.Value ? (int)reader["CardID"] : 0,
            CardNumber = reader["CardNumber"] != DBNull.Value ? reader.GetInt16("CardNumber") : (short)0,
            EncodedCardNumber = reader["EncodedCardNumber"] != DBNull.Value ? (long)reader["EncodedCardNumber"] : 0L,
            FacilityCode = reader["FacilityCode"] != DBNull.Value ? (short)reader["FacilityCode"] : (short)0
          });
          csv.NextRecord();
        }
      }

      // Only on Windows is the file passed to ChangeFilePermissions with the world (Everyone) SID.
      // Other platforms keep the default permissions.
      if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        filesHelper.ChangeFilePermissions(fileName, WellKnownSidType.WorldSid);
      return fileName;
    }

    /// <summary>
    /// IDs are collected first, so the reader is disposed before any delete is issued through the
    /// same millenniumNet.
    /// </summary>
    private async Task DeleteInActiveCardsFromDatabase(int OperatorID, IMillenniumNet millenniumNet)
    {
      List<int> cardholdersToDelete = new List<int>();
      List<int> cardsToDelete = new List<int>();
      using (var reader = await millenniumNet.InActiveCards_GetListAsync(OperatorID).ConfigureAwait(false))
      {
        while (await reader.ReadAsync().ConfigureAwait(false))
        {
          // A flagged row deletes the whole cardholder by ID. Otherwise only the card given by
          // CardID is deleted, and that cast fails if CardID is DBNull.
          if ((bool)reader["CardholderWillBeDeleted"])
            cardholdersToDelete.Add((int)reader["ID"]);
          else
            cardsToDelete.Add((int)reader["CardID"]);
        }
      }

      // All card deletes run before any cardholder delete.
      foreach (var cardID in cardsToDelete)
        await millenniumNet.Cards_DeleteAsync(cardID).ConfigureAwait(false);
      foreach (var cardholderID in cardholdersToDelete)
        await millenniumNet.Cardholders_DeleteAsync(cardholderID).ConfigureAwait(false);
    }
  }
}
