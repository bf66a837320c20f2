// Stand-in for Android.Gms.Maps and .Model (Google Play services maps for Mono.Android): a map
// fragment hands over, at once, a map that draws nothing; markers and lines are made and dropped,
// the camera does not move and no info window is ever clicked.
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

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            callback.OnMapReady(new GoogleMap());
        }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        internal GoogleMap()
        {
        }

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick
        {
            add { }
            remove { }
        }

        public bool MyLocationEnabled { get; set; }

        public void MoveCamera(CameraUpdate update)
        {
        }

        public Marker AddMarker(MarkerOptions options)
        {
            return new Marker(options.Title);
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            return new Polyline();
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
        internal Marker(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }

        public void SetIcon(BitmapDescriptor icon)
        {
        }

        public void Remove()
        {
        }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public string Title { get; private set; }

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
        internal Polyline()
        {
        }

        public void Remove()
        {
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

        public PolylineOptions Add(params LatLng[] points)
        {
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
        public static BitmapDescriptor FromResource(int resourceId)
        {
            return new BitmapDescriptor();
        }
    }
}
