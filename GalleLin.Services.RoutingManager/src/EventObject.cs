/*
 * Extends a hardware event message with the names, routing data and alarm fields filled in while
 * the event is processed. One Init copies a message's fields, and the EventObject overload also
 * carries over names, routing and EventID.
 */
using GalleLin.Common;
using GalleLin.ServerCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Services.RoutingManager
{
    class EventObject : HardwareEventMessage
    {
        internal string ObjectTypeName = null;
        internal string StateName;
        internal string StateValueName;
        internal string CustomText;
        internal bool AlarmMessageFlag;
        internal AlarmState AlarmState;
        internal bool NeedSingle;
        internal int? GroupID;

        internal List<int> RoutingTemplate = new List<int>();
        internal RoutingLevel RoutingLevel = RoutingLevel.Alarm;
        /// <summary>
        /// Stays -1 until RegistryEvent writes the event to the history log and stores its ID.
        /// </summary>
        internal int EventID=-1;
        
        internal void Init(HardwareEventMessage Message)
        {
            CompanyID = Message.CompanyID;
            ObjectTypeID = Message.ObjectTypeID;
            ObjectID = Message.ObjectID;
            StateValueID = Message.StateValueID;
            Time = Message.Time;
            TimeOffset = Message.TimeOffset;
            CardNumber = Message.CardNumber;
            FacilityCode = Message.FacilityCode;
            OriginTypeID = Message.OriginTypeID;
            OriginID = Message.OriginID;
            AdditionalInfo = Message.AdditionalInfo;
            FormatArgs = Message.FormatArgs;
            // A new empty routing list and a cleared alarm flag; empty names become null, so
            // callers test for null alone.
            RoutingTemplate = new List<int>();
            AlarmMessageFlag = false;
            ParentInfo = Message.ParentInfo;
            ObjectName = string.IsNullOrEmpty(Message.ObjectName) ? null : Message.ObjectName;
            OriginName = string.IsNullOrEmpty(Message.OriginName) ? null : Message.OriginName;
            Tenants = Message.Tenants;
            HardwareTypeID = Message.HardwareTypeID;
        }

        internal void Init(EventObject Message)
        {
            Init(Message as HardwareEventMessage);
            ObjectTypeName = Message.ObjectTypeName;
            EventID = Message.EventID;
            StateName = Message.StateName;
            StateValueName = Message.StateValueName;
            // Shares the source's list instance; AlarmState, CustomText and NeedSingle are not
            // copied.
            RoutingTemplate = Message.RoutingTemplate;
            RoutingLevel = Message.RoutingLevel;
            GroupID = Message.GroupID;
        }

        /// <summary>
        /// Shifts Time by the event's offset minus the server's current UTC offset, in minutes;
        /// e.g. offset 120 on a server at +60 adds 60 minutes.
        /// </summary>
        internal DateTime LocalTime { get { return Time.AddMinutes(TimeOffset - TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes); } }

        /// <summary>
        /// Adds ". " before the new text, or only " " if the existing text ends in a period; e.g.
        /// "Door open" plus "A=1" gives "Door open. A=1".
        /// </summary>
        internal void AppendDetail(string Info)
        {
            if (Info != null)
            {
                if (!string.IsNullOrEmpty(AdditionalInfo))
                {
                    if (AdditionalInfo.Last() != '.')
                        AdditionalInfo += ".";
                    AdditionalInfo += " ";
                }
                AdditionalInfo += Info;
            }
        }
    }
}
