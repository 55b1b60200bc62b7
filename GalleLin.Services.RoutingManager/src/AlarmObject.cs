/*
 * Drives one alarm through its life cycle. It is set up either from an incoming event plus its
 * definition (Init) or from a persisted active alarm (Load), and ParseDefinition copies the
 * definition's delay, acknowledgement, routing and action settings into private fields. DoTrigger
 * starts a one-shot delay timer whose callback marks the alarm Ready, arms the primary and
 * secondary acknowledgement timers and sends output, input, hot-key, camera and threat-level
 * commands. Acknowledge, Reset, Delete and Clear change state through SetState, which persists it
 * via Registry; Registry stores the alarm row, keeps the processor's active-alarm list in step and
 * publishes routing and a notification. Reset and the timer callbacks lock on the shared event
 * processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumLog;
using ObjectType = GalleLin.Common.ObjectType;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
  internal class AlarmObject : EventObject
  {
    #region Alarm Properties
    /// <summary>
    /// Static, so it holds the history row ID returned by the latest Registry call of any
    /// AlarmObject; Registry passes it to AlarmNotify right after setting it.
    /// </summary>
    internal static int AlarmHistoryID = -1;
    internal int AlarmSettingID { get; private set; }
    /// <summary>
    /// -1 means the alarm has no stored row yet; Registry inserts while it is negative and updates
    /// afterwards.
    /// </summary>
    internal int AlarmID = -1;
    public byte AckCount { get; private set; }
    /// <summary>
    /// When true, an Active alarm may be cleared by Delete or by auto clear; ParseDefinition
    /// overwrites this default.
    /// </summary>
    private bool ClearActiveFlag = true;
    #endregion

    #region Timers
    private Timer TriggerTimer;
    private Timer PrimaryTimer;
    private Timer SecondaryTimer;
    private TimeSpan AlarmTriggerDelay;
    private byte Acknowledgements;
    /// <summary>
    /// Acknowledgement deadlines in milliseconds, measured from Time; 0 disables the matching
    /// timer.
    /// </summary>
    private double PrimaryDelay;
    private double SecondaryDelay;
    private bool AutoClearFlag;
    private bool CommentRequired;
    #endregion

    #region Output
    private int OutputID;
    private ObjectType OutputObjectTypeID;
    private int OutputTimePeriodID;
    private HardwareCommands OutputAction;
    private int OutputDurationTime;
    #endregion

    #region HotKey
    private int HotCommandID;
    private IList<HotCommand> HotCommands;
    #endregion

    #region Input
    private int InputID;
    private ObjectType InputObjectTypeID;
    private int InputTimePeriodID;
    private bool InputGroupFlag;
    private int InputDurationTime;
    private HardwareCommands InputAction;
    #endregion

    #region Nested Classes
    private AlarmProcessor alarmProcessor;
    private ICustomerEventProcessor eventProcessor;
    private RMMillenniumLog sqlHisLog;
    private RMMillenniumNet sqlAccess;
    private int CameraTemplateID;
    private DateTime EventTime;
    #endregion

    private readonly ILogger logger;
    private readonly IConfiguration configuration;

    #region Constuctors
    internal AlarmObject() { }

    internal AlarmObject(ILoggerFactory loggerFactory, IConfiguration configuration, AlarmProcessor alarmProcessor)
    {
      this.alarmProcessor = alarmProcessor;
      sqlAccess = alarmProcessor.SqlAccess;
      sqlHisLog = alarmProcessor.SqlHisLog;
      eventProcessor = alarmProcessor.EventProcessor;

      logger = loggerFactory.CreateLogger<AlarmObject>();
      this.configuration = configuration;
    }

    /// <summary>
    /// Keeps the original event time before replacing Time with the processing time. This lets
    /// OnTrigger measure how late the event arrived, while the acknowledgement timers count from
    /// now.
    /// </summary>
    internal void Init(EventObject Message, AlarmDefinition dataRow)
    {
      Init(Message);
      EventTime = Time;
      Time = DateTime.Now;
      TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(Time).TotalMinutes;

      ParseDefinition(dataRow);

      AlarmState = AlarmState.Nothing;
    }

    /// <summary>
    /// Rebuilds an alarm from its persisted row. State is forced to Clear first, so
    /// ParseDefinition's template-change acknowledgement cannot fire while loading. The stored
    /// state is applied only once the definition is found.
    /// </summary>
    internal void Load(ActiveAlarm activeAlarm)
    {
      AlarmSettingID = activeAlarm.AlarmSettingsID;
      AlarmState = AlarmState.Clear;
      AlarmMessageFlag = true;
      EventID = activeAlarm.EventID;
      AlarmID = activeAlarm.AlarmID;
      ObjectID = activeAlarm.ObjectID;
      ObjectTypeID = activeAlarm.ObjectTypeID;
      StateValueID = new BaseEventValue();
      StateValueID.StateID = activeAlarm.StateID;
      StateValueID.ValueID = (EventStateIDs)activeAlarm.ValueID;
      AdditionalInfo = activeAlarm.Comments;
      AckCount = activeAlarm.AckCount;
      Acknowledgements = activeAlarm.Acknowlegements;
      RoutingLevel = (RoutingLevel)activeAlarm.RoutingLevelID;
      string TenantTemp = activeAlarm.Tenants;
      if (!string.IsNullOrWhiteSpace(TenantTemp))
      {
        // Tenants are stored comma separated, e.g. "3,7" becomes [3, 7]; a non-numeric entry makes
        // int.Parse throw.
        Tenants = TenantTemp.Split(',').Select(item => int.Parse(item)).ToList();
      }
      else
      {
        Tenants = new List<int> { 0 }; //If empty the alarm created before the feature implementation.
      }
      GroupID = activeAlarm.GroupID;

      // If the setting is no longer in AlarmTemplates, the alarm keeps the Clear state and no
      // definition fields are loaded.
      if (alarmProcessor.AlarmTemplates.TryGetValue(AlarmSettingID, out AlarmDefinition dataRow))
      {
        ParseDefinition(dataRow);

        AlarmState = activeAlarm.AlarmState;
        if (AlarmState == AlarmState.Deleted)
        {
          // SetState never keeps Deleted in memory, so the last state recorded in the history log
          // is used instead.
          AlarmState = sqlHisLog.AlarmHistory_GetLastState(AlarmID);
        }
      }
    }

    /// <summary>
    /// Appends to AdditionalInfo, separating entries with a newline; a null or empty comment is
    /// ignored.
    /// </summary>
    private void AddComment(string Comment)
    {
      if (!string.IsNullOrEmpty(Comment))
      {
        if (!string.IsNullOrEmpty(AdditionalInfo))
        {
          AdditionalInfo += Environment.NewLine;
        }
        AdditionalInfo += Comment;
      }
    }

    internal void ParseDefinition(AlarmDefinition alarmDefinition)
    {
      AlarmSettingID = alarmDefinition.ID;
      // The delay is given in whole seconds; null means no delay.
      AlarmTriggerDelay = new TimeSpan(0, 0, alarmDefinition.AlarmTriggerDelay == null ? 0 : alarmDefinition.AlarmTriggerDelay.Value);
      AlarmMessageFlag = alarmDefinition.IsAlarm;
      Acknowledgements = alarmDefinition.Acknowledgements;
      // E.g. a PrimaryTime of 00:01:30 gives 90000 ms.
      PrimaryDelay = alarmDefinition.PrimaryTime.TimeOfDay.TotalMilliseconds;
      SecondaryDelay = alarmDefinition.SecondaryTime.TimeOfDay.TotalMilliseconds;
      ClearActiveFlag = alarmDefinition.ActiveAlarmClear;
      AutoClearFlag = alarmDefinition.AutoAlarmClear;
      CommentRequired = alarmDefinition.CommentRequired;
      AdditionalInfo = alarmDefinition.Message;

      OutputID = alarmDefinition.OutputID.GetValueOrDefault();
      OutputObjectTypeID = alarmDefinition.OutputObjectTypeID;
      OutputTimePeriodID = alarmDefinition.OutputTimePeriodID == null ? 0 : alarmDefinition.OutputTimePeriodID.Value;
      OutputAction = alarmDefinition.OutputCommandID;
      OutputDurationTime = 0;

      HotCommandID = alarmDefinition.HotCommandID;
      HotCommands = alarmDefinition.HotCommands;

      InputID = alarmDefinition.InputID.GetValueOrDefault();
      InputObjectTypeID = alarmDefinition.InputObjectTypeID;
      InputTimePeriodID = alarmDefinition.InputTimePeriodID.GetValueOrDefault();
      InputGroupFlag = (InputObjectTypeID == ObjectType.GroupList);
      InputDurationTime = alarmDefinition.InputDurationTime.GetValueOrDefault();
      InputAction = alarmDefinition.InputCommandID;

      CameraTemplateID = alarmDefinition.CameraID.GetValueOrDefault();

      RoutingTemplate = new List<int>();

      // Only alarms get a routing template, so plain events leave RoutingTemplate empty. A missing
      // template ID is added as 0.
      if (AlarmMessageFlag)
      {
        var RoutingTemplateID = alarmDefinition.RoutingTemplateID.GetValueOrDefault();
        RoutingTemplate.Add(RoutingTemplateID);
      }

      //Handle case where AlarmTemplate was changed and some of acks are already recorded
      if (AlarmState == AlarmState.Ready || AlarmState == AlarmState.Timeout)
      {
        // This completes the alarm when the required count has dropped to the acks already given
        // or below, or to zero. AckCount is lowered by one first because Acknowledge adds one
        // back. E.g. required changes from 3 to 2 with AckCount 2: AckCount goes 2→1→2 and the
        // state goes Ready→Active. With zero required, Acknowledge does not increment, so nothing
        // is subtracted.
        if (Acknowledgements == 0 || AckCount >= Acknowledgements)
        {
          AckCount -= (byte)(Acknowledgements > 0 ? 1 : 0);
          Acknowledge("Acknowledgement Template has been changed");
        }
      }
    }

    /// <summary>
    /// Persists the current state. A negative AlarmID inserts a new row and registers the alarm as
    /// active; otherwise the row is updated, and Clear or Disabled alarms leave the active list.
    /// </summary>
    internal void Registry()
    {
      if (AlarmID < 0)
      {
        AlarmAdded alarmAdded = sqlHisLog.Alarms_Add(EventID, AlarmState, AlarmSettingID, RoutingLevel, AckCount,
        Acknowledgements, AdditionalInfo, CameraTemplateID, GroupID);
        AlarmID = alarmAdded.ID;
        AlarmHistoryID = alarmAdded.HistoryID;

        alarmProcessor.RegActiveAlarm(this);
      }
      else
      {
        AlarmHistoryID = sqlHisLog.Alarms_Update(AlarmID, AlarmState, RoutingLevel, AckCount, Acknowledgements,
          AdditionalInfo);
        if (AlarmState == AlarmState.Clear || AlarmState == AlarmState.Disabled)
        {
          alarmProcessor.UnRegActiveAlarm(this);
        }
      }

      // Auto clear re-enters Registry through Clear and SetState. The nested call sees Clear, so
      // it stops there, and it writes routing and notifies before this outer call does both again.
      if (AutoClearFlag)
      {
        if (AlarmState == AlarmState.Active && ClearActiveFlag)
        {
          Clear("System auto cleared alarm while active.");
        }
        else if (AlarmState == AlarmState.Acknowledcged)
        {
          Clear("System auto cleared alarm after reset.");
        }
      }

      alarmProcessor.WriteRouting(this);
      eventProcessor.AlarmNotify(AlarmHistoryID);
    }

    internal void Clear(string Comment)
    {
      AddComment(Comment);
      SetState(AlarmState.Clear);
    }

    internal void Erase()
    {
      Clear("Alarm Definition has been removed");
    }

    /// <summary>
    /// Each call counts one acknowledgement. Once the required count is reached, Ready becomes
    /// Active, Timeout becomes Acknowledcged, and AckCount is capped at the requirement. Routing
    /// always moves to the secondary level, so ResetAckTimer arms only the secondary timer. E.g.
    /// with primary 60 s, secondary 120 s and 30 s elapsed, it fires after 150000 ms.
    /// </summary>
    internal void Acknowledge(string Comment)
    {
      AddComment(Comment);
      if (Acknowledgements > 0)
      {
        AckCount++;
      }
      if (AckCount >= Acknowledgements)
      {
        if (AlarmState == AlarmState.Ready)
        {
          AlarmState = AlarmState.Active;
        }
        else if (AlarmState == AlarmState.Timeout)
        {
          AlarmState = AlarmState.Acknowledcged;
        }
        AckCount = Acknowledgements;
      }
      RoutingLevel = RoutingLevel.SecAlarmTimeout;
      Registry();
      ResetAckTimer();
    }

    /// <summary>
    /// With deleteAllFlag set, alarms that cannot be cleared are left untouched instead of getting
    /// a refusal comment and a Deleted record. Active alarms clear only when the definition allows
    /// clearing while active.
    /// </summary>
    internal void Delete(bool deleteAllFlag)
    {
      switch (AlarmState)
      {
        case AlarmState.Active:
          if (ClearActiveFlag)
          {
            SetState(AlarmState.Clear);
            break;
          }
          if (!deleteAllFlag)
          {
            AddComment("Cannot clear active alarm.");
            // Deleted is written to the log, but SetState restores the previous state in memory.
            SetState(AlarmState.Deleted);
          }
          break;
        case AlarmState.Acknowledcged:
          SetState(AlarmState.Clear);
          break;
        case AlarmState.Ready:
        case AlarmState.Timeout:
          if (!deleteAllFlag)
          {
            AddComment("Cannot clear not acked alarm.");
            SetState(AlarmState.Deleted);
          }
          break;
        default:
          if (!deleteAllFlag)
          {
            AddComment("Cannot clear alarm from current state.");
            SetState(AlarmState.Deleted);
          }
          break;
      }
    }

    /// <summary>
    /// If the trigger delay has not elapsed, the pending trigger is cancelled and the alarm
    /// unregistered without any state change. Otherwise the alarm moves to Timeout while
    /// acknowledgements are outstanding, or to Acknowledcged once they are complete. An alarm
    /// already in either of those states is left as is.
    /// </summary>
    internal void Reset()
    {
      lock (eventProcessor)
      {
        if (TriggerTimer != null)
        {
          TriggerTimer.Dispose();
          TriggerTimer = null;
          alarmProcessor.UnRegActiveAlarm(this);
          return;
        }

        switch (AlarmState)
        {
          case AlarmState.Timeout:
          case AlarmState.Acknowledcged:
            break;
          default:
            SetState((AckCount < Acknowledgements) ? AlarmState.Timeout : AlarmState.Acknowledcged);
            break;
        }
      }
    }

    /// <summary>
    /// Registry runs with the requested state. A Deleted request is persisted that way, but the
    /// object then reverts to its previous state, so a refused delete does not end the alarm in
    /// memory.
    /// </summary>
    internal void SetState(AlarmState State)
    {
      AlarmState old = AlarmState;

      AlarmState = State;
      Registry();

      if (AlarmState == AlarmState.Deleted)
      {
        AlarmState = old;
      }
    }

    /// <summary>
    /// The period is infinite, so OnTrigger runs once after AlarmTriggerDelay.
    /// </summary>
    internal void DoTrigger()
    {
      lock (eventProcessor)
      {
        TriggerTimer = new Timer(OnTrigger, null, AlarmTriggerDelay, Timeout.InfiniteTimeSpan);
      }
    }

    private void OnTrigger(object State)
    {
      lock (eventProcessor)
      {
        try
        {
          // A null TriggerTimer is how Reset knows the trigger has already fired.
          if (TriggerTimer != null)
          {
            TriggerTimer.Dispose();
            TriggerTimer = null;
          }

          // How late the event is, truncated to whole seconds, e.g. 2.7 s becomes 2 s.
          TimeSpan diff = Time - EventTime;
          diff = new TimeSpan((long)diff.TotalSeconds * TimeSpan.TicksPerSecond);

          // A missing or unparsable setting leaves TimeSpan.Zero, which disables this check.
          TimeSpan.TryParse(configuration["SkipAlarmTimeDifference"], out TimeSpan skipTimeDifference);

          //Ignore the event if its too old.
          if (skipTimeDifference != TimeSpan.Zero && diff > skipTimeDifference)
          {
            return;
          }

          // Non-alarm events skip the state changes but can still send the actions below.
          if (AlarmMessageFlag)
          {
            TimeSpan.TryParse(configuration["AlarmCommentTimeDifference"], out TimeSpan alarmCommentTimeDifference);

            //Add comment which tells to user that alarm was delayed.
            if (alarmCommentTimeDifference != TimeSpan.Zero && diff > alarmCommentTimeDifference)
            {
              // Puts the delay note first and the previous text on the next line.
              string previousInfo = AdditionalInfo;
              AdditionalInfo = $"Alarm delayed {diff}";
              AddComment(previousInfo);
            }


            // Stores the alarm and gives it the AlarmID that CheckCameraCommand later sends; for
            // non-alarms AlarmID stays -1.
            SetState(AlarmState.Ready);
            CheckTimers();

            if (Acknowledgements == 0)
            {
              // With zero acknowledgements required, this moves Ready straight to Active.
              Acknowledge("No operator acknowledgements are required for this alarm.");
            }
          }

          TimeSpan.TryParse(configuration["SkipAlarmActionTimeDifference"], out TimeSpan skipActionTimeDifference);

          //Do not execute additional actions if its too old.
          if (skipActionTimeDifference == TimeSpan.Zero || diff <= skipActionTimeDifference)
          {
            CheckInputOutputLink();
            CheckHotkeyCommand();
            CheckCameraCommand();
            ThreatLevelSwitchOnEvent();
          }
        }
        catch (Exception eTimer)
        {
          logger.LogError(eTimer, "Unexpected exception in AlarmObject.OnTrigger");
        }
      }
    }

    /// <summary>
    /// Cancels both acknowledgement timers before CheckTimers arms the one that matches the current
    /// routing level.
    /// </summary>
    protected void ResetAckTimer()
    {
      if (PrimaryTimer != null)
      {
        PrimaryTimer.Dispose();
        PrimaryTimer = null;
      }

      if (SecondaryTimer != null)
      {
        SecondaryTimer.Dispose();
        SecondaryTimer = null;
      }

      CheckTimers();
    }

    protected void OnPrimaryTimer(object State)
    {
      lock (eventProcessor)
      {
        // A callback can already be queued when ResetAckTimer disposes the timer; the null check
        // drops it.
        if (PrimaryTimer == null)
        {
          return;
        }

        // Escalates to secondary routing. SetState with the unchanged state re-persists it at the
        // new level, and ResetAckTimer then arms the secondary timer.
        RoutingLevel = RoutingLevel.SecAlarmTimeout;
        AddComment("System: Primary alarm ack time has expired, sending to secondary routing locations.");
        SetState(AlarmState);
        ResetAckTimer();
      }
    }

    protected void OnSecondaryTimer(object State)
    {
      lock (eventProcessor)
      {
        if (SecondaryTimer == null)
        {
          return;
        }

        AddComment("System: Alarm has timed out, it was not acknowledged within given time.");
        // Disabled makes Registry drop the alarm from the active list. CheckTimers arms nothing
        // afterwards, since only Ready and Timeout get timers.
        SetState(AlarmState.Disabled);
        ResetAckTimer();
      }
    }

    /// <summary>
    /// Deadlines count from Time, so a timer gets only the remaining time, never less than zero.
    /// E.g. primary 60000 ms with 20 s elapsed fires in 40000 ms. The secondary deadline uses the
    /// same start, so it adds both delays.
    /// </summary>
    internal void CheckTimers()
    {
      if (AlarmState == AlarmState.Ready || AlarmState == AlarmState.Timeout)
      {
        switch (RoutingLevel)
        {
          case RoutingLevel.Normal:
            if (PrimaryDelay != 0)
            {
              TimeSpan diff = DateTime.Now - Time;

              double TmpMsec = Math.Max(0, PrimaryDelay - diff.TotalMilliseconds);

              // A period of -1 makes the timer fire once.
              PrimaryTimer = new Timer(OnPrimaryTimer, null, (int)TmpMsec, -1);
            }
            break;
          case RoutingLevel.SecAlarmTimeout:
            if (SecondaryDelay != 0)
            {
              TimeSpan diff = DateTime.Now - Time;
              var TmpMsec = (int)(Math.Max(0, PrimaryDelay + SecondaryDelay - diff.TotalMilliseconds));
              SecondaryTimer = new Timer(OnSecondaryTimer, null, TmpMsec, -1);
            }
            break;
        }
      }
    }

    //Create new Command for output and for input then Send it to various Servers
    protected void CheckInputOutputLink()
    {
      // Each link fires only when configured with a non-zero ID and when its time period is active
      // for this hardware type and these tenants.
      if (OutputID != 0 && eventProcessor.TimePeriodManager.IsActive(OutputTimePeriodID, HardwareTypeID, Tenants))
      {
        CommandMessage OutMsg = new CommandMessage();
        OutMsg.CompanyID = this.CompanyID;
        OutMsg.CommandID = OutputAction;
        OutMsg.ObjectID = OutputID;
        OutMsg.ObjectType = OutputObjectTypeID;
        OutMsg.SenderID = 0;

        CommandProcessor.Instance.SendCommandMessage(new[] { OutMsg });

        if (OutputDurationTime != 0 && OutputAction != HardwareCommands.Timedrew)
        {
          CommandMessage TimedrewMsgG = OutMsg.Clone();
          TimedrewMsgG.CommandID = HardwareCommands.Timedrew;

          DelayCommand delayCommand = new DelayCommand();
          delayCommand.Send(TimedrewMsgG, OutputDurationTime);
        }
      }

      if (InputID != 0 && eventProcessor.TimePeriodManager.IsActive(InputTimePeriodID, HardwareTypeID, Tenants))
      {
        CommandMessage InputMsg = new CommandMessage();
        InputMsg.CompanyID = this.CompanyID;
        InputMsg.CommandID = InputAction;
        InputMsg.ObjectID = InputID;
        InputMsg.ObjectType = InputObjectTypeID;
        InputMsg.SenderID = 0;

        CommandProcessor.Instance.SendCommandMessage(new[] { InputMsg });

        if (InputDurationTime != 0)
        {
          CommandMessage ReverseCommand = InputMsg.Clone();
          // After InputDurationTime the opposite command follows: SecureGroupDown is undone by
          // SecureGroupUp, and any other input action is followed by SecureGroupDown.
          ReverseCommand.CommandID = (InputAction == HardwareCommands.SecureGroupDown) ? HardwareCommands.SecureGroupUp : HardwareCommands.SecureGroupDown;

          DelayCommand delayCommand = new DelayCommand();
          delayCommand.Send(ReverseCommand, InputDurationTime);
        }
      }
    }

    protected void CheckHotkeyCommand()
    {
      if (HotCommands.Count == 0)
      {
        return;
      }

      // All hot commands go out in one batch.
      CommandMessage[] commandMessages = HotCommands.Select(dataRow => new CommandMessage()
      {
        CompanyID = this.CompanyID,
        CommandID = dataRow.CommandID,
        ObjectID = dataRow.ObjectID,
        ObjectType = dataRow.ObjectTypeID,
        SenderID = 0
      }).ToArray();

      CommandProcessor.Instance.SendCommandMessage(commandMessages);
    }

    public void CheckCameraCommand()
    {
      if (CameraTemplateID == 0)
      {
        return;
      }
      CommandMessage hotCommand = new CommandMessage()
      {
        CompanyID = this.CompanyID,
        CommandID = HardwareCommands.PopMultiCam,
        ObjectID = CameraTemplateID,
        ObjectType = ObjectType.MultiCamTemplate,
        SenderID = 0
      };
      // AlarmID is -1 here for events that were not alarms, because only SetState stores the
      // alarm.
      hotCommand.AdditionalParameters
        .Add(CommandMessage.AdditionalParametersEnum.AlarmID, AlarmID);

      CommandProcessor.Instance.SendCommandMessage(new[] { hotCommand });
    }

    public void ThreatLevelSwitchOnEvent()
    {
      // Only levels at or above TL1, compared by numeric value, switch the threat level for this
      // alarm's object.
      ThreatLevel level = alarmProcessor.GetEventThreat(AlarmSettingID);
      if ((int)level >= (int)ThreatLevel.TL1)
      {
        eventProcessor.ThreatLevel.Switch(level, ObjectID, ObjectTypeID);
      }
    }
    #endregion
  }
}
