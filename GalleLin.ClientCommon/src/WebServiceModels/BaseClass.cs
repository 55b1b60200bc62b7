using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Base of the client models: change notification, change tracking and the edit cycle
    /// (BeginEdit keeps a clone in Original, CancelEdit and EndEdit drop it).
    /// </summary>
    public class BaseClass : IBaseClass, INotifyPropertyChanged
    {
        protected int id;
        protected string name;
        protected bool hasChanges;
        private string nameWithParent;
        private ObjectType objectType;
        private bool isFullObject;

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property changed event raiser
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Backing field setter which raises PropertyChanged; while an edit is open (Original is
        /// set) it also marks the object changed.
        /// </summary>
        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            this.RaisePropertyChanged(propertyName);
            if (Original != null && propertyName != nameof(HasChanges))
            {
                HasChanges = true;
            }
            return true;
        }

        /// <summary>
        /// Identificator
        /// </summary>
        public int ID
        {
            get { return id; }
            set { Set(ref id, value); }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        /// <summary>
        /// Name prefixed by the parent's name; falls back to Name while not set.
        /// </summary>
        public string NameWithParent
        {
            get { return string.IsNullOrEmpty(nameWithParent) ? Name : nameWithParent; }
            set { Set(ref nameWithParent, value); }
        }

        /// <summary>
        /// Object type
        /// </summary>
        public ObjectType ObjectType
        {
            get { return objectType; }
            set { Set(ref objectType, value); }
        }

        /// <summary>
        /// True once all details of the object are loaded, not only the list fields.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsFullObject
        {
            get { return isFullObject; }
            set { isFullObject = value; }
        }

        /// <summary>
        /// Indicates unsaved changes
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool HasChanges
        {
            get { return hasChanges; }
            set { Set(ref hasChanges, value); }
        }

        /// <summary>
        /// Copy taken by BeginEdit; null outside an edit.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public BaseClass Original { get; protected set; }

        /// <summary>
        /// Updates data
        /// </summary>
        /// <param name="source">source to update from</param>
        public virtual void Update(BaseClass source)
        {
            if (source != null && source.GetType() == GetType())
            {
                CommonMapper.ValueTypeMap(source, this);
            }
        }

        /// <summary>
        /// Clones object
        /// </summary>
        public virtual BaseClass Clone()
        {
            BaseClass clone = (BaseClass)Activator.CreateInstance(GetType());
            clone.Update(this);
            clone.EndEdit();
            return clone;
        }

        /// <summary>
        /// Prepares a new object before its first edit; the base has nothing to prepare.
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// Whether leaving the object should ask to save it
        /// </summary>
        public virtual bool AskForSaving()
        {
            return HasChanges;
        }

        /// <summary>
        /// Begins edit: keeps a copy to return to
        /// </summary>
        public virtual void BeginEdit()
        {
            if (Original == null)
            {
                Original = Clone();
            }
        }

        /// <summary>
        /// Cancels edit; derived classes restore Original first
        /// </summary>
        public virtual void CancelEdit()
        {
            Original = null;
            HasChanges = false;
        }

        /// <summary>
        /// Ends edit
        /// </summary>
        public virtual void EndEdit()
        {
            Original = null;
            HasChanges = false;
        }
    }
}
