using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace garlenex.Ini.Utils
{
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called from a property setter, the compiler supplies that property's name.
        /// </summary>
        protected void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            // With no subscribers, nothing is raised.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
