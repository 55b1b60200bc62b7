/*
 * Models an access level whose threat-level list and access-level-object list are both observable.
 * Any change to either list marks the instance as changed through the base class's hasChanges
 * field and notifies bindings. The threat-level list starts filled with every distinct ThreatLevel
 * value. Two string and list views read from and write into that one collection, which keeps it
 * the single source of truth. Update, CancelEdit and Clone build on the base class's edit cycle:
 * Update copies values and rebuilds the object list, CancelEdit reapplies Original, and Dispose
 * detaches the collection handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration
{
    public class AccessLevel : BaseHardwareClass, IDisposable
    {
        /// <summary>
        /// Set once Dispose has run, so later calls skip unsubscribing a second time.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// New instances default to Mifare until a value is assigned or mapped in.
        /// </summary>
        AccessLevelType assaAbloyAccessLevelType = AccessLevelType.Mifare;
        /// <summary>   
        /// Assa Abloy access level type /// </summary>        
        /// <value> The assa abloy access level type. </value>        
        public AccessLevelType AssaAbloyAccessLevelType 
        { 
            get 
            { 
                return assaAbloyAccessLevelType; 
            }
            set 
            { 
                Set(ref assaAbloyAccessLevelType, value); 
            } 
        }

        ObservableCollection<AccessLevelObject> accessLevelObjects;

        ObservableCollection<ThreatLevel> threatLevels;

        int cardholdersCount;
        /// <summary>
        /// Cardholders count
        /// </summary>
        public int CardholdersCount 
        {
            get 
            {
                return cardholdersCount;
            }
            set
            {
                Set(ref cardholdersCount, value);
            }
        }

        public AccessLevel()
        {
            ObjectType = ObjectType.RegistrationAccessLevel;
            // Each new instance gets its own collections, so no list is shared between access
            // levels.
            threatLevels = new ObservableCollection<ThreatLevel>();
            accessLevelObjects = new ObservableCollection<AccessLevelObject>();

            // Distinct drops repeated values that Enum.GetValues returns when several enum names
            // share one number.
            foreach (ThreatLevel threatLevel in Enum.GetValues<ThreatLevel>().Distinct())
            {
                threatLevels.Add(threatLevel);
            }

            // Handlers are attached only after filling, so the initial threat levels do not mark
            // the new object as changed.
            accessLevelObjects.CollectionChanged += CollectionChanged;
            threatLevels.CollectionChanged += CollectionChanged;
        }

        private void CollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or clear on either list counts as an edit.
            hasChanges = true;
            RaisePropertyChanged(nameof(HasChanges));
            // Threat-level edits also refresh the two derived views, so bindings to the string and
            // list forms stay current.
            if (sender == threatLevels)
            {
                RaisePropertyChanged(nameof(ThreatLevelsAsString));
                RaisePropertyChanged(nameof(ThreatLevelsAsList));
            }
        }
        /// <summary>
        /// Threat levels
        /// </summary>
        public ObservableCollection<ThreatLevel> ThreatLevels
        {
            get
            {
                return threatLevels;
            }
            set
            {
                // The reference check keeps a handler from being detached and re-attached on the
                // same collection; assigning null throws at the re-subscribe.
                if (!object.ReferenceEquals(threatLevels, value))
                {
                    // Detaching from the old collection stops it from still marking this object
                    // once it has been replaced.
                    threatLevels.CollectionChanged -= CollectionChanged;
                    threatLevels = value;
                    threatLevels.CollectionChanged += CollectionChanged;
                    RaisePropertyChanged(nameof(ThreatLevels));
                }
            }
        }
       /// <summary>
       /// AccessLevelObjects
       /// </summary>
        public ObservableCollection<AccessLevelObject> AccessLevelObjects 
        {
            get 
            {
               return accessLevelObjects;
            } 
            set
            {
                // This works the same way as the ThreatLevels setter.
                if (!object.ReferenceEquals(accessLevelObjects, value))
                {
                    accessLevelObjects.CollectionChanged -= CollectionChanged;
                    accessLevelObjects = value;
                    accessLevelObjects.CollectionChanged += CollectionChanged;
                    RaisePropertyChanged(nameof(AccessLevelObjects));
                }
            } 
        }
        /// <summary>
        /// Disposes instance
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
          
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose resources
        /// </summary>
        /// <param name="disposing">if true dispose managed resources</param>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Only managed cleanup is done here; the finalizer path passes false and just
                    // sets the flag.
                    accessLevelObjects.CollectionChanged -= CollectionChanged;
                    threatLevels.CollectionChanged -= CollectionChanged;
                }
            }
            isDisposed = true;
        }
        /// <summary>
        /// Destructor
        /// </summary>
        ~AccessLevel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Updates data
        /// </summary>
        /// <param name="source">source to update from</param>
        public override void Update(BaseClass source)
        {
            AccessLevel accessLevel = source as AccessLevel;
            if (accessLevel != null)
            {
                // The object list is then cleared and refilled with clones, so this instance
                // shares no AccessLevelObject with the source. Each Clear and Add fires
                // CollectionChanged, which sets hasChanges.
                CommonMapper.ValueTypeMap(accessLevel, this);
                if (AccessLevelObjects.Count > 0)
                {
                    AccessLevelObjects.Clear();
                }
                foreach (AccessLevelObject accessLevelObject in accessLevel.AccessLevelObjects)
                {
                    AccessLevelObjects.Add(CommonMapper.CloneValueType(accessLevelObject));
                }
            }
            // The base update runs even when source is not an AccessLevel.
            base.Update(source);
        }
        /// <summary>
        /// Cancel edit
        /// </summary>
        public override void CancelEdit()
        {
            if (Original != null)
            {
                // Reapplying Original restores the saved values, but its collection edits set
                // hasChanges to true.
                Update(Original);
            }
            base.CancelEdit();
            RaisePropertyChanged(nameof(ThreatLevelsAsList));
            // This comes last so that it overrides the flag set by the collection edits above.
            HasChanges = false;
        }
        /// <summary>
        /// Clones object
        /// </summary>
        /// <returns></returns>
        public override BaseClass Clone()
        {
            AccessLevel accessLevel = new AccessLevel();
            // The copy is filled through Update and then committed with EndEdit.
            accessLevel.Update(this);
            accessLevel.EndEdit();
            return accessLevel;
        }
        /// <summary>
        /// Threat levels as string
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string ThreatLevelsAsString
        {
            get
            {
                // Each enum value is written by its name, separated by commas.
                return string.Join(",", ThreatLevels);
            }
            set
            {
                // Parsing goes through Converter.ToEnum for each non-empty comma part; a null
                // value throws.
                ThreatLevel[] values = value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(t =>Converter.ToEnum<ThreatLevel>(t)).Select(x => x).ToArray();
                // Adding first and removing second touches only the differences. If the list holds
                // a and b and the string names b and c, then c is added, a is removed and b is
                // left alone.
                ThreatLevel[] toAdd = values.Except(ThreatLevels).ToArray();
                foreach (ThreatLevel item in toAdd)
                {
                    ThreatLevels.Add(item);
                }
                ThreatLevel[] toRemove = ThreatLevels.Except(values).ToArray();
                foreach (ThreatLevel item in toRemove)
                {
                    ThreatLevels.Remove(item);
                }
            }
        }

        /// <summary>
        /// Threat levels as list
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<object> ThreatLevelsAsList
        {
            get 
            { 
                // A new list is built on every read, so editing the returned list does not change
                // ThreatLevels.
                return new List<object>(ThreatLevels.Cast<object>()); 
            }
            set
            {
                // OfType skips any item that is not a ThreatLevel.
                ThreatLevel[] toAdd = value.OfType<ThreatLevel>().Except(ThreatLevels).ToArray();
                foreach (ThreatLevel item in toAdd)
                {
                    ThreatLevels.Add(item);
                }
                ThreatLevel[] toRemove = ThreatLevels.Except(value.OfType<ThreatLevel>()).ToArray();
                foreach (ThreatLevel item in toRemove)
                {
                    ThreatLevels.Remove(item);
                }
            }
        }

        /// <summary>
        /// Method invoked when object is being deserialized
        /// </summary>
        /// <param name="context">Streaming context</param>
        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            // Clearing fires CollectionChanged, which sets hasChanges. The earlier value is
            // remembered so that emptying the list before data is read does not leave a clean
            // object flagged as edited.
            bool tempHasChanges = hasChanges;
            if (threatLevels.Count > 0)
                threatLevels.Clear();
            if (!tempHasChanges)
                hasChanges = false;
        }
    }

    
}
