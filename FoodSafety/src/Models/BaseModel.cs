using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FoodSafety.Models
{
    /// <summary>
    /// Base of the table rows and of SyncParams: a setter goes through SetProperty, which stores a
    /// changed value and raises PropertyChanged unless notification is switched off.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Not public, so SQLite and JSON leave it out of the row.
        /// </summary>
        protected bool NotifyIfPropertiesChange { get; set; } = true;

        /// <summary>
        /// Stores value through setter when it differs from current. onChanging and onChanged run
        /// around the store.
        /// </summary>
        protected void SetProperty<T>(T current, T value, Action<T> setter, string propertyName, Action onChanging = null, Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(current, value))
            {
                return;
            }

            onChanging?.Invoke();
            setter(value);
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Stores value in field when it differs; setter, if given, runs after the store.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, Action<T> setter = null, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            setter?.Invoke(value);
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (NotifyIfPropertiesChange)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
