using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GalleLin.Ultra.UI.Reports.Filters.Models
{
    /// <summary>
    /// Represents an item that can be selected with a checkbox.
    /// </summary>
    /// <typeparam name="TKey">The type of the wrapped value.</typeparam>
    public class SelectableItem<TKey> : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the value that is wrapped by this instance.
        /// </summary>
        public TKey Key
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableItem{TKey}"/> class.
        /// </summary>
        /// <param name="key">The value that is wrapped by this instance.</param>
        public SelectableItem(TKey key)
        {
            // Rejects a null key so the wrapper always starts with a value; for a value-type TKey
            // this test is never true.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            this.Key = key;
            // Only the key passed here is subscribed; a value later assigned to Key is not.
            if (this.Key is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += this.Key_PropertyChanged;
            }
        }

        /// <summary>
        /// Handles the <see cref="INotifyPropertyChanged.PropertyChanged" /> event of the <see cref="Key"/>
        /// instance if it implements the <see cref="INotifyPropertyChanged"/> interface.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void Key_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the wrapped object's property name with this wrapper as sender, so bindings
            // on the wrapper see changes of the wrapped object.
            this.RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableItem{TKey}" /> class.
        /// </summary>
        /// <param name="key">
        /// The value that is wrapped by this instance.
        /// </param>
        /// <param name="selected">
        /// A value indicating whether this item is selected.
        /// </param>
        public SelectableItem(TKey key, bool selected)
            : this(key)
        {
            this.IsSelected = selected;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        public bool IsSelected
        {
            // Assigning a different value raises PropertyChanged.
            get { return this.isSelected; }
            set { this.Set(ref this.isSelected, value); }
        }

        private bool isSelected;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property that was changed.
        /// </param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Having no subscribers is allowed; the event is then simply not raised.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the specified value and raises the property changed event 
        /// if the value in <paramref name="storage"/> has changed.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the property that is changed.
        /// </typeparam>
        /// <param name="storage">
        /// A reference to the variable holding the value, in the ViewModel (will be overwritten).
        /// </param>
        /// <param name="value">
        /// The new value.
        /// </param>
        /// <param name="propertyName">
        /// (optional) The name of the property that is changed.
        /// </param>
        /// <returns>
        /// True if the value changed, false if the existing value matched the
        /// desired value.
        /// </returns>
        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // The static Equals handles null on either side, so null to null counts as unchanged
            // and raises nothing.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Converts the value of this instance to a <see cref="string"/>.
        /// </summary>
        /// <returns>
        /// The resultant <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            // Key can be null again after the setter runs, and ToString of the key may return
            // null; both give an empty string.
            return this.Key?.ToString() ?? string.Empty;
        }
    }
}
