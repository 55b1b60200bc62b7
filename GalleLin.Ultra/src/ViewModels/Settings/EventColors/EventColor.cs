/*
 * Wraps a web-service event colour (category, type and two integer colours) for the settings view.
 * It exposes Foreground and Background as WPF colours, converted through an IResourceHelper taken
 * from the application's service provider. The colour setters store the Color, raise
 * PropertyChanged and write the converted integer back to the base properties.
 * RaisePropertyChanged sets HasChanges for every property other than HasChanges itself, so any
 * change, or a call to RaiseColorsChanges, marks the item dirty until HasChanges is cleared.
 */
using GalleLin.Ultra.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace GalleLin.Ultra.ViewModels.Settings.EventColors
{
    public class EventColor : GalleLin.ClientCommon.WebServiceModels.EventColor, INotifyPropertyChanged
    {
        private IResourceHelper resourceHelper;
        protected bool hasChanges;
        /// <summary>
        /// Transparent means not yet converted; the getters fill these lazily from the integer
        /// values.
        /// </summary>
        private Color foregroundColor = Colors.Transparent;
        private Color backgroundColor = Colors.Transparent;

        public EventColor()
        {
            foregroundColor = Colors.Transparent;
            backgroundColor = Colors.Transparent;

            // Requires Application.Current to be the Ultra App; the cast throws for any other
            // application type.
            resourceHelper = ((Ultra.App)Application.Current).serviceProvider.GetService<IResourceHelper>();
        }

        public EventColor(GalleLin.ClientCommon.WebServiceModels.EventColor color) : this()
        {
            EventCategoryID = color.EventCategoryID;
            EventTypeID = color.EventTypeID;
            BackgroundColor = color.BackgroundColor;
            ForegroundColor = color.ForegroundColor;
        }
        #region INotifyPropertyChanged
        public Color Foreground
        {
            get
            {
                // A colour that really is transparent is converted again on every read; once
                // another colour is cached, later changes to ForegroundColor are not read back
                // here.
                if (foregroundColor == Colors.Transparent)
                    foregroundColor = resourceHelper.FromInt(ForegroundColor);
                return foregroundColor;
            }
            set
            {
                if (foregroundColor != value)
                {
                    foregroundColor = value;
                    // The event is raised before ForegroundColor is updated, so a handler that
                    // reads ForegroundColor during the event still sees the old integer.
                    RaisePropertyChanged();
                    ForegroundColor = resourceHelper.FromColor(value);
                }
            }
        }
        public Color Background
        {
            get
            {
                if (backgroundColor == Colors.Transparent)
                    backgroundColor = resourceHelper.FromInt(BackgroundColor);
                return backgroundColor;
            }
            set
            {
                if (backgroundColor != value)
                {
                    backgroundColor = value;
                    RaisePropertyChanged();
                    BackgroundColor = resourceHelper.FromColor(value);
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Without this guard, clearing HasChanges would raise its own notification, and that
            // would set it straight back to true.
            if (propertyName != nameof(HasChanges))
                HasChanges = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public bool HasChanges
        {
            get => hasChanges;
            set => Set(ref hasChanges, value);
        }
        /// <summary>
        /// Raising both colour names also sets HasChanges to true.
        /// </summary>
        public void RaiseColorsChanges()
        {
            RaisePropertyChanged(nameof(Background));
            RaisePropertyChanged(nameof(Foreground));
        }

        #endregion
    }
}
