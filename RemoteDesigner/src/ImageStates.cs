/*
 * Holds a list of image states for WPF data binding, each one a description paired with a
 * System.Drawing image. Every setter stores the value and then raises PropertyChanged with the
 * property's name, so bound views refresh. Replacing the whole collection raises ImageStates,
 * while adds and removes inside it are reported by the ObservableCollection itself.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using Vectir.ControlLib.Utility;

namespace RemoteDesigner
{
    public class ImageStatesViewModel : INotifyPropertyChanged
    {
        public ObservableCollection<ImageStateViewModel> ImageStates
        {
            get { return imageStates; }
            set
            {
                imageStates = value;
                OnPropertyChanged("ImageStates");
            }
        }

        private ObservableCollection<ImageStateViewModel> imageStates;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached. Setters call it even when the new
        /// value equals the old one.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class ImageStateViewModel : INotifyPropertyChanged
    {
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        private string description;
        private Image image;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
