/*
 * Client for the server's FENRIVEX door web services, exposed through IUMCDoors. It reads and
 * replaces the whole door collection, posts a single door either to the tags route or to the door
 * route, and triggers a card synchronization. Each method logs its name, adding the argument
 * serialized as JSON where one is passed. It then calls the GlobalData operator's ServerUrl, read
 * when the call runs, and awaits with ConfigureAwait(false). Cancellation is swallowed: GetList
 * returns an empty collection and the other methods complete normally. Other exceptions are logged
 * with the same context and rethrown.
 */
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders;

public class FENRIVEXDoors : IUMCDoors
{
	private readonly ILoggerAdapter<FENRIVEXDoors> logger;
	private readonly GalleLin.Common.Interfaces.IHttpClient client;
	private readonly GlobalData globalData;

	public FENRIVEXDoors(ILoggerAdapter<FENRIVEXDoors> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
	{
		this.logger = logger;
		this.client = client;
		this.globalData = globalData;
	}

	/// <summary>
	/// Inside this class the bare name FENRIVEXDoors refers to the class itself, so the transferred
	/// model type has to be written fully qualified.
	/// </summary>
	public async Task<GalleLin.ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors> GetList(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			// GET and POST use the same "Doors" route, so GetList reads the same collection that
			// Update writes back.
			return await client.Get<GalleLin.ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors>(globalData.Operator.ServerUrl, "WebServices/FENRIVEX/Doors", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
			// A cancelled read returns a new, default-constructed model instance rather than null.
			return new GalleLin.ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors();
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}

	public async Task Update(GalleLin.ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors fenrivexDoors, CancellationToken token = default)
	{
		try
		{
			// The whole collection is serialized into the log line, so the entry grows with the
			// number of doors.
			logger.LogInformation($"{this.GetFullName()}({fenrivexDoors.ToJson()})");
			await client.Post(globalData.Operator.ServerUrl, "WebServices/FENRIVEX/Doors", fenrivexDoors, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({fenrivexDoors.ToJson()})");
			throw;
		}
	}

	public async Task Assign(GalleLin.ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoor fenrivexDoor, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({fenrivexDoor.ToJson()})");
			// Assign and UpdateDoor post the same model type, and only the route differs: "Tags"
			// here, "Door" in UpdateDoor.
			await client.Post(globalData.Operator.ServerUrl, "WebServices/FENRIVEX/Tags", fenrivexDoor, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({fenrivexDoor.ToJson()})");
			throw;
		}
	}

	public async Task UpdateDoor(GalleLin.ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoor fenrivexDoor, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({fenrivexDoor.ToJson()})");
			await client.Post(globalData.Operator.ServerUrl, "WebServices/FENRIVEX/Door", fenrivexDoor, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({fenrivexDoor.ToJson()})");
			throw;
		}
	}

	public async Task CardSynchronize(CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			// No request body is sent. The cast gives the null literal a type, so a Post overload
			// can be chosen.
			await client.Post(globalData.Operator.ServerUrl, "WebServices/FENRIVEX/CardSynchronize", (object?)null, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}
}
