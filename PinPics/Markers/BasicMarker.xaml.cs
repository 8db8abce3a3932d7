/*
 * Map pin control that binds to itself and raises PropertyChanged when Selected changes, so its
 * XAML can react when MainWindow.SetSelect toggles it. It keeps the GMapMarker it is the shape of
 * and the window that created it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;

namespace PinPics.Markers
{
    /// <summary>
    /// Interaction logic for BasicMarker.xaml
    /// </summary>
    public partial class BasicMarker : UserControl, INotifyPropertyChanged
    {
        private GMapMarker _marker;

        private MainWindow _window;

        private bool _selected;

        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }


        public BasicMarker(GMapMarker marker, MainWindow window)
        {
            InitializeComponent();
            // Own DataContext lets the XAML bind straight to Selected.
            this.DataContext = this;

            _marker = marker;
            _window = window;
            // Going through the setter raises the notification, so bindings start in the
            // unselected state.
            Selected = false;
        }

        private void icon_Loaded(object sender, RoutedEventArgs e)
        {
            // Freezing makes the image source unmodifiable; the CanFreeze check skips sources that
            // cannot be frozen, since Freeze would throw for them.
            if (icon.Source.CanFreeze)
                icon.Source.Freeze();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
