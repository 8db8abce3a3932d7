// Replacement for the ExifLibrary package, which no registry here serves: only the members that
// PinPics calls, reading each file through the MetadataExtractor package.
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLibrary
{
    /// <summary>
    /// Holds only the five tags that FromFile reads, unlike ExifLibrary's ExifTag, which names many
    /// more.
    /// </summary>
    public enum ExifTag
    {
        DateTimeDigitized,
        GPSLatitude,
        GPSLongitude,
        GPSLatitudeRef,
        GPSLongitudeRef
    }

    public enum GPSLatitudeRef
    {
        North,
        South
    }

    public enum GPSLongitudeRef
    {
        East,
        West
    }

    public class ExifProperty
    {
        public ExifProperty(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class ExifDateTime : ExifProperty
    {
        public ExifDateTime(DateTime value) : base(value)
        {
        }

        public new DateTime Value
        {
            get { return (DateTime)base.Value; }
        }
    }

    /// <summary>
    /// A GPS coordinate as the file stores it: degrees, minutes and seconds, without its sign.
    /// </summary>
    public class GPSLatitudeLongitude : ExifProperty
    {
        internal GPSLatitudeLongitude(Rational[] degreesMinutesSeconds) : base(degreesMinutesSeconds)
        {
        }

        public float ToFloat()
        {
            var parts = (Rational[])Value;
            return (float)(parts[0].ToDouble() + parts[1].ToDouble() / 60 + parts[2].ToDouble() / 3600);
        }
    }

    public class ImageFile
    {
        /// <summary>
        /// A plain dictionary keyed by tag, where ExifLibrary uses its own property collection
        /// type.
        /// </summary>
        private readonly Dictionary<ExifTag, ExifProperty> _properties = new Dictionary<ExifTag, ExifProperty>();

        /// <summary>
        /// Holds only the tags that the file has, each readable.
        /// </summary>
        public Dictionary<ExifTag, ExifProperty> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Throws when the file is not an image that MetadataExtractor can read.
        /// </summary>
        public static ImageFile FromFile(string path)
        {
            var directories = ImageMetadataReader.ReadMetadata(path);
            var image = new ImageFile();

            var exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            DateTime digitized;
            if (exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeDigitized, out digitized))
                image.Properties.Add(ExifTag.DateTimeDigitized, new ExifDateTime(digitized));

            var gps = directories.OfType<GpsDirectory>().FirstOrDefault();
            if (gps == null)
                return image;

            var latitude = gps.GetRationalArray(GpsDirectory.TagLatitude);
            if (latitude != null && latitude.Length == 3)
                image.Properties.Add(ExifTag.GPSLatitude, new GPSLatitudeLongitude(latitude));
            var longitude = gps.GetRationalArray(GpsDirectory.TagLongitude);
            if (longitude != null && longitude.Length == 3)
                image.Properties.Add(ExifTag.GPSLongitude, new GPSLatitudeLongitude(longitude));

            var latitudeRef = gps.GetString(GpsDirectory.TagLatitudeRef);
            if (latitudeRef != null)
                image.Properties.Add(ExifTag.GPSLatitudeRef, new ExifProperty(latitudeRef.Trim() == "S" ? GPSLatitudeRef.South : GPSLatitudeRef.North));
            var longitudeRef = gps.GetString(GpsDirectory.TagLongitudeRef);
            if (longitudeRef != null)
                image.Properties.Add(ExifTag.GPSLongitudeRef, new ExifProperty(longitudeRef.Trim() == "W" ? GPSLongitudeRef.West : GPSLongitudeRef.East));

            return image;
        }
    }
}
