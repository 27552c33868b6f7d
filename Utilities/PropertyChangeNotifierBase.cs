using System.ComponentModel;

namespace Utilities
{
    /// <summary>
    /// Base class for everything that tells its listeners which property changed.
    /// </summary>
    public abstract class PropertyChangeNotifierBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
