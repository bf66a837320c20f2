// Stand-in for Android.Gms.Maps and .Model (Google Play services maps for Mono.Android): a map
// fragment hands over, at once, its map, which draws nothing but keeps the markers and lines put on
// it until they are removed; the camera does not move; the host clicks an info window by the
// marker's title (ClickInfoWindow).
namespace Android.Gms.Maps
{
    using System;
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapFragment : Android.App.Fragment
    {
        public static MapFragment NewInstance()
        {
            return new MapFragment();
        }

        public GoogleMap Map { get; } = new GoogleMap();

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            callback.OnMapReady(Map);
        }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        internal GoogleMap()
        {
        }

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public System.Collections.Generic.List<Marker> Markers { get; } = new System.Collections.Generic.List<Marker>();

        public System.Collections.Generic.List<Polyline> Polylines { get; } = new System.Collections.Generic.List<Polyline>();

        public bool MyLocationEnabled { get; set; }

        public void MoveCamera(CameraUpdate update)
        {
        }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options.Title, this);
            Markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var line = new Polyline(options.Points, this);
            Polylines.Add(line);
            return line;
        }

        /// <summary>The user taps the info window of the marker with this title.</summary>
        public void ClickInfoWindow(string title)
        {
            InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(Markers.Find(m => m.Title == title)));
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker)
            {
                Marker = marker;
            }

            public Marker Marker { get; private set; }
        }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate()
        {
        }
    }

    public static class CameraUpdateFactory
    {
        /// <summary>
        /// Ignores both arguments, where Google Maps builds a move to that point and zoom.
        /// </summary>
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate();
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        private readonly Android.Gms.Maps.GoogleMap map;

        internal Marker(string title, Android.Gms.Maps.GoogleMap map)
        {
            Title = title;
            this.map = map;
        }

        public string Title { get; private set; }

        /// <summary>
        /// Ignores the icon, where Google Maps replaces the marker's image.
        /// </summary>
        public void SetIcon(BitmapDescriptor icon)
        {
        }

        public void Remove()
        {
            map.Markers.Remove(this);
        }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public string Title { get; private set; }

        /// <summary>
        /// Drops the position, so a marker here has only its title; Google Maps places the marker
        /// at it.
        /// </summary>
        public MarkerOptions SetPosition(LatLng latlng)
        {
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    public sealed class Polyline : Java.Lang.Object
    {
        private readonly Android.Gms.Maps.GoogleMap map;

        internal Polyline(int points, Android.Gms.Maps.GoogleMap map)
        {
            Points = points;
            this.map = map;
        }

        public int Points { get; private set; }

        public void Remove()
        {
            map.Polylines.Remove(this);
        }
    }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        public PolylineOptions InvokeWidth(float width)
        {
            return this;
        }

        public PolylineOptions InvokeColor(int color)
        {
            return this;
        }

        public int Points { get; private set; }

        /// <summary>
        /// Only counts the points and drops their coordinates, so Polyline.Points is a number where
        /// Google Maps keeps the list.
        /// </summary>
        public PolylineOptions Add(params LatLng[] points)
        {
            Points += points.Length;
            return this;
        }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor()
        {
        }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>
        /// The resource id is ignored, where Google Maps loads that drawable.
        /// </summary>
        public static BitmapDescriptor FromResource(int resourceId)
        {
            return new BitmapDescriptor();
        }
    }
}
