/*
 * Base for objects that tell bindings about property changes: OnPropertyChanged raises
 * PropertyChanged with the given property name.
 */
using System.ComponentModel;

namespace Valdetra.Common.Helpers
{
    public class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
