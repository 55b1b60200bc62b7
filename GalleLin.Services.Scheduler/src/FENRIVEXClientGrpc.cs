/*
 * Keeps one long-lived two-way gRPC stream per company open to the FENRIVEX service and runs the
 * commands that arrive on it through FENRIVEXActions. Connect retries until a stream opens and a
 * connect message is written. It then starts a one-shot ping timer and a background reader,
 * HandleResponsesAsync, which dispatches commands until the stream ends, is cancelled or fails.
 * Close and Reconnect tear this down and rebuild it, coordinating through the shared fields
 * connected, reconnectConnectionCalled, cancellationTokenSource, requestStream and pingTimer.
 * Status changes are reported as hardware events through SendEvent.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcCommon;
using GalleLin.ServerCommon;
using GalleLin.Services.Scheduler.Interfaces;
using FENRIVEX;
using FENRIVEX.APIModels;
using static FENRIVEX.CommandMessages.Types;

namespace GalleLin.Services.Scheduler;

public class FENRIVEXClientGrpc:IUMCClient,IDisposable
{
  public int CompanyID{get; private set;}

  private readonly ILoggerAdapter logger;
  private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
  private readonly IServiceProvider serviceProvider;
  private readonly string DatabaseName;
  private readonly string CompanyName;
  /// <summary>
  /// Reconnect can replace this, and a Shutdown command with ID 1 clears it. Once it is empty,
  /// Reconnect closes the connection but does not open a new one.
  /// </summary>
  private string Token;
  private readonly IEventSender eventSender;
  /// <summary>
  /// Close cancels this source, which stops the response reader, pending stream writes and the
  /// retry delay in Connect. Connect and Reconnect replace it with a new source.
  /// </summary>
  private CancellationTokenSource cancellationTokenSource;
  private readonly FENRIVEXActions fenrivexActions;
  /// <summary>
  /// Set to null whenever a connection attempt fails or the connection is closed.
  /// </summary>
  private ResponseStreamWriter<ActionMessages, CommandMessages>? requestStream;
  private bool isDisposed = false;
  /// <summary>
  /// Starts as an already completed task, so a Close before any Connect does not wait on anything.
  /// </summary>
  private Task handleResponsesTask = Task.CompletedTask;
  private System.Threading.Timer pingTimer;
  private bool connected=false;
  /// <summary>
  /// Set while Reconnect runs. It makes the public Close a no-op and stops a failed ping from
  /// starting a second Reconnect.
  /// </summary>
  private bool reconnectConnectionCalled=false;
  /// <summary>
  /// Regenerated on each Connect call. Incoming commands that carry a different id are ignored.
  /// </summary>
  private string ConnectionId = string.Empty;
  private Guid ClientID = Guid.NewGuid();


  public FENRIVEXClientGrpc(ILoggerAdapter logger,
    Microsoft.Extensions.Configuration.IConfiguration configuration,
    IServiceProvider serviceProvider,
    int CompanyID,
    string DatabaseName,
    string CompanyName,
    string Token,
    IEventSender eventSender)
  {
    this.logger = logger;
    this.configuration = configuration;
    this.serviceProvider = serviceProvider;
    this.CompanyID = CompanyID;
    this.DatabaseName = DatabaseName;
    this.CompanyName = CompanyName;
    this.Token = Token;
    this.eventSender = eventSender;
    this.cancellationTokenSource = new CancellationTokenSource();
    fenrivexActions = serviceProvider.GetRequiredService<FENRIVEXActions>();
  }

  public void Dispose()
  {
    Dispose(disposing: true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Only the disposing path releases the cancellation source and the stream. The finalizer path
  /// only sets the flag.
  /// </summary>
  protected void Dispose(bool disposing)
  {

    if (!isDisposed)
      if (disposing)
      {
          cancellationTokenSource.Dispose();
        requestStream?.Dispose();
        requestStream = null;
      }

    isDisposed = true;
  }

  ~FENRIVEXClientGrpc()
  {
    Dispose(disposing: false);
  }

  /// <summary>
  /// Passes this client's token, company and database to the shared actions service. Exceptions are
  /// rethrown to the caller.
  /// </summary>
  public async Task CardSynchronize()
  {
    try
    {
      await fenrivexActions.CardSynchronize(Token, CompanyID, DatabaseName).ConfigureAwait(false);
    }
    catch
    {
      throw;
    }
  }

  public Task Close()
  {
    return Close(false);
  }

  /// <summary>
  /// Order matters. The timer is stopped first so no ping writes during shutdown. Cancellation then
  /// ends the reader, and the stream is disposed only after the reader task has finished.
  /// </summary>
  private async Task Close(bool IfReconnectCalled=false)
  {
    // The public Close does nothing while a reconnect is in progress. Reconnect passes true to
    // close the connection anyway.
    if(!IfReconnectCalled && reconnectConnectionCalled)
      return;

    pingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    pingTimer?.Dispose();
    pingTimer = null;

    // Captured before the reset, so OffLine is sent only when a live connection is actually
    // dropped.
    bool wasConnected = connected;

    connected = false;
    logger.LogInformation($"{Helpers.GetFullName(this, nameof(Close))}. CompanyID:{CompanyID} Connection closed.");

    cancellationTokenSource.Cancel();

    try
    {
      // Completing the request side tells the server no more messages will follow. Any error here
      // is logged, and shutdown continues.
      if (requestStream != null)
        await requestStream.RequestStream.CompleteAsync().ConfigureAwait(false);
    }
    catch (Exception e)
    {
      logger.LogError(e, $"Close connection CompanyID:{CompanyID}");
    }

    await handleResponsesTask.ConfigureAwait(false);

    requestStream?.Dispose();
    requestStream = null;
    if (wasConnected)
      SendEvent(FENRIVEXStatus.ValueIDs.OffLine);
  }

  public async Task Connect()
  {
    logger.LogInformation($"{Helpers.GetFullName(this, nameof(Connect))}. CompanyID:{CompanyID}");
    // Replaces the source that a previous Close cancelled, so the new attempt's writes and delays
    // are not cancelled at once.
    cancellationTokenSource.Dispose();
    cancellationTokenSource = new CancellationTokenSource();
    var retryCount = 0;
    ConnectionId = Guid.NewGuid().ToString();
    // Each pass builds a fresh client and stream. The loop ends only on success or on
    // OperationCanceledException.
    while (!connected)
    {
      try
      {
          var grpcClientFactory = serviceProvider.GetRequiredService<GrpcClientFactory>();
          var client = grpcClientFactory.CreateClient<FENRIVEX.FENRIVEX.FENRIVEXClient>("FENRIVEXClient");
          requestStream=new ResponseStreamWriter<ActionMessages, CommandMessages>(client.Connect());
          
          await requestStream.WriteAsync(new ActionMessages(){
            Connect2=new ConnectMessage2(){CompanyToken=Token,ConnectionId=ConnectionId}
            }, cancellationTokenSource.Token).ConfigureAwait(false);
        connected = true;
        SendEvent(FENRIVEXStatus.ValueIDs.OnLine);


        // Disposes any timer left from an earlier connection before creating a new one, so only
        // one ping timer exists.
        pingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        pingTimer?.Dispose();
        // One-shot timer: each callback re-arms it after a successful write, so pings never
        // overlap. The first ping goes 15 seconds after connecting.
        pingTimer = new System.Threading.Timer(async (o) =>
        {
          try
          {
            await requestStream.WriteAsync(new ActionMessages()
            {
              Ping = new ConnectMessage(){
                CompanyToken=Token
                }
            }, cancellationTokenSource.Token).ConfigureAwait(false);
          }
          catch (Exception e)
          {
            logger.LogError(e, Helpers.GetFullName(this, nameof(Connect)) + " pingTimerCallback");
            pingTimer?.Dispose();
            pingTimer = null;
            // The reconnect is not awaited. The guard keeps a failed ping from starting a second
            // reconnect while one is already running.
            if (!reconnectConnectionCalled)
              Reconnect(Token).ConfigureAwait(false);
            return;
          }
          pingTimer?.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan);
        });
        pingTimer?.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan);
        handleResponsesTask = HandleResponsesAsync(cancellationTokenSource.Token);
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(Connect))}. CompanyID:{CompanyID} Connected. ConnectionID: {ConnectionId}");
        retryCount = 0;
      }
      catch (OperationCanceledException e)
      {
        break;
      }
      catch (Exception e)
      {
        connected = false;
          SendEvent(FENRIVEXStatus.ValueIDs.ConnectionFailed);
          requestStream?.Dispose();
          requestStream = null;
        // Failures whose message contains this request-sending text still count as retries and
        // still raise ConnectionFailed, but are not logged.
        if (!e.Message.Contains("An error occurred while sending the request"))
          logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Connect))} CompanyID:{CompanyID})");

        // Backoff grows with failures. retryCount 0 to 30 waits 1 s, 31 to 42 waits 5 s, and 43 or
        // more waits 60 s. So 31 failures wait 1 s each, the next 12 wait 5 s, and all later ones
        // wait a minute.
        int time = 1000;
        if (retryCount > 42)
          time = 60000;
        else if (retryCount > 30)
          time = 5000;
        // Capping the counter at Int32.MaxValue keeps it from overflowing back to a short delay.
        if (retryCount != Int32.MaxValue)
          retryCount++;
        try
        {
          await Task.Delay(time, cancellationTokenSource.Token).ConfigureAwait(false);
        }
        catch
        {
        }
      }
    }
  }

  /// <summary>
  /// A normal end of stream or an unexpected error falls through to Reconnect. Cancellation, a
  /// Cancelled RpcException, a foreign Connected message and Shutdown return without reconnecting.
  /// </summary>
  private async Task HandleResponsesAsync(CancellationToken token)
  {
    if (requestStream == null)
      return;
    try
    {
      while (await requestStream.ResponseStream.MoveNext(token))
      {
        var st = requestStream.ResponseStream.Current;
        switch (st.ActionCase)
        {
          case CommandMessages.ActionOneofCase.Connected:
              // A Connected reply carrying another connection id closes this client and stops
              // reading, with no reconnect.
              if (ConnectionId != st.Connected.ConnectionId)
              {
                  Close();
                  return;
              }
              break;
          case CommandMessages.ActionOneofCase.OpenDoor:
            // A command for another connection is skipped and the loop reads the next one.
            if (ConnectionId != st.OpenDoor.ConnectionId)
              continue;
            await fenrivexActions.OpenDoor(CompanyID, DatabaseName, new OpenDoorRequest{
              CardID= st.OpenDoor.CardID,
              CompanyToken=st.OpenDoor.CompanyToken,
              DoorID=st.OpenDoor.DoorID,
              TagHash=st.OpenDoor.TagHash,
              TypeID=st.OpenDoor.TypeID}).ConfigureAwait(false);
            break;
          case CommandMessages.ActionOneofCase.GetDoors:
            if (ConnectionId != st.GetDoors.ConnectionId)
              continue;
            await fenrivexActions.GetDoors(CompanyID, DatabaseName, new SendDoorsListRequest{
                CardID= st.GetDoors.CardID,
                CompanyToken= st.GetDoors?.CompanyToken}).ConfigureAwait(false);
            break;
          case CommandMessages.ActionOneofCase.GetCards:
            if (ConnectionId != st.GetCards.ConnectionId)
              continue;
            await fenrivexActions.GetCards(CompanyID, DatabaseName, new SendCardsListRequest{
                CardholderID=st.GetCards.CardholderID,
                CardID= st.GetCards.CardID,
                CompanyToken= st.GetCards.CompanyToken}).ConfigureAwait(false);
            break;
          case CommandMessages.ActionOneofCase.LockOneEvent:
            if (ConnectionId != st.LockOneEvent.ConnectionId)
              continue;
            await fenrivexActions.SendMobileLockOneEvent(CompanyID, DatabaseName, new LockRecordsNotification{
              lockId=st.LockOneEvent.LockID,
              lockMac=st.LockOneEvent.LockMac,
              records=st.LockOneEvent.Records});
            break;
          case CommandMessages.ActionOneofCase.LockOneCredential:
            if (ConnectionId != st.LockOneCredential.ConnectionId)
              continue;
            await fenrivexActions.SendMobileLockOneCredentials(CompanyID, DatabaseName, new MobileLockOneCredentials{
              Username=st.LockOneCredential.Username,
              Password=st.LockOneCredential.Password
            }
            );
            break;
          case CommandMessages.ActionOneofCase.LiveView:
            if (ConnectionId != st.LiveView.ConnectionId)
              continue;
            await fenrivexActions.GetLiveView(CompanyID, DatabaseName, new GetLiveViewRequest{
                CompanyToken=st.LiveView.CompanyToken,
                CardholderID=st.LiveView.CardholderID,
                DoorID=st.LiveView.DoorID,
                TypeID=st.LiveView.TypeID});
            break;
          case CommandMessages.ActionOneofCase.Shutdown:
            if (ConnectionId != st.Shutdown.ConnectionId)
              continue;
            // ID 1 also clears the token, so later Reconnect calls made with it will not connect
            // again.
            if (st.Shutdown.ID == 1)
            {
              Token = string.Empty;
              SendEvent(FENRIVEXStatus.ValueIDs.OffLine);
            }

            Close();
            return;
          case CommandMessages.ActionOneofCase.CreateVisitor:
            if (ConnectionId != st.CreateVisitor.ConnectionId)
              continue;
            // CreateVisitor and DeleteVisitor are not awaited, so the loop goes on reading while
            // they run.
            fenrivexActions.CreateVisitor(CompanyID, DatabaseName, new VisitorCreateRequest{
                CompanyToken=st.CreateVisitor.CompanyToken,
                CardholderID=st.CreateVisitor.CardholderID,
                CardID=st.CreateVisitor.CardID,
                FirstName=st.CreateVisitor.FirstName,
                LastName=st.CreateVisitor.LastName,
                From=st.CreateVisitor.From.ToDateTime(),
                To=st.CreateVisitor.To.ToDateTime(),
                RequestID=st.CreateVisitor.RequestID,
                Doors=st.CreateVisitor.Doors.Select(x => new FENRIVEX.APIModels.Door{ ID = x.ID, TypeID = x.TypeID}),
            }).ConfigureAwait(false);
            break;
          case CommandMessages.ActionOneofCase.DeleteVisitor:
            if (ConnectionId != st.DeleteVisitor.ConnectionId)
              continue;
            fenrivexActions.DeleteVisitor(CompanyID, DatabaseName, st.DeleteVisitor.CompanyToken, st.DeleteVisitor.RequestID, st.DeleteVisitor.VisitorID).ConfigureAwait(false);
            break;
        }
      }
    }
    catch (OperationCanceledException)
    {
      // Cancellation comes from Close or Connect. The timer is stopped here and no reconnect
      // follows.
      pingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
      pingTimer?.Dispose();
      pingTimer = null;
      return;
    }
      catch (RpcException e)
      {
          if (e.StatusCode == StatusCode.Cancelled)
              return;
          logger.LogError(e, $"{Helpers.GetFullName(this, nameof(HandleResponsesAsync))} CompanyID:{CompanyID}");
      }
      catch (Exception e)
    {
      logger.LogError(e, $"{Helpers.GetFullName(this, nameof(HandleResponsesAsync))} CompanyID:{CompanyID}");
    }

    // Not awaited. It runs with the current token, which may have been cleared by Shutdown.
    Reconnect(Token);
  }
  public bool IsConnected()
  {
    return connected;
  }

  /// <summary>
  /// The flag makes concurrent calls return at once. It is cleared before Connect so that later
  /// Close calls and ping failures work normally again.
  /// </summary>
  public async Task Reconnect(string Token)
  {
    if(reconnectConnectionCalled)
      return;
    reconnectConnectionCalled=true;
    this.Token=Token;
    if (connected)
      await Close(IfReconnectCalled: true).ConfigureAwait(false);
    if (string.IsNullOrEmpty(Token))
    {
      reconnectConnectionCalled=false;
      return;
    }
    // Connect disposes and replaces this source again at its start.
    cancellationTokenSource = new CancellationTokenSource();
    reconnectConnectionCalled=false;
    await Connect().ConfigureAwait(false);
  }

  /// <summary>
  /// Reports a FENRIVEX status change for this company, with ObjectID 0, tenant list {0} and local
  /// time.
  /// </summary>
  private void SendEvent(FENRIVEXStatus.ValueIDs eventID)
  {
    eventSender.SendEvent(new HardwareEventMessage
    {
      CompanyID = CompanyID, ObjectTypeID = ObjectType.FENRIVEX, ObjectID = 0,
      Time = DateTime.Now,
      StateValueID = new FENRIVEXStatus(eventID),
      Tenants = new List<int> {0},
      ObjectName = "FENRIVEX"
    });
  }
}
