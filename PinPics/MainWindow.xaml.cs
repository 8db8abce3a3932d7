/*
 * Lets the user pick a folder, reads every JPEG in it for an EXIF date and GPS position, pins
 * geotagged photos on the map, and lists all photos sorted by date. Photos is the list's binding
 * source; GrabFiles replaces that collection directly, so UpdateFiles raises the change
 * notification and reapplies the geo-only filter afterwards. Selecting a list entry highlights its
 * marker and lifts it above the others, and clicking a marker selects its photo in the list. The
 * constructor checks connectivity, falling back to cached map tiles, and registers update
 * information that Window_Loaded then uses to fetch updates.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ExifLibrary;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;

namespace PinPics
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Shown in the constructor and closed by MainMap_Loaded once the map has loaded.
        /// </summary>
        private SplashScreen _splash;

        /// <summary>
        /// Last folder chosen; the next folder dialog starts there if it still exists.
        /// </summary>
        private DirectoryInfo _curDir;

        private ObservableCollection<Photo> _photos;

        /// <summary>
        /// The setter raises PropertyChanged so bindings follow a replaced collection; GrabFiles
        /// writes the field instead, so its caller raises the notification.
        /// </summary>
        public ObservableCollection<Photo> Photos
        {
            get
            {
                return _photos;
            }
            set
            {
                _photos = value;
                OnPropertyChanged("Photos");
            }
        }

        public MainWindow()
        {
            // Created before DataContext and InitializeComponent so bindings to Photos find an
            // empty collection rather than null.
            _photos = new ObservableCollection<Photo>();

            // Bindings in the XAML resolve against this window's own properties, such as Photos.
            this.DataContext = this;

            InitializeComponent();

            //Show the Splash Screen
            _splash = new SplashScreen("/Resources/ss.png");
            // Passing false keeps the splash open until MainMap_Loaded closes it explicitly.
            _splash.Show(false);

            //Connectivity Check
            if(!OnlineAvailable(new Uri("http://www.google.com/")))
            {
                // Without a reachable network the map draws only tiles already in GMap's cache.
                MainMap.Manager.Mode = AccessMode.CacheOnly;
                MessageBox.Show("PinPics could not access the internet.\r\nPlease check your network cables and ensure that your firewall is set to allow PinPics access to the internet.\r\nThe map is now running in cache-only mode.", "Could Not Reach Internet", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            // The same version feeds the update check and the title, which shows three components,
            // e.g. 1.2.3 for version 1.2.3.4.
            var curVer = Assembly.GetExecutingAssembly().GetName().Version;
            //Update Manager
            UpdateManager.UpdateFetcher.SetInformation("http://updates.pelrovel.us/pinpics/update.txt", "PinPics", curVer);

            //Set Title
            Title = "PinPics " + curVer.ToString(3) + " by Bluefield Labs";

            //Initialize Map
            this.MainMap.MapProvider = GMapProviders.GoogleMap;
            // Dragging the map uses the left button, and the center cross is hidden.
            this.MainMap.DragButton = MouseButton.Left;
            this.MainMap.ShowCenter = false;
        }

        /// <summary>
        /// The splash fades out over half a second once the map control has loaded.
        /// </summary>
        private void MainMap_Loaded(object sender, RoutedEventArgs e)
        {
            //Close the Splash Screen
            _splash.Close(TimeSpan.FromSeconds(0.5));
        }

        //Updates the list of Photos by opening a FolderBrowserDialog to select the folder, then calls GrabFiles
        private void UpdateFiles()
        {
            //Get Directory
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (_curDir != null && _curDir.Exists)
                dlg.SelectedPath = _curDir.FullName;
            // Repeats until the chosen path exists; pressing cancel returns with the current
            // photos and markers left as they were.
            do
            {
                if (dlg.ShowDialog(this.GetIWin32Window()) != System.Windows.Forms.DialogResult.OK)   //If cancel button pressed
                {
                    return;
                }

                _curDir = new DirectoryInfo(dlg.SelectedPath);
            } while (!_curDir.Exists);
            //Directory Get Finished

            GrabFiles(_curDir.FullName);

            // GrabFiles replaced _photos without going through the setter, so the list is told
            // about the new collection here.
            OnPropertyChanged("Photos");

            // The new collection has its own default view, so the geo-only filter is set on it
            // again while the box is checked.
            if (ShowGeoOnly.IsChecked == true)
                ShowGeoOnly_Checked(ShowGeoOnly, null);

            // Queued at Loaded priority so the map fits the new markers after the pending work for
            // the new list and markers has run.
            TryInvoke(() => { MainMap.ZoomAndCenterMarkers(null); });
        }

        //Takes files directory as input and updates the collection of photos, plus places markers
        private void GrabFiles(string directory)
        {
            //Clear Existing _photos and Markers
            _photos = new ObservableCollection<Photo>();
            // Old markers are removed so the map shows only the newly chosen folder's pins.
            MainMap.Markers.Clear();

            //Just get all of the JPGs for now
            var files = Directory.EnumerateFiles(directory).Where(f => new[] { ".JPG", ".JPEG" }.Contains(Path.GetExtension(f).ToUpperInvariant()));

            //For each file, check if it has geo tags. If it does, add a new marker. Regardless of if geotag is present, add to list.
            foreach (var imagepath in files)
            {
                // Ensures each file is added exactly once: with a marker when GPS is read,
                // otherwise without, including after any failure.
                bool hasGeo = false;
                // Last-write time is the fallback date whenever no usable DateTimeDigitized tag is
                // read.
                var curTime = System.IO.File.GetLastWriteTime(imagepath);
                // Any exception while loading the file or reading its GPS tags is logged and the
                // file is still listed without geo data.
                try
                {
                    var image = ExifLibrary.ImageFile.FromFile(imagepath);

                    // A bad date tag only costs the date; the GPS tags are still tried.
                    try
                    {
                        if (image.Properties.ContainsKey(ExifLibrary.ExifTag.DateTimeDigitized)) //Set Date if DateTimeDigitized field exists
                            curTime = (image.Properties[ExifTag.DateTimeDigitized] as ExifDateTime).Value;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error Parsing Date in Image " + imagepath + ": " + ex.Message);
                    }

                    // Both coordinate tags must be present; the reference tags are read inside and
                    // any failure there falls to the outer catch.
                    if (image.Properties.ContainsKey(ExifTag.GPSLatitude) && image.Properties.ContainsKey(ExifTag.GPSLongitude))
                    {
                        //Get Position
                        var latrefobj = image.Properties[ExifTag.GPSLatitudeRef].Value;
                        var lonrefobj = image.Properties[ExifTag.GPSLongitudeRef].Value;
                        GPSLatitudeLongitude GPSLat = image.Properties[ExifTag.GPSLatitude] as GPSLatitudeLongitude;
                        GPSLatitudeLongitude GPSLon = image.Properties[ExifTag.GPSLongitude] as GPSLatitudeLongitude;
                        double lat = GPSLat.ToFloat();
                        // The reference sets the sign; e.g. 33.5 with South becomes -33.5, and any
                        // value other than North negates.
                        lat *= ((GPSLatitudeRef)latrefobj == GPSLatitudeRef.North ? 1 : -1);
                        double lon = GPSLon.ToFloat();
                        // Same rule for longitude: anything other than East makes the value
                        // negative.
                        lon *= ((GPSLongitudeRef)lonrefobj == GPSLongitudeRef.East ? 1 : -1);

                        PointLatLng pos = new PointLatLng(lat, lon);

                        GMapMarker placemarker = new GMapMarker(pos);
                        Markers.BasicMarker basicMarker = new Markers.BasicMarker(placemarker, this);

                        // Clicking the pin selects the list entry with this file's path; Photos is
                        // looked up at click time, so it finds the entry in the sorted collection
                        // built after this loop.
                        basicMarker.MouseLeftButtonUp += (object sender, MouseButtonEventArgs e) => { PhotoList.SelectedItem = Photos.Where(x => x.Filename == imagepath).FirstOrDefault(); };

                        placemarker.Shape = basicMarker;
                        // Moves the shape 15 px left and 40 px up relative to the coordinate's
                        // screen point.
                        placemarker.Offset = new System.Windows.Point(-15, -40);
                        // Unselected markers sit at ZIndex 0; SetSelect lifts the selected one to
                        // int.MaxValue.
                        placemarker.ZIndex = 0;
                        MainMap.Markers.Add(placemarker);
                        _photos.Add(new Photo(imagepath, true, placemarker, curTime));
                        hasGeo = true;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error Parsing Image " + imagepath + ": " + ex.Message);
                }

                // Reached with hasGeo false when the tags were missing or reading failed; Marker
                // stays null for these photos.
                if (!hasGeo)
                    _photos.Add(new Photo(imagepath, false, null, curTime));
            }
            //Sort _photos by date
            _photos = new ObservableCollection<Photo>(_photos.OrderBy(photo => photo.DateTaken));
        }

        /// <summary>
        /// A right-click refits the map to the markers.
        /// </summary>
        private void MainMap_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                this.MainMap.ZoomAndCenterMarkers(null);
            }
        }

        //Manages the icon when it is selected--only 1 can be selected at any given time
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected entry is scrolled into view.
            if(e.AddedItems.Count > 0)
                PhotoList.ScrollIntoView(e.AddedItems[0]);

            // Removed items are cleared before added ones are set, so a marker that is in both
            // lists ends up selected.
            foreach (var item in e.RemovedItems)
            {
                SetSelect(item, false);
            }
            foreach (var item in e.AddedItems)
            {
                SetSelect(item, true);
            }

            // The map is refitted after every selection change.
            this.MainMap.ZoomAndCenterMarkers(int.MaxValue);
        }

        //Sets whether the associated marker of an item is selected
        private void SetSelect(object item, bool set)
        {
            // Photos without geo data have a null Marker, so they return before it is touched.
            Photo photo = (Photo)item;
            if (!photo.HasGeoData)
                return;
            ((Markers.BasicMarker)photo.Marker.Shape).Selected = set;
            // The selected pin is drawn above all others; deselected pins return to 0, matching
            // GrabFiles.
            if (set)
                photo.Marker.ZIndex = int.MaxValue;
            else
                photo.Marker.ZIndex = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Tag strings must match a case exactly; any other tag leaves the map as it is. Terrain is
        /// capped at zoom 15, the other views at 21.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count > 0)
            {
                var tag = (string)((ComboBoxItem)e.AddedItems[0]).Tag;
                switch(tag)
                {
                    case "GoogleMap":
                        this.MainMap.MapProvider = GMapProviders.GoogleMap;
                        this.MainMap.MaxZoom = 21;
                        break;
                    case "GoogleHybridMap":
                        this.MainMap.MapProvider = GMapProviders.GoogleHybridMap;
                        this.MainMap.MaxZoom = 21;
                        break;
                    case "GoogleSatelliteMap":
                        this.MainMap.MapProvider = GMapProviders.GoogleSatelliteMap;
                        this.MainMap.MaxZoom = 21;
                        break;
                    case "GoogleTerrainMap":
                        this.MainMap.MapProvider = GMapProviders.GoogleTerrainMap;
                        this.MainMap.MaxZoom = 15;
                        break;
                }
            }
        }

        //Try to invoke an action without throwing if the Dispatcher fails
        private void TryInvoke(System.Windows.Forms.MethodInvoker action)
        {
            // Only failures while queueing are swallowed; the action itself runs later, outside
            // this try.
            try
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, action);
            }
            catch { }
        }

        //Open file on double-click
        private void PhotoList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Process.Start on the path opens the file with whatever program is associated with
            // it.
            if (sender is ListBoxItem && ((ListBoxItem)sender).Content is Photo) //Ensures that not just any listboxitem can be clicked. Must also have a photo.
                System.Diagnostics.Process.Start(((Photo)((ListBoxItem)sender).Content).Filename);
        }

        //Checks if uri gets a response with status code 200
        private bool OnlineAvailable(Uri uri)
        {
            try
            {
                // Any exception, such as no network, a timeout or an error status that GetResponse
                // throws on, makes the result false.
                using (var response = (System.Net.HttpWebResponse)System.Net.WebRequest.Create(uri).GetResponse())
                {
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
            catch
            {
                return false;
            }
        }

        //Check for updates automatically upon loading the window
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after the constructor has registered the update information with
            // SetInformation.
            UpdateManager.UpdateFetcher.FetchUpdates();
        }

        //Filter out photos without geotags
        private void ShowGeoOnly_Checked(object sender, RoutedEventArgs e)
        {
            // Applies only to the default view of the current collection; a collection built later
            // by GrabFiles has a fresh view, which is why UpdateFiles calls this again.
            CollectionViewSource.GetDefaultView(Photos).Filter = p => ((Photo)p).HasGeoData;
        }

        //Undo filter
        private void ShowGeoOnly_Unchecked(object sender, RoutedEventArgs e)
        {
            // A filter that accepts every item shows the full list again.
            CollectionViewSource.GetDefaultView(Photos).Filter = p => true;
        }

        //Activate directory input
        private void LoadButton_Click(object sender, RoutedEventArgs e)
        {
            // Folder selection, loading and map refit all happen in UpdateFiles.
            UpdateFiles();
        }
    }
}
