/*
 * Runs the TCP listener that devices connect to, optionally over TLS, and relays commands from the
 * rest of the communicator to connected clients. Start reads the bind address, port and
 * certificate from the database, starts the listener and launches an accept loop. Each accepted
 * socket is authenticated on its own task, wrapped in a ClientHolder, stored in _Clients by Guid,
 * and read by _HandleClientAsync until it disconnects. StopAsync cancels the shared token, stops
 * the listener and closes every client. The command methods send to all clients, or to those
 * reporting a given device, and publish status events around each send.
 */
using PelvoMex.PDUs;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using Serilog;
using PelvoMex;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.Common.EventStateValue.LanlatoConfig;
using static GalleLin.Common.EventStateValue.LanlatoLock;
using GalleLin.Communicators.LanlatoCommunicator.Common.Utils;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	internal class SslTcpServer : IAsyncDisposable
    {
		// The certificate parameter is optional. If not specified, the client will not send a certificate.
		private X509Certificate _ServerCertificate = null;

		// host and port we are binding to:
		private string _IP = "0.0.0.0";
		/// <summary>
		/// Defaults used when configuration cannot be loaded.
		/// </summary>
		private int _Port = 9999;

		private TcpListener _Listener;
		private CancellationTokenSource _Cts; // cancellation for server start/stop
		/// <summary>
		/// Task running the accept loop; StopAsync awaits it and ignores any exception it throws.
		/// </summary>
		private Task _AcceptLoop;

		// track sessions:
		private readonly ConcurrentDictionary<Guid, ClientHolder> _Clients
			= new ConcurrentDictionary<Guid, ClientHolder>();

		/// <summary>
		/// Configuration errors are logged, and the listener still starts with the default or
		/// earlier values. Without encryption, or when loading the certificate fails,
		/// _ServerCertificate keeps its previous value, which is null on the first start, and
		/// connections then skip the TLS handshake.
		/// </summary>
		internal async Task Start()
        {
            #region Loading configuration
            try
            {
				LanlatoConfiguration config = await LanlatoCommunicator.Instance.SqlAccess.Lanlato_GetConfigurationAsync();
				if (config == null) { throw new ArgumentNullException("config"); }
				_IP = config.IP;
				_Port = config.Port;
				if (config.Encryption)
				{
					if (config.Certificate == null || config.Certificate.Length == 0)
					{
						CompanyLog.Instance.Log.Warning("Lanlato Certificate is empty. Default certificate will be used.");
						// An empty configured certificate is replaced by the embedded ACU.p12
						// resource and its matching password.
						config.Certificate = await _ReadResource("ACU.p12");
						config.Password = "changeit";
					}
					_ServerCertificate = new X509Certificate(config.Certificate, config.Password);
				}
			}
			catch (Exception ex)
            {
                CommonLog.Instance.WriteError("Lanlato Error while loading Lanlato configuration", ex);
            }
            #endregion

            try
            {
                IPAddress address;
                if (!IPAddress.TryParse(_IP, out address))
                {
                    address = new IPAddress(new byte[] { 0, 0, 0, 0 });
                }

                // Disposes the token source left by an earlier Start so a restart gets a fresh,
                // uncancelled token.
                if (_Cts != null)
                {
                    _Cts.Dispose();
                    _Cts = null;
                }
                _Cts = new CancellationTokenSource();

                _Listener = new TcpListener(address, _Port);
                _Listener.Server.NoDelay = true;
                // The listening socket lingers up to 2 seconds when it is closed.
                _Listener.Server.LingerState = new LingerOption(true, 2);

                _Listener.Start();
                CompanyLog.Instance.Log.Information($"{DeviceConfiguration.TechnologyName} Start listening on {_IP}:{_Port}");

                _AcceptLoop = Task.Run(() => _AcceptLoopAsync(_Cts.Token));
            }
            catch (SocketException ex)
            {
                CommonLog.Instance.WriteError($"{DeviceConfiguration.TechnologyName} Error while start listening port {_IP}:{_Port}", ex);
            }
        }

        /// <summary>
        /// Expects Start to have run, since _Cts and _Listener are used without null checks and
        /// only SocketException is caught here. Stopping the listener makes the blocking
        /// AcceptTcpClient throw, which the accept loop treats as its signal to exit.
        /// </summary>
        internal async Task StopAsync()
        {
            try
            {
                _Cts.Cancel();
                _Listener.Stop();

                if (_AcceptLoop != null)
                {
                    try
                    {
                        await _AcceptLoop.ConfigureAwait(false);
                    }
                    catch { /* ignored */ }
                }

                // Close all clients
                foreach (var kv in _Clients)
                {
                    // Close errors are ignored so one failing client cannot keep the others open.
                    // Handlers later find their entries already gone, which TryRemove tolerates.
                    try { kv.Value.Close(); } catch { /* ignored */ }
                }
                _Clients.Clear();
            }
            catch (SocketException ex)
            {
                CommonLog.Instance.WriteError($"{DeviceConfiguration.TechnologyName} Error while stop listening port {_Port}", ex);
            }
        }
        /// <summary>
        /// Disposes the token source only after StopAsync has cancelled it.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await StopAsync();
            _Cts.Dispose();
        }

        /// <summary>
        /// Runs action on every client, or, when deviceID is given, only on clients whose
        /// IsClientDevice accepts it. Returns true if at least one call was made, and false when
        /// there are no clients or no match. An exception from action stops the loop and propagates
        /// to the caller.
        /// </summary>
        private bool _ForAllClients(Action<ClientHolder> action, int? deviceID = null)
        {
            if (!_Clients.Any()) { return false; }
            bool result = false;

            foreach (var client in _Clients.Values)
            {
                if (!deviceID.HasValue || client.IsClientDevice(deviceID.Value))
                {
                    action(client);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The resource name is the namespace prefix plus the file name. A missing resource gives a
        /// null stream and the copy throws, which Start's catch logs.
        /// </summary>
        private async Task<byte[]> _ReadResource(string resourceName)
		{
			// Construct the full resource name.
			// This will look something like "MyNamespace.Resources.resourceName"
			string fullResourceName = "GalleLin.Communicators.LanlatoCommunicator." + resourceName;

			// Get the Assembly.
			Assembly assembly = Assembly.GetExecutingAssembly();

			using (Stream stream = assembly.GetManifestResourceStream(fullResourceName))
			{
				using (var ms = new MemoryStream())
				{
					await stream.CopyToAsync(ms);
					return ms.ToArray();
				}
			}
		}
		/// <summary>
		/// The outer loop resumes accepting after recoverable errors. The inner loop blocks in
		/// AcceptTcpClient and hands each socket to its own task, so a slow TLS handshake does not
		/// hold up the next connection.
		/// </summary>
		private async void _AcceptLoopAsync(object data)
        {
			CancellationToken token = (CancellationToken)data;
			CompanyLog.Instance.Log.Information("Accepting Loop is starting...");

			while (!token.IsCancellationRequested)
			{
				TcpClient tcp = null;
				try
				{
					while (!token.IsCancellationRequested)
					{
						// block for a new connection
						CompanyLog.Instance.Log.Information("Accepting Loop is waiting for a new connection!");
						tcp = _Listener.AcceptTcpClient();
						tcp.NoDelay = true;
						CompanyLog.Instance.Log.Information($"New connection from {tcp?.Client?.RemoteEndPoint}");

						// Copies tcp into a local so the task keeps this connection after tcp is
						// reassigned by the next accept.
						TcpClient accepted = tcp;
						_ = Task.Run(async () =>
						{
							try
							{
								// now wrap SslStream
								CompanyLog.Instance.Log.Information($"Authenticate as Server..");
								SslStream ssl = new SslStream(accepted.GetStream(), false);

								// With a certificate, the server requires TLS 1.2, asks for no
								// client certificate and skips revocation checks; without one, no
								// handshake is done.
								if (null != _ServerCertificate)
								{
									await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
									{
										ServerCertificate = _ServerCertificate,
										ClientCertificateRequired = false,
										CertificateRevocationCheckMode = X509RevocationMode.NoCheck,
										EnabledSslProtocols = SslProtocols.Tls12
									}, token).ConfigureAwait(false);
								}
								// Writes that cannot finish within 10 seconds time out.
								ssl.WriteTimeout = 10_000;
								CompanyLog.Instance.Log.Information($"Authenticate as Server..OK");

								// put this in the dictionary
								ClientHolder client = new ClientHolder(accepted, ssl);
								CompanyLog.Instance.Log.Information($"Connection {client.Guid} from {accepted?.Client?.RemoteEndPoint}");
								// The Guid key is expected to be unique; on a clash the socket is
								// disposed and the client is never handled.
								if (!_Clients.TryAdd(client.Guid, client))
								{
									// shouldn't happen, but just in case:
									accepted.Dispose();
									CompanyLog.Instance.Log.Warning($"Connection {client.Guid} was not added");
									return;
								}

								// handle in background
								// (reads PDUs until something breaks or we are canceled)
								_ = _HandleClientAsync(client, token);

								_PrintClients();
							}
							catch (Exception ex)
							{
								CompanyLog.Instance.Log.Error("Accepting Loop caught an error while accepting new connection", ex);
								try { accepted.Dispose(); } catch { }
							}
						});
					}
				}
				catch (ObjectDisposedException ex)
				{
					// If this is the listener, we just exit loop.
					break;
				}
				catch (SocketException ex)
				{
					// A socket error during shutdown ends the loop. Otherwise the loop waits 100
					// ms before accepting again, so repeated errors do not spin.
					if (_Cts.IsCancellationRequested)
						break;

					// small delay so we don't spin
					await Task.Delay(100, _Cts.Token).ConfigureAwait(false);
				}
				catch (OperationCanceledException ex)
				{
					// Cancellation requested
					CompanyLog.Instance.Log.Warning("Accepting Loop received cancelation request...stopping");
					return;
				}
				catch (Exception ex)
				{
					// log, cleanup, break
					CompanyLog.Instance.Log.Error("Accepting Loop caught an error while accepting new connection", ex);
					
					// If partial TcpClient was created, dispose it:
					if (tcp != null)
					{
						try { tcp.Dispose(); } catch { }
					}

					// If we want to keep server alive, break or continue.
					// If we want shutdown, break to loop exit.
					if (_Cts.IsCancellationRequested)
						break;
				}
			}

			CompanyLog.Instance.Log.Information("Accepting Loop has been stopped");
		}
		/// <summary>
		/// The linked token source cancels when the server token does and is disposed when this
		/// method ends. Reading continues while the client reports it is connected. Disconnects,
		/// resets and cancellation end it quietly, other errors are logged, and in every case the
		/// finally block removes and closes the client.
		/// </summary>
		private async Task _HandleClientAsync(ClientHolder client, CancellationToken communicatorToken)
		{
			using var clientCts = CancellationTokenSource.CreateLinkedTokenSource(communicatorToken);

			var ct = clientCts.Token;
			Guid id = client.Guid;

			try
			{
				// Keep reading PDUs until disconnect or server shutdown
				while (client.IsConnected && !communicatorToken.IsCancellationRequested)
				{
					// This will read the next PDU and handle it
					await client.ProcessPDU(ct);
				}
			}
			catch (OperationCanceledException)
			{
				// cancellation = normal socket teardown
			}
			catch (IOException)
			{
				// remote closed, normal in many routers
			}
			catch (SocketException)
			{
				// peer reset/aborted connection => normal event
			}
			catch (Exception ex)
			{
				CompanyLog.Instance.Log.Error($"Error while processing PDU for connection {id}", ex);
			}
			finally
			{
				// Remove from dictionary
				_Clients.TryRemove(id, out _);
				try { client.Close(); } catch { /* ignore */ }

				CompanyLog.Instance.Log.Information($"Client disconnected: {id}");
				_PrintClients();
			}
		}
		private void _PrintClients()
        {
            try
            {
                StringBuilder sb = new StringBuilder("Active connections:\n\r");
                if (_Clients.Any())
                {
                    // Lists clients by Age, largest first; any failure is ignored because this
                    // only feeds the log.
                    foreach (ClientHolder ch in _Clients.Values.OrderByDescending(x => x.Age))
                    {
                        sb.AppendLine($"{PDU.Indent}├ {ch}");
                    }
                }
                else
                {
                    sb.AppendLine($"{PDU.Indent}└  No active connections!");
                }

                CompanyLog.Instance.Log.Information(sb.ToString());
            }
            catch { /*ignored*/}
        }

        /// <summary>
        /// Commands interface for other parts of Communicator
		/// </summary>
        internal void GetDeviceListCommand()
        {
            CompanyLog.Instance.Log.Information("Sending GetDeviceList command...");

            // Publishes GetDeviceList before sending. GetDeviceListCompleted follows even when no
            // client is connected, because the result of _ForAllClients is not checked. Any
            // exception publishes GetDeviceListFailed with its message.
            LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(SynchronizationStatus.ValueIDs.GetDeviceList);
            try
            {
                _ForAllClients(c => c.SendGetDeviceListCommand());
                CompanyLog.Instance.Log.Information("The command GetDeviceList has been sent to all hubs");
                LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(SynchronizationStatus.ValueIDs.GetDeviceListCompleted);
            }
            catch (Exception ex)
            {
                CommonLog.Instance?.WriteError($"{DeviceConfiguration.TechnologyName}[CID={LanlatoCommunicator.Instance?.CustomerID}] {nameof(GetDeviceListCommand)}()", ex);
				LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(SynchronizationStatus.ValueIDs.GetDeviceListFailed, additionalInfo: ex.Message);
			}
        }
        /// <summary>
        /// Status events are published in order: first the command, then either Executed_Unlock if
        /// at least one connected client claims deviceID, or Failed_Unlock_Offline if none does.
        /// Any exception, including one from the operator lookup, is logged and reported as FAIL
        /// with its message. A senderID of zero or less leaves the operator name null.
        /// </summary>
        internal async Task Unlock(int deviceID, int senderID)
        {
            bool wasSent = false;
            try
            {
                var operatorName = senderID > 0 ? $"Operator {await DB.GetOperatorName(senderID)}" : null;
                await LanlatoCommunicator.Instance.EventSender.DoorOpeningStatus(DoorOpeningStatus.ValueIDs.Command_Unlock, deviceID, operatorName);

				// No device filter is passed here; the lambda checks IsClientDevice itself and
				// records whether any send happened.
				_ForAllClients(c =>
                {
                    if (c.IsClientDevice(deviceID))
                    {
						c.SendUnlock(deviceID);
                        wasSent = true;
                    }
                });
                if (wasSent)
                {
                    await LanlatoCommunicator.Instance.EventSender.DoorOpeningStatus(DoorOpeningStatus.ValueIDs.Executed_Unlock, deviceID, operatorName);
				}
                else
                {
					await LanlatoCommunicator.Instance.EventSender.DoorOpeningStatus(DoorOpeningStatus.ValueIDs.Failed_Unlock_Offline, deviceID, operatorName);
				}
			}
			catch (Exception ex)
			{
				CommonLog.Instance.WriteError("Lanlato.Unlock() unhandled exception.", ex);
				await LanlatoCommunicator.Instance.EventSender.DoorOpeningStatus(DoorOpeningStatus.ValueIDs.FAIL, deviceID, ex.Message);
			}
        }
        /// <summary>
        /// Returns with a warning when the lock is not in the database. Otherwise it sends a full
        /// download, using the hex form from DeviceGroupID.ToHex, to clients that claim deviceID.
        /// </summary>
        internal async Task FullDownload(int deviceID, int senderID)
        {
            try
            {
                var operatorName = senderID > 0 ? $"Operator {await DB.GetOperatorName(senderID)}" : null;

                var lockInfo = await LanlatoCommunicator.Instance.SqlAccess.LanlatoLocks_GetListAsync(deviceID);
                if (lockInfo == null || !lockInfo.Any())
                {
                    CommonLog.Instance.WriteWarning($"Lanlato.FullDownload() lock {deviceID} was not found in DB");
                    return;
                }
                var @lock = lockInfo.First();

                _ForAllClients(c => c.FullDownload(DeviceGroupID.ToHex(deviceID)), deviceID);
            }
            catch (Exception ex)
            {
                CommonLog.Instance.WriteError("Lanlato.FullDownload() unhandled exception.", ex);
            }
        }

        /// <summary>
        /// Requests status from clients that claim deviceID; errors are only logged and nothing is
        /// reported back.
        /// </summary>
        internal async Task GetStatus(int deviceID, int senderID)
        {
            try
            {
                var operatorName = senderID > 0 ? $"Operator {await DB.GetOperatorName(senderID)}" : null;
                _ForAllClients(c => c.GetStatus(DeviceGroupID.ToHex(deviceID)), deviceID);
            }
            catch (Exception ex)
            {
                CommonLog.Instance.WriteError("Lanlato.GetStatus() unhandled exception.", ex);
            }
        }
    }
}
