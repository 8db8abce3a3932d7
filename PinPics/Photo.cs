/*
 * One entry in the photo list: the file path, whether GPS data was read, the map marker (null when
 * it was not) and the date used for sorting. Every setter raises PropertyChanged with the
 * property's name so bound views refresh, and ToString returns the path so an untemplated list
 * shows it. BoolToStringConverter gives XAML a non-generic name for BoolToValueConverter of
 * string.
 */
using System;
using System.ComponentModel;
using GMap.NET.WindowsPresentation;

namespace PinPics
{
    public class Photo : INotifyPropertyChanged
    {
        private bool _hasGeoData;
        private string _filename;
        private GMapMarker _marker;
        private DateTime _dateTaken;

        public bool HasGeoData
        {
            get
            {
                return _hasGeoData;
            }

            set
            {
                _hasGeoData = value;
                OnPropertyChanged("HasGeoData");
            }
        }

        public string Filename
        {
            get
            {
                return _filename;
            }

            set
            {
                _filename = value;
                OnPropertyChanged("Filename");
            }
        }

        public GMapMarker Marker
        {
            get
            {
                return _marker;
            }

            set
            {
                _marker = value;
                OnPropertyChanged("Marker");
            }
        }

        public DateTime DateTaken
        {
            get
            {
                return _dateTaken;
            }

            set
            {
                _dateTaken = value;
                OnPropertyChanged("DateTaken");
            }
        }

        /// <summary>
        /// Assigns through the setters, so each value raises its notification even though nothing
        /// is subscribed yet.
        /// </summary>
        public Photo(string filename, bool hasGeoData, GMapMarker marker, DateTime dateTaken)
        {
            this.Filename = filename;
            this.HasGeoData = hasGeoData;
            this.Marker = marker;
            this.DateTaken = dateTaken;
        }

        /// <summary>
        /// Gives the full file path as the display text.
        /// </summary>
        public override string ToString()
        {
            return Filename;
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

    /// <summary>
    /// Fixes the generic converter to string values so markup can refer to it by a plain type name.
    /// </summary>
    public class BoolToStringConverter : BoolToValueConverter<string>
    { }
}
