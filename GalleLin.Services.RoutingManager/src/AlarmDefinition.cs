/*
 * Extends an alarm/event definition with the message, acknowledgement and hot-command settings an
 * alarm needs. The constructor copies the base definition's settings from an existing instance.
 * The members added here start at their defaults until assigned separately: an empty message, an
 * empty hot-command list, and zero times and flags.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
  internal class AlarmDefinition : AlarmEventDefinition
  {
    internal string Message { get; set; } = string.Empty;
    internal AcknowledgementTemplate AcknowledgementTemplate;
    internal IList<HotCommand> HotCommands { get; set; } = new List<HotCommand>();

    /// <summary>
    /// Copies identification, trigger, input/output and routing settings field by field.
    /// AcknowledgementTemplate, the message, the hot commands and the acknowledgement properties
    /// declared below are not set here.
    /// </summary>
    public AlarmDefinition(AlarmEventDefinition src)
    {
      ID = src.ID;
      EventCategoryID = src.EventCategoryID;
      EventTypeID = src.EventTypeID;
      ObjectID = src.ObjectID;
      ObjectTypeID = src.ObjectTypeID;
      GlobalObjectTypeID = src.GlobalObjectTypeID;
      TenantID = src.TenantID;
      EventSourceID = src.EventSourceID;
      EventSourceObjectTypeID = src.EventSourceObjectTypeID;
      IsAlarm = src.IsAlarm;
      Name = src.Name;

      AlarmTriggerDelay = src.AlarmTriggerDelay;
      TimePeriodID = src.TimePeriodID;
      OutputID = src.OutputID;
      OutputObjectTypeID = src.OutputObjectTypeID;
      OutputCommandID = src.OutputCommandID;
      OutputTimePeriodID = src.OutputTimePeriodID;
      InputID = src.InputID;
      InputObjectTypeID = src.InputObjectTypeID;
      InputCommandID = src.InputCommandID;
      InputTimePeriodID = src.InputTimePeriodID;
      InputDurationTime = src.InputDurationTime;

      RoutingTemplateID = src.RoutingTemplateID;
      CameraID = src.CameraID;
      IntercomID = src.IntercomID;
      HotCommandID = src.HotCommandID;
      PlaySoundID = src.PlaySoundID;
      ShowPopUp = src.ShowPopUp;
    }

    internal int AlarmAckMessagesID { get; set; }
    internal byte Priority { get; set; }
    internal byte Acknowledgements { get; set; }
    /// <summary>
    /// Read by AlarmObject.ParseDefinition as a time of day only and turned into the primary
    /// acknowledgement delay. The date part has no effect; SecondaryTime is read the same way for
    /// the secondary delay.
    /// </summary>
    internal System.DateTime PrimaryTime { get; set; }
    internal System.DateTime SecondaryTime { get; set; }
    internal bool ActiveAlarmClear { get; set; }
    internal bool AutoAlarmClear { get; set; }
    internal bool CommentRequired { get; set; }
  }
}
