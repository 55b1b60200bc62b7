/*
 * Holds one routing template target (an ID, an operator ID, a time period ID and a routing level)
 * as an object that views can bind to. Every property setter goes through Set, which stores the
 * value and raises PropertyChanged only when it differs. Clone makes a detached copy, and Update
 * copies another target's values into this one so that bound views see each change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition
{
    public class RoutingTemplateTarget : INotifyPropertyChanged
    {
        private int id;
        public int ID
        {
            get => id;
            set => Set(ref id, value);
        }

        private int operatorID;
        public int OperatorID
        {
            get => operatorID;
            set => Set(ref operatorID, value);
        }
        private int timePeriodID;
        public int TimePeriodID
        {
            get => timePeriodID;
            set => Set(ref timePeriodID, value);
        }

        private RoutingLevel routingLevel;
        public RoutingLevel RoutingLevel
        {
            get => routingLevel;
            set => Set(ref routingLevel, value);
        }

        public RoutingTemplateTarget()
        {
            // No handler can be attached inside the constructor, so this only sets the starting
            // level.
            RoutingLevel = RoutingLevel.Low; //Default is low.
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Equals compares the int and enum values here by value, so assigning an unchanged
            // value raises nothing and returns false.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public RoutingTemplateTarget Clone()
        {
            // The copy is a separate object that starts with no PropertyChanged subscribers.
            return new RoutingTemplateTarget()
            {
                ID = ID,
                OperatorID = OperatorID,
                TimePeriodID = TimePeriodID,
                RoutingLevel = RoutingLevel
            };
        }

        public void Update(RoutingTemplateTarget source)
        {
            // Assigns through the setters so each changed property raises its own notification;
            // source must not be null.
            if (ID != source.ID)
                ID = source.ID;
            if (OperatorID != source.OperatorID)
                OperatorID = source.OperatorID;
            if (TimePeriodID != source.TimePeriodID)
                TimePeriodID = source.TimePeriodID;
            if (RoutingLevel != source.RoutingLevel)
                RoutingLevel = source.RoutingLevel;
        }
        
    }
}
