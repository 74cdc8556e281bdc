/*
 * Lets subclasses raise PropertyChanged with the calling property's name supplied by
 * CallerMemberName. SetValue writes the field and notifies only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Change notification for view models and listed items.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            // For example, setting IsRunning to true twice raises one event. Default equality
            // compares strings by value, so assigning an equal string raises nothing.
            if (EqualityComparer<T>.Default.Equals(backingField, value))
            {
                return;
            }
            backingField = value;
            OnPropertyChanged(propertyName);
        }
    }
}
