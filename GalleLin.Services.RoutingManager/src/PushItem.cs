/*
 * Sends one push notification about an alarm or event to every device token registered for one
 * operator. The internal Init only stores a copy of the message and the operator ID. The
 * operator's name, tenants and tokens are read from the database, and the title and body built,
 * only when Send runs. Send calls the gRPC push client once per token, deletes tokens the push
 * service reports as unknown, and records success or failure as an event in the history log
 * through the company's event processor.
 */
using Grpc.Core;
using Google.Protobuf.Collections;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using PushNotifications.Grpc.PushNotificationsClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
	class PushItem
	{

		private ILogger<PushItem> _Logger;
		private ICustomerEventProcessor _EventProcessor;
		private RMMillenniumNet _SqlAccess;
		private RMMillenniumLog _SqlHisLog;
		private PushNotificationsClientClient _Client;
		private AlarmObject _Message;
		private string _MessageType;

		private int _OperatorID;
		private string _OperatorName;
		private List<int> _OperatorTenants;
		private List<string> _OperatorDeviceTokens;

		private string _Body;

		internal PushItem(ILoggerFactory loggerFactory, ICustomerEventProcessor eventProcessor, IServiceProvider serviceProvider)
		{
			_EventProcessor = eventProcessor;
			_SqlAccess = eventProcessor.MillenniumNet;
			_SqlHisLog = eventProcessor.MillenniumLog;

			_Logger = loggerFactory.CreateLogger<PushItem>();
			_Client  = serviceProvider.GetRequiredService<PushNotificationsClientClient>();
		}

		internal void Init(int operatorID, AlarmObject message)
		{
			// No database access happens here; everything else is loaded by Send.
			_Message = Helpers.CreateShallowCopy(message);
			_OperatorID = operatorID;
		}

		private void Init()
		{
			_ReadOperatorInfo(_OperatorID);

			_MessageType = _Message.AlarmMessageFlag ? "Alarm" : "Event";

			TimeSpan offset = TimeSpan.FromMinutes(_Message.TimeOffset);
			// Placeholders start at index 2, so the message type and object type name are not in
			// the body, and the type is used as the title instead. Offset 330 minutes prints as
			// +05:30. Offset -90 gets no sign: Hours -1 formats as -01 and the Duration minutes as
			// 30, giving -01:30.
			_Body = string.Format("Name: {2}\nStatus: {3}\nOrigin: {4}\nAdditional Info: {5}\nTime: {6} UTC {7:}{8:00}:{9:00}\n",
				_MessageType, _Message.ObjectTypeName, _Message.ObjectName, 
				string.IsNullOrEmpty(_Message.CustomText) ? _Message.StateValueName : _Message.CustomText, _Message.OriginName, _Message.AdditionalInfo,
				_Message.Time, _Message.TimeOffset > 0 ? "+" : "", offset.Hours, offset.Duration().Minutes);
		}

		internal string _GetDetailInfo()
		{
			return $"Message for {_MessageType} \"{_Message.ObjectName}-{_Message.StateValueName}\" to user {_OperatorName}";
		}

		internal async Task Send(PushNotify notifier)
		{
			Init();

			// Null tokens mean the operator was not found, and an empty list means no registered
			// devices. Either way nothing is sent or logged.
			if ((_OperatorDeviceTokens == null) || !_OperatorDeviceTokens.Any())
			{
				return;
			}

			try
			{
				PushNotifications.Grpc.PushNotificationMessage message = new PushNotifications.Grpc.PushNotificationMessage
				{
					Title = _MessageType,
					Body = _Body,
					Version = Assembly.GetExecutingAssembly().GetName().Version?.ToString()
				};
				// A protobuf map takes no null value: an alarm without an origin or additional info
				// sends them empty.
				message.Data.Add("MessageType", _MessageType);
				message.Data.Add("AlarmID", _Message.AlarmID.ToString());
				message.Data.Add("AlarmState", AttributeHelper.GetDescriptionAttribute(_Message.AlarmState));
				message.Data.Add("ObjectTypeName", _Message.ObjectTypeName);
				message.Data.Add("ObjectName", _Message.ObjectName);
				message.Data.Add("State", string.IsNullOrEmpty(_Message.CustomText) ? _Message.StateValueName : _Message.CustomText);
				message.Data.Add("OriginName", _Message.OriginName ?? "");
				message.Data.Add("AdditionalInfo", _Message.AdditionalInfo ?? "");
				// The "u" format writes universal sortable text ending in Z.
				message.Data.Add("Time", _Message.Time.ToUniversalTime().ToString("u"));

				foreach (var token in _OperatorDeviceTokens)
				{
					// The same message object is reused for every token; only DeviceToken changes
					// between calls.
					message.DeviceToken = token;
					try
					{
						// Each call gets its own 30-second cancellation deadline.
						CancellationTokenSource token2 = new CancellationTokenSource(30000);
						PushNotifications.Grpc.NotificationResult response = await _Client.SendNotificationAsync(message, null, null, token2.Token);
						_Logger.LogInformation($"Sending push notification to {_OperatorName} was successful with result: {response}");
						if (response == null)
						{
							_Logger.LogInformation($"The response is null");
							continue;
						}

						if (!string.IsNullOrEmpty(response.Error))
						{
							_Logger.LogError($"Error: " + response.Error);
							continue;
						}

						if (!string.IsNullOrEmpty(response.FirebaseErrorCode))
						{
							_Logger.LogError($"FirebaseErrorCode: " + response.FirebaseErrorCode);
							// Codes are compared ignoring case. Only NotFound and InvalidArgument
							// delete the token from the database; other codes are only logged, and
							// the next token is tried.
							if (string.Compare(response.FirebaseErrorCode, "NotFound", true) == 0 ||
								string.Compare(response.FirebaseErrorCode, "InvalidArgument", true) == 0)
							{
								_Logger.LogWarning($"Current token (" + token + ") is invalid or not exist any more and was removed from the list");
								_SqlAccess.OperatorDeviceTokens_Delete(_OperatorID, token);
							}
							continue;
						}

						if (string.IsNullOrEmpty(response.Response))
						{
							_Logger.LogError("The response is empty");
							continue;
						}
					}
					catch
					{
						// Rethrowing ends the loop: tokens after a failing one are not tried, and
						// the outer catch writes the failure entry.
						throw;
					}
				}
				// Reached whenever the loop ends without an exception, even if every response
				// carried an error. The entry uses the email send status values.
				_WriteToHisLog(new EventStateValue.EmailSendStatus(EventStateValue.EmailSendStatus.ValueIDs.Success), "Sending push notification to " + _OperatorName, _GetDetailInfo());

			}
			catch (Exception ex)
			{
				string state = "Sending push notification to " + _OperatorName + " failed"; 
				// The inner exception's message is used when there is one, so the wrapped cause is
				// shown.
				string text = "Send " + _GetDetailInfo() + " failed:\n" + (ex.InnerException != null ? ex.InnerException : ex).Message;
				if (ex is TaskCanceledException)
					state = "Sending push notification to " + _OperatorName + " failed due to timeout";
				_Logger.LogError("{0}\n{1}", state, text);
				_WriteToHisLog(new EventStateValue.EmailSendStatus(EventStateValue.EmailSendStatus.ValueIDs.Failed), state, text);
			}
		}

		private void _ReadOperatorInfo(int operatorID)
		{
			// An unknown operator returns before the lists are created, which leaves the tokens
			// null so that Send stops early.
			GalleLin.DataProvider.Models.MillenniumNet.Operator op = _SqlAccess.Operators_GetList(operatorID).FirstOrDefault();
			if (op == null)
				return;
			_OperatorName = op.FirstName;
			// Falls back to the login when the first name is empty.
			if (string.IsNullOrEmpty(_OperatorName))
				_OperatorName = op.Login;

			_OperatorTenants = new List<int>();
			var ls = _SqlAccess.OperatorTenants_GetList(operatorID);
			if ((ls != null) && ls.Any())
			{
				foreach (var t in ls)
				{
					_OperatorTenants.Add(t.TenantID);
				}
			}

			_OperatorDeviceTokens = new List<string>();
			var tokens = _SqlAccess.OperatorDeviceTokens_GetList(_OperatorID);
			if ((tokens != null) && tokens.Any())
			{
				_OperatorDeviceTokens.AddRange(tokens.Select(t => t.DeviceToken));
			}
		}

		private void _WriteToHisLog(EventStateValue.EmailSendStatus status, string state, string additionalInfo)
		{
			EventObject EventInfo = new EventObject();
			EventInfo.ObjectTypeID = ObjectType.SoftwareConfiguration;
			EventInfo.ObjectID = 1;
			EventInfo.ObjectName = "Push Service";
			EventInfo.CustomText = state;
			EventInfo.OriginName = _OperatorName;
			// Local time here, while the notification payload carries universal time.
			EventInfo.Time = DateTime.Now;
			EventInfo.AdditionalInfo = additionalInfo;
			EventInfo.StateValueID = status;
			EventInfo.Tenants = _OperatorTenants;

			// Registered through the owning customer processor, with both of its database
			// connections.
			_EventProcessor.RegistryEvent(_SqlAccess, _SqlHisLog, EventInfo);
		}

	}
}
