using System.ComponentModel;

namespace FoodSafety.Common
{
    /// <summary>
    /// Base of the bindable entities and view models: raises PropertyChanged for the name given.
    /// </summary>
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
