/*
 * Bindable status for the wallpaper window's banner: a message and the banner's visibility. Each
 * property raises PropertyChanged on every set, even when the value is unchanged, so bound
 * controls refresh. It starts hidden with an empty message.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Horizon.App.WallpapersPack.Views
{
    public class ConnectionState : INotifyPropertyChanged
    {
        private Visibility _visibility = Visibility.Hidden;
        private string _error = "";
        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                NotifyPropertyChanged();
            }
        }
        public string Error
        {
            get => _error;
            set
            {
                _error = value;
                NotifyPropertyChanged();
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass nothing.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the delegate first, so a subscriber detaching between the check and the call
            // can't cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
