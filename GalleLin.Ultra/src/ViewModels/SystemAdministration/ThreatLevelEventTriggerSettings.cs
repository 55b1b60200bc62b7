using System;
using System.Collections.ObjectModel;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

namespace GalleLin.Ultra.ViewModels.SystemAdministration
{
    /// <summary>
    /// This model serves as the main model for the system administration threat level event trigger.
    /// <para>Since there no true settings CRUD methods in webservices, this model type is both a data CRUD and config settings model.</para>
    /// </summary>
    public class ThreatLevelEventTriggerSettings : BaseHardwareClass, IDisposable
    {
        private bool isDisposed; // To detect redundant calls
        private ObservableCollection<ThreatLevelEventTrigger> threatLevelEventTriggers;

        public ThreatLevelEventTriggerSettings()
        {
            id = 1;
            threatLevelEventTriggers = new ObservableCollection<ThreatLevelEventTrigger>();
            threatLevelEventTriggers.CollectionChanged += CollectionChanged;
        }

        /// <summary>
        /// Keeps the caller's collection as is, without copying it. Later edits to that collection
        /// from anywhere mark this model changed. A null argument throws when the handler is
        /// attached.
        /// </summary>
        public ThreatLevelEventTriggerSettings(ObservableCollection<ThreatLevelEventTrigger> eventTriggers)
        {
            id = 1;
            threatLevelEventTriggers = eventTriggers;
            threatLevelEventTriggers.CollectionChanged += CollectionChanged;
        }

        /// <summary>
        /// Gets or sets the threat level event trigger collection.
        /// </summary>
        public ObservableCollection<ThreatLevelEventTrigger> ThreatLevelEventTriggers
        {
            get => threatLevelEventTriggers;
            set
            {
                // Moves the handler from the old collection to the new one, so the old one stops
                // marking this model changed. The value must not be null.
                if (!ReferenceEquals(threatLevelEventTriggers, value))
                {
                    threatLevelEventTriggers.CollectionChanged -= CollectionChanged;
                    threatLevelEventTriggers = value;
                    threatLevelEventTriggers.CollectionChanged += CollectionChanged;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Any add, remove, replace or reset marks changes. Edits inside an existing trigger do
        /// not, because only CollectionChanged is observed.
        /// </summary>
        private void CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            hasChanges = true;
            RaisePropertyChanged(nameof(HasChanges));
        }

        #region IDisposable Support

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the managed resources that have been used
        /// in this Model.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // The collection is only touched on the explicit Dispose path, not from the
                // finalizer.
                if (disposing)
                {
                    threatLevelEventTriggers.CollectionChanged -= CollectionChanged;
                }
            }

            isDisposed = true;
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~ThreatLevelEventTriggerSettings()
        {
            // Do not change this code. Put cleanup code in Dispose(disposing) above.
            Dispose(false);
        }

        #endregion IDisposable Support

        /// <inheritdoc/>
        public override void Update(BaseClass source)
        {
            // Value members are mapped first. The list is then rebuilt from cloned items, so this
            // instance never shares trigger objects with the source. The Clear and each Add raise
            // CollectionChanged and set hasChanges. Other source types go straight to base.Update.
            if (source is ThreatLevelEventTriggerSettings sourceSettings)
            {
                CommonMapper.ValueTypeMap(sourceSettings, this);

                if (ThreatLevelEventTriggers.Count > 0)
                    ThreatLevelEventTriggers.Clear();

                foreach (ThreatLevelEventTrigger item in sourceSettings.ThreatLevelEventTriggers)
                {
                    ThreatLevelEventTriggers.Add(CommonMapper.CloneValueType(item));
                }
            }
            base.Update(source);
        }

        /// <inheritdoc />
        public override void CancelEdit()
        {
            // Restores values and triggers from Original, when one exists, before the base cancel
            // runs.
            if (Original != null)
            {
                this.Update(Original);
            }

            base.CancelEdit();
        }

        /// <inheritdoc />
        public override BaseClass Clone()
        {
            // Update marks the new instance changed. EndEdit then runs on the filled clone, whose
            // triggers are copies of this one's.
            ThreatLevelEventTriggerSettings clone = new ThreatLevelEventTriggerSettings();
            clone.Update(this);
            clone.EndEdit();
            return clone;
        }
    }
}
