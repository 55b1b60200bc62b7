/*
 * Client-side wrappers for database maintenance on the server: deleting, exporting and importing
 * cardholders, taking a backup, restoring one, listing backups and deleting a backup file. Each
 * method logs the call and passes a settings object or parameter to the injected HTTP client,
 * against the server address in the shared GlobalData operator, and returns the client's task
 * directly. None of these methods is async, so their catch blocks only see exceptions raised while
 * a request is being started. A cancellation caught there turns into false or an empty list;
 * anything else is logged and rethrown.
 */
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;

namespace GalleLin
{
	namespace Ultra.Services.HttpClient.DatabaseOperatrion 
	{
		/// <summary>
		/// Delete, export and import each POST their settings object to their own route under
		/// "WebServices/CardholderImportExport" and return the server's bool answer.
		/// </summary>
		public  class CardholderImportExport : GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion.ICardholderImportExport
		{
		    private readonly GalleLin.Common.Interfaces.ILoggerAdapter<CardholderImportExport> logger;
		    private readonly GalleLin.Common.Interfaces.IHttpClient client;
		    /// <summary>
		    /// ServerUrl is read from the operator at every call, so requests follow whatever
		    /// server the operator points to at that moment.
		    /// </summary>
		    private readonly GalleLin.Ultra.Models.GlobalData globalData;

		    public CardholderImportExport(GalleLin.Common.Interfaces.ILoggerAdapter<CardholderImportExport> logger,
		        GalleLin.Common.Interfaces.IHttpClient client, GalleLin.Ultra.Models.GlobalData globalData)
		    {
		        this.logger = logger;
		        this.client = client;
		        this.globalData = globalData;
		    }

		    public System.Threading.Tasks.Task<bool> Delete(GalleLin.ClientCommon.WebServiceModels.DbOperatrion.CardholdersDeleteSettings DeleteSettings, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + DeleteSettings.ToJson() + ")");
		            return client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/CardholderImportExport/Delete", DeleteSettings, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // After cancellation the caller receives false, which cannot be told apart
		            // from a false sent back by the server.
		            return System.Threading.Tasks.Task.FromResult(false);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + DeleteSettings.ToJson() + ")");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task<bool> Export(GalleLin.ClientCommon.WebServiceModels.DbOperatrion.CardholdersExportSettings ExportSettings, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + ExportSettings.ToJson() + ")");
		            return client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/CardholderImportExport/Export", ExportSettings, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.FromResult(false);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + ExportSettings.ToJson() + ")");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task<bool> Import(GalleLin.ClientCommon.WebServiceModels.DbOperatrion.CardholdersImportSettings ImportSettings, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + ImportSettings.ToJson() + ")");
		            return client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/CardholderImportExport/Import", ImportSettings, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.FromResult(false);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + ImportSettings.ToJson() + ")");
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Asks the server to take a database backup by posting the backup settings to
		/// "WebServices/DatabaseBackup".
		/// </summary>
		public  class DatabaseBackup : GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion.IDatabaseBackup
		{
		    private readonly GalleLin.Common.Interfaces.ILoggerAdapter<DatabaseBackup> logger;
		    private readonly GalleLin.Common.Interfaces.IHttpClient client;
		    private readonly GalleLin.Ultra.Models.GlobalData globalData;

		    public DatabaseBackup(GalleLin.Common.Interfaces.ILoggerAdapter<DatabaseBackup> logger,
		        GalleLin.Common.Interfaces.IHttpClient client, GalleLin.Ultra.Models.GlobalData globalData)
		    {
		        this.logger = logger;
		        this.client = client;
		        this.globalData = globalData;
		    }

		    public System.Threading.Tasks.Task<bool> Backup(GalleLin.Common.DbOperation.BackupDataBase BackupData, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + BackupData.ToJson() + ")");
		            return client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/DatabaseBackup", BackupData, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.FromResult(false);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + BackupData.ToJson() + ")");
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Restore, listing and deleting of backups share the one route
		/// "WebServices/DatabaseRestore" and differ only by verb: POST restores, GET lists and
		/// DELETE removes a file.
		/// </summary>
		public  class RestoreDatabase : GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion.IRestoreDatabase
		{
		    private readonly GalleLin.Common.Interfaces.ILoggerAdapter<RestoreDatabase> logger;
		    private readonly GalleLin.Common.Interfaces.IHttpClient client;
		    private readonly GalleLin.Ultra.Models.GlobalData globalData;

		    public RestoreDatabase(GalleLin.Common.Interfaces.ILoggerAdapter<RestoreDatabase> logger,
		        GalleLin.Common.Interfaces.IHttpClient client, GalleLin.Ultra.Models.GlobalData globalData)
		    {
		        this.logger = logger;
		        this.client = client;
		        this.globalData = globalData;
		    }

		    public System.Threading.Tasks.Task<bool> Restore(GalleLin.Common.DbOperation.RestoreDataBase RestoreData, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + RestoreData.ToJson() + ")");
		            return client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/DatabaseRestore", RestoreData, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.FromResult(false);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + RestoreData.ToJson() + ")");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<string>> BackupsGetList(System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName()");
		            // The server's answer is expected to be the backup file names as a list of
		            // strings.
		            return client.Get<System.Collections.Generic.IEnumerable<string>>(globalData.Operator.ServerUrl, $"WebServices/DatabaseRestore", null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // AsEnumerable is needed because Task.FromResult would otherwise produce a
		            // Task of string array, which does not convert to a Task of IEnumerable of
		            // string.
		            return System.Threading.Tasks.Task.FromResult(System.Array.Empty<string>().AsEnumerable());
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName()");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task<bool> DeleteBackupFile(string FileName, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + FileName + ")");
		            // The file to delete is named through the "FileName" parameter, and the
		            // server's bool reply is passed back as the result.
		            return client.Delete<bool>(globalData.Operator.ServerUrl, $"WebServices/DatabaseRestore", new Dictionary<string, string>() { { "FileName", FileName } }, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.FromResult(false);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + FileName + ")");
		            throw;
		        }
		    }
		}
	}
}
