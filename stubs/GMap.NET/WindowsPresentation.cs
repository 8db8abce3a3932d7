// Plain stand-in for the GMap.NET map control, which no registry here serves: only the members
// that PinPics calls. It draws no map tiles and downloads nothing; it places each marker's Shape
// at the marker's position, projected at the current zoom around the map's centre and moved by
// the marker's Offset.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        private UIElement _shape;
        private int _zIndex;

        public GMapMarker(PointLatLng position)
        {
            Position = position;
        }

        public PointLatLng Position { get; private set; }

        /// <summary>
        /// Moves the Shape's top left corner away from the position, in pixels.
        /// </summary>
        public Point Offset { get; set; }

        public UIElement Shape
        {
            get { return _shape; }
            set
            {
                _shape = value;
                ZIndex = _zIndex;
            }
        }

        /// <summary>
        /// A marker with a higher ZIndex is drawn over the others.
        /// </summary>
        public int ZIndex
        {
            get { return _zIndex; }
            set
            {
                _zIndex = value;
                if (_shape != null)
                    Panel.SetZIndex(_shape, value);
            }
        }
    }

    public class GMapControl : Canvas
    {
        public static readonly DependencyProperty MinZoomProperty = DependencyProperty.Register("MinZoom", typeof(int), typeof(GMapControl), new PropertyMetadata(0, ZoomLimitChanged));

        public static readonly DependencyProperty MaxZoomProperty = DependencyProperty.Register("MaxZoom", typeof(int), typeof(GMapControl), new PropertyMetadata(21, ZoomLimitChanged));

        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(GMapControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange, null, CoerceZoom));

        // The centre in projected coordinates, from 0 to 1 across and down the whole world.
        private Point _center = new Point(0.5, 0.5);

        public GMapControl()
        {
            Markers = new ObservableCollection<GMapMarker>();
            Markers.CollectionChanged += Markers_CollectionChanged;
            Manager = new GMaps();
            // A background makes the empty map take mouse clicks; the markers stay inside it.
            Background = Brushes.Transparent;
            ClipToBounds = true;
        }

        public int MinZoom
        {
            get { return (int)GetValue(MinZoomProperty); }
            set { SetValue(MinZoomProperty, value); }
        }

        public int MaxZoom
        {
            get { return (int)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }

        /// <summary>
        /// Kept between MinZoom and MaxZoom.
        /// </summary>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public ObservableCollection<GMapMarker> Markers { get; private set; }

        public GMaps Manager { get; private set; }

        public GMapProvider MapProvider { get; set; }

        public MouseButton DragButton { get; set; }

        public bool ShowCenter { get; set; }

        /// <summary>
        /// Centres the map on the markers with this ZIndex, or on all markers when it is null, at the
        /// largest whole zoom at which they all fit. Returns false, changing nothing, when there are
        /// none.
        /// </summary>
        public bool ZoomAndCenterMarkers(int? zIndex)
        {
            var points = Markers.Where(m => zIndex == null || m.ZIndex == zIndex).Select(m => Project(m.Position)).ToList();
            if (points.Count == 0)
                return false;

            double left = points.Min(p => p.X), right = points.Max(p => p.X);
            double top = points.Min(p => p.Y), bottom = points.Max(p => p.Y);
            _center = new Point((left + right) / 2, (top + bottom) / 2);

            int zoom = MaxZoom;
            while (zoom > MinZoom && ((right - left) * Scale(zoom) > ActualWidth || (bottom - top) * Scale(zoom) > ActualHeight))
                zoom--;
            Zoom = zoom;
            InvalidateArrange();
            return true;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double scale = Scale(Zoom);
            foreach (var marker in Markers)
            {
                Point p = Project(marker.Position);
                var topLeft = new Point((p.X - _center.X) * scale + arrangeSize.Width / 2 + marker.Offset.X,
                    (p.Y - _center.Y) * scale + arrangeSize.Height / 2 + marker.Offset.Y);
                marker.Shape.Arrange(new Rect(topLeft, marker.Shape.DesiredSize));
            }
            return arrangeSize;
        }

        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                Children.Clear();
            if (e.OldItems != null)
                foreach (GMapMarker marker in e.OldItems)
                    Children.Remove(marker.Shape);
            if (e.NewItems != null)
                foreach (GMapMarker marker in e.NewItems)
                    Children.Add(marker.Shape);
        }

        private static void ZoomLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ZoomProperty);
        }

        private static object CoerceZoom(DependencyObject d, object value)
        {
            var map = (GMapControl)d;
            return Math.Max(map.MinZoom, Math.Min(map.MaxZoom, (double)value));
        }

        // Pixels across the whole world at a zoom.
        private static double Scale(double zoom)
        {
            return 256 * Math.Pow(2, zoom);
        }

        // Web Mercator, from 0 to 1 across and down the whole world.
        private static Point Project(PointLatLng position)
        {
            double sinLat = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, position.Lat)) * Math.PI / 180);
            return new Point((position.Lng + 180) / 360, 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI));
        }
    }
}
