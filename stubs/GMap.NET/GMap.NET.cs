// Plain stand-in for the GMap.NET map control, which no registry here serves: only the members
// that PinPics calls. It draws no map tiles and downloads nothing.
namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) : this()
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; private set; }

        public double Lng { get; private set; }
    }

    public enum AccessMode
    {
        ServerAndCache,
        CacheOnly
    }

    /// <summary>
    /// What a map's Manager holds: where its tiles may come from.
    /// </summary>
    public class GMaps
    {
        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    public class GMapProvider
    {
        public GMapProvider(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider GoogleMap = new GMapProvider("GoogleMap");
        public static readonly GMapProvider GoogleHybridMap = new GMapProvider("GoogleHybridMap");
        public static readonly GMapProvider GoogleSatelliteMap = new GMapProvider("GoogleSatelliteMap");
        public static readonly GMapProvider GoogleTerrainMap = new GMapProvider("GoogleTerrainMap");
    }
}
