/*
 * Holds the current event filter choices and notifies listeners when the category, object type,
 * object ID or cardholder letter actually changes. A new EventCategory first resets the letter to
 * the constructor's default, then notifies for itself, then sets the object to System with ID 0;
 * each of these raises its own notification only if its value changed. ObjectName is a plain
 * property with no notification and is neither reset nor copied by Update.
 */
using System.ComponentModel;
using GalleLin.Common;
using CommonModel = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Models
{
    public class EventFilterSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public EventFilterSettings(CardholderFistLetter defaultLetter)
        { 
            // Stores the letter as the default that category changes fall back to; assigning it
            // here notifies only if it differs from the enum's default value, and no handler can
            // be attached yet.
            CardholderLetter = defaultCardholderLetter = defaultLetter;
            ObjectName = string.Empty;
        }

        private FilterCategory eventCategory;
        public FilterCategory EventCategory
        {
            get { return eventCategory; }
            set
            {
                if (value != eventCategory)
                {
                    eventCategory = value;
                    CardholderLetter = defaultCardholderLetter; // 视情形尝试恢复首字母选择
                    OnPropertyChanged(nameof(EventCategory));

                    ObjectType = ObjectType.System; // 视情形尝试恢复对象选择
                    ObjectID = 0;  // 视情形尝试恢复对象选择
                }
            }
        }

        public string ObjectName { get; set; }

        private ObjectType objectType;
        public ObjectType ObjectType
        {
            get { return objectType; }
            set
            {
                if (value != objectType)
                {
                    objectType = value;
                    OnPropertyChanged(nameof(ObjectType));
                }
            }
        }

        private int objectID;
        public int ObjectID
        {
            get { return objectID; }
            set
            {
                if (value != objectID)
                {
                    objectID = value;
                    OnPropertyChanged(nameof(ObjectID));
                }
            }
        }

        private CardholderFistLetter cardholderLetter;
        public CardholderFistLetter CardholderLetter
        {
            get { return cardholderLetter; }
            set
            {
                if (value != cardholderLetter)
                {
                    cardholderLetter = value;
                    OnPropertyChanged(nameof(CardholderLetter));
                }
            }
        }

        private CardholderFistLetter defaultCardholderLetter;
        public EventFilterSettings Clone()
        {
            // The shallow copy also copies the PropertyChanged delegate, so handlers subscribed to
            // this instance also run when the copy changes.
            return (EventFilterSettings) MemberwiseClone();
        }

        public void Update(EventFilterSettings source)
        {
            if (source == null) return;

            // EventCategory goes first because changing it resets the letter and the object
            // selection; the next three assignments then restore the source's values, whereas
            // setting the category last would wipe them.
            EventCategory = source.EventCategory;
            ObjectType = source.ObjectType;
            ObjectID = source.ObjectID;
            CardholderLetter = source.CardholderLetter;
        }
    }
}
