/*
 * Shows a map fragment with route lines, point-of-interest markers and friend markers, each kind
 * switched on and off by image buttons whose alpha, 1 or 0.4, marks the state. OnCreateView
 * inflates the bound layout and wires the eight buttons to one click handler. OnResume starts a
 * delayed setup that adds a MapFragment; once the map is ready, SetupMap centres the camera, draws
 * everything and registers model callbacks that redraw on the UI thread. Each Draw method removes
 * its previous map objects and rebuilds them from the model and the visible sets, and does nothing
 * while the map or model is missing. OnDestroy removes the map fragment and clears both
 * references.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Java.Lang;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// A single OnClick serves all eight toggle buttons and picks the action by the view's id.
    /// </summary>
    public class RouteOverviewView : MvxFragment, View.IOnClickListener
    {
        RouteOverviewViewModel _model;
        private MapFragment _mapFragment;
        private GoogleMap _map;
        /// <summary>
        /// Camera centre at setup, and the position given to friends who have no known location.
        /// </summary>
        private static readonly LatLng Nijmegen = new LatLng(51.84, 5.86);

        ImageView T30Button;
        ImageView T40Button;
        ImageView T50Button;
        ImageView M40Button;

        ImageView Water;
        ImageView Medical;
        ImageView Toilet;
        ImageView Friends;

        private bool _visibleFriends = false;

        private Color _color30kmRoute = Color.Blue;
        private Color _color40kmRoute = Color.Black;
        private Color _color50kmRoute = Color.Red;
        private Color _colorMilitary40kmRoute = Color.DarkGreen;

        /// <summary>
        /// Route types currently drawn; it starts empty, so no route shows until its button is
        /// tapped.
        /// </summary>
        private List<ERouteType> _visibleRoutes = new List<ERouteType>();
        
        /// <summary>
        /// Polylines added by DrawRoutes; each redraw calls Remove on these before drawing again.
        /// </summary>
        private List<Polyline> _polylines = new List<Polyline>();

        /// <summary>
        /// POI types currently drawn; like the routes, none are shown at start.
        /// </summary>
        private List<EPoiType> _visiblePois = new List<EPoiType>();
        
        /// <summary>
        /// Pairs each POI marker on the map with its data; replaced by a new list on every DrawPois
        /// call.
        /// </summary>
        private List<PoiMarker> _poiMarkerList = new List<PoiMarker>();

        /// <summary>
        /// Pairs each friend marker with its friend; the info window handler searches it by marker
        /// title.
        /// </summary>
        private List<FriendMarker> _friendMarkerList = new List<FriendMarker>();

        internal class PoiMarker
        {
            public Poi DataOfPoi { get; set; }
            public Marker MarkerOfPoi { get; set; }
        }
        internal class FriendMarker
        {
            public Friend DataOfFriend { get; set; }
            public Marker MarkerOfFriend { get; set; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is not used; BindingInflate inflates the layout with MvvmCross
            // bindings against this fragment's view model.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var viewSource = this.BindingInflate(Resource.Layout.routeOverview, null);
            
            // If the view model is of another type, _model stays null and SetupMap and every Draw
            // method do nothing.
            _model = this.ViewModel as RouteOverviewViewModel;
            
            T30Button = viewSource.FindViewById<ImageView>(Resource.Id.toggle30KmRouteButton);
            T40Button = viewSource.FindViewById<ImageView>(Resource.Id.toggle40KmRouteButton);
            T50Button = viewSource.FindViewById<ImageView>(Resource.Id.toggle50KmRouteButton);
            M40Button = viewSource.FindViewById<ImageView>(Resource.Id.toggleMilitary40KmRouteButton);

            T30Button.SetOnClickListener(this);
            T40Button.SetOnClickListener(this);
            T50Button.SetOnClickListener(this);
            M40Button.SetOnClickListener(this);

            Water = viewSource.FindViewById<ImageView>(Resource.Id.toggleWaterButton);
            Medical = viewSource.FindViewById<ImageView>(Resource.Id.toggleMedicInfoButton);
            Toilet = viewSource.FindViewById<ImageView>(Resource.Id.toggleToiletButton);
            Friends = viewSource.FindViewById<ImageView>(Resource.Id.toggleFriendsButton);

            Water.SetOnClickListener(this);
            Medical.SetOnClickListener(this);
            Toilet.SetOnClickListener(this);
            Friends.SetOnClickListener(this);

            return viewSource;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Not awaited, so OnResume returns before the map exists. Only a resume without a
            // MapFragment adds one.
            SetupMapIfNeeded();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            DestroyMap();
        }

        private async Task SetupMapIfNeeded()
        {
            // Waits 200 ms before the check below, so the map fragment is added after OnResume has
            // already returned.
            await Task.Delay(200);

            if (_mapFragment != null)
            {
                return;
            }

            // _mapFragment is set whether or not the transaction below runs, so any later resume
            // returns early at the check above.
            _mapFragment = MapFragment.NewInstance();
            if (this.Activity != null && this.Activity.FragmentManager != null)
            {
                var fragmentTransaction = this.Activity.FragmentManager.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.map_container, _mapFragment);
                fragmentTransaction.Commit();
            }


            if (_mapFragment != null)
            {
                var mapReadyCallback = new NorvevexOnMapReady();
                // _map is assigned only here, once the map is ready; SetupMap then draws.
                mapReadyCallback.MapReady += (sender, args) =>
                {
                    _map = mapReadyCallback.Map;
                    SetupMap();
                };

                _mapFragment.GetMapAsync(mapReadyCallback);
            }
        }

        private void DestroyMap()
        {
            // The fragment may go before its map fragment was added, or after the activity saved
            // its state (a rotation or a finish), when only a commit that allows the state loss
            // is taken.
            if (_mapFragment != null)
            {
                var fragmentTransaction = base.Activity.FragmentManager.BeginTransaction();
                fragmentTransaction.Remove(_mapFragment);
                fragmentTransaction.CommitAllowingStateLoss();
            }
            // With both cleared, OnClick ignores taps, the Draw methods return early, and the next
            // SetupMapIfNeeded builds a new map fragment.
            _mapFragment = null;
            _map = null;
        }


        private void SetupMap()
        {
            if (_map != null && _model != null)
            {
                // Zoom level 11 centred on the fixed default point.
                _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(Nijmegen, 11));

                _map.MyLocationEnabled = true;

                // POI markers are titled with their type name in DrawPois, so a tap on an info
                // window titled "Water", "Medic" or "Toilet" does nothing. Any other title is
                // matched against friend markers, which are titled with nicknames, and the first
                // match's friend is passed to FriendDetailCommand.
                _map.InfoWindowClick += (sender, e) =>
                {
                    var marker = e.Marker;

                    if (marker.Title == EPoiType.Toilet.ToString())
                        return; // Click on icon only, no further action

                    if (marker.Title == EPoiType.Medic.ToString())
                        return; // Click on icon only, no further action
                    if (marker.Title == EPoiType.Water.ToString())
                        return; // Click on icon only, no further action

                    var friend = _friendMarkerList.Find(x => x.MarkerOfFriend.Title == marker.Title).DataOfFriend;
                    _model.FriendDetailCommand.Execute(friend);
                };

                // POI types already in the visible set get a full-alpha button here; route buttons
                // are set in DrawRoutes and the friends button in DrawFriends.
                foreach (var poiType in _visiblePois)
                {
                    switch (poiType)
                    {
                        case EPoiType.Medic:
                            this.Medical.Alpha = 1;
                            break;
                        case EPoiType.Toilet:
                            this.Toilet.Alpha = 1;
                            break;
                        case EPoiType.Water:
                            this.Water.Alpha = 1;
                            break;
                    }
                }

                // The initial draw runs before the callbacks are registered, so it shows the
                // model's current collections.
                DrawRoutes();
                DrawFriends();
                DrawPois();

                // Route and friend updates arrive off the UI thread; the map redraws on it.
                var activity = this.Activity;
                // Each route update redraws both routes and POIs from the model's collections.
                _model.RoutesUpdatedAsyncCallback = routes => activity.RunOnUiThread(() => { DrawRoutes(); DrawPois(); });
                _model.FriendUpdateAsyncCallback = () => activity.RunOnUiThread(DrawFriends);
            }
        }

        public void OnClick(View v)
        {
            // Taps before the map is ready change neither the visible sets nor the button alpha.
            if (this._map == null) return;

            switch (v.Id)
            {
                case Resource.Id.toggle30KmRouteButton:
                    ToggleRoute(v, ERouteType.T30);
                    break;
                case Resource.Id.toggle40KmRouteButton:
                    ToggleRoute(v, ERouteType.T40);
                    break;
                case Resource.Id.toggle50KmRouteButton:
                    ToggleRoute(v, ERouteType.T50);
                    break;
                case Resource.Id.toggleMilitary40KmRouteButton:
                    ToggleRoute(v, ERouteType.M40);
                    break;

                case Resource.Id.toggleWaterButton:
                    TogglePoi(v, EPoiType.Water);
                    break;
                case Resource.Id.toggleMedicInfoButton:
                    TogglePoi(v, EPoiType.Medic);
                    break;
                case Resource.Id.toggleToiletButton:
                    TogglePoi(v, EPoiType.Toilet);
                    break;
                case Resource.Id.toggleFriendsButton:
                    ToggleFriends(v);
                    break;
            }

        }

        /// <summary>
        /// Flips the type's membership, flips the button's alpha, then redraws all POIs. Membership
        /// and alpha change independently, so they match only while the button's alpha started in
        /// step with the set.
        /// </summary>
        private void TogglePoi(View v, EPoiType type)
        {
            if (_visiblePois.Contains(type))
            {
                _visiblePois.Remove(type);
                ToggleAlpha(v);
            }
            else
            {
                _visiblePois.Add(type);
                ToggleAlpha(v);
            }

            DrawPois();

        }

        /// <summary>
        /// Same pattern as TogglePoi, for the single friends flag.
        /// </summary>
        private void ToggleFriends(View v)
        {
            if (_visibleFriends)
            {
                _visibleFriends = false;
                ToggleAlpha(v);
            }
            else
            {
                _visibleFriends = true;
                ToggleAlpha(v);
            }
            DrawFriends();
        }

        /// <summary>
        /// Adds or removes the route type, flips the button's alpha and redraws every visible
        /// route.
        /// </summary>
        private void ToggleRoute(View v, ERouteType type)
        {
            if (_visibleRoutes.Contains(type))
            {
                _visibleRoutes.Remove(type);
            }
            else
            {
                _visibleRoutes.Add(type);
            }

            ToggleAlpha(v);
            DrawRoutes();
        }

        /// <summary>
        /// Any alpha other than exactly 1 becomes 1, and 1 becomes 0.4; for example 0.4 goes to 1
        /// and 1 goes back to 0.4.
        /// </summary>
        private void ToggleAlpha(View v)
        {
            if (v.Alpha != 1)
            {
                v.Alpha = 1;
            }
            else
            {
                v.Alpha = 0.4f;
            }
        }


        /// <summary>
        /// Removes every existing friend marker and starts a new list; when friends are hidden the
        /// list stays empty, so no friend marker remains on the map.
        /// </summary>
        private void DrawFriends()
        {
            if (_map == null || _model == null)
                return;

            foreach (var e in _friendMarkerList)
            {
                e.MarkerOfFriend.Remove();   
            }

            _friendMarkerList = new List<FriendMarker>();

            if (_visibleFriends)
            {
                // Puts the friends button at full alpha whenever friends are drawn.
                this.Friends.Alpha = 1;

                foreach (var friend in _model.FriendObservables)
                {
                    var markerOptions = new MarkerOptions();
                    if (friend.LastParticipantLocation != null)
                    {
                        markerOptions.SetPosition(new LatLng(friend.LastParticipantLocation.Lat, friend.LastParticipantLocation.Lng));
                    }
                    else
                    {
                        // A friend with no last location is placed at the default centre.
                        markerOptions.SetPosition(Nijmegen);    
                    }
                    
                    // The nickname is the title the info window handler looks up; when two friends
                    // share a nickname, the first one found is used.
                    markerOptions.SetTitle(friend.Nickname);

                    var marker = _map.AddMarker(markerOptions);
                    // A route type not listed here keeps the map's default marker icon.
                    switch (friend.RouteType)
                    {
                        case ERouteType.M40:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconFriendMilitair));
                            break;
                        case ERouteType.T30:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconFriend30km));
                            break;
                        case ERouteType.T40:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconFriend40km));
                            break;
                        case ERouteType.T50:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconFriend50km));
                            break;
                    }
                    
                    _friendMarkerList.Add(new FriendMarker() { DataOfFriend = friend, MarkerOfFriend = marker});
                }
            }
        }

        /// <summary>
        /// Rebuilds the POI markers: each POI whose type is in the visible set gets a marker titled
        /// with its type name and an icon for that type.
        /// </summary>
        private void DrawPois()
        {
            if (_map == null || _model == null)
                return;

            //deleteOldPois
            foreach (var e in _poiMarkerList)
            {
                e.MarkerOfPoi.Remove();
            }

            _poiMarkerList = new List<PoiMarker>();

            foreach (var poi in _model.PoiObservables)
            {

                if (_visiblePois.Contains(poi.PoiType))
                {
                    var markerOptions = new MarkerOptions();
                    markerOptions.SetPosition(new LatLng(poi.Coordinates.Lat, poi.Coordinates.Lng));
                    markerOptions.SetTitle(poi.PoiType.ToString());

                    var marker = _map.AddMarker(markerOptions);
                    switch (poi.PoiType)
                    {

                        case EPoiType.Medic:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconMedical));
                            break;
                        case EPoiType.Toilet:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconToilet));
                            break;
                        case EPoiType.Water:
                            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.MapIconWater));
                            break;

                    }

                    _poiMarkerList.Add(new PoiMarker(){ DataOfPoi = poi, MarkerOfPoi = marker });

                }
            }
        }

        /// <summary>
        /// Removes the drawn polylines, then adds one polyline per visible route in the model. Each
        /// drawn route also puts its button at full alpha, so the button matches the drawn line.
        /// </summary>
        private void DrawRoutes()
        {
            if (_map == null || _model == null)
                return;

            //deleteOldRoutes
            foreach (var e in _polylines)
            {
                e.Remove();
            }

            foreach (var route in _model.RouteObservables)
            {


                if (_visibleRoutes.Contains(route.RouteType))
                {

                    var polyLineOptions = new PolylineOptions();
                    // Every route is drawn five units wide; only the colour differs by type.
                    polyLineOptions.InvokeWidth(5);

                    switch (route.RouteType)
                    {
                        case ERouteType.T30:
                            polyLineOptions.InvokeColor(_color30kmRoute);
                            this.T30Button.Alpha = 1;
                            break;
                        case ERouteType.T40:
                            polyLineOptions.InvokeColor(_color40kmRoute);
                            this.T40Button.Alpha = 1;
                            break;
                        case ERouteType.T50:
                            polyLineOptions.InvokeColor(_color50kmRoute);
                            this.T50Button.Alpha = 1;
                            break;
                        case ERouteType.M40:
                            polyLineOptions.InvokeColor(_colorMilitary40kmRoute);
                            this.M40Button.Alpha = 1;
                            break;
                        default:
                            break;
                    }

                    // Points are added in list order, so the line joins consecutive coordinates.
                    for (int i = 0; i < route.Coordinates.Count; i++)
                    {
                        polyLineOptions.Add(new LatLng(route.Coordinates[i].Lat, route.Coordinates[i].Lng));
                    }

                    _polylines.Add(_map.AddPolyline(polyLineOptions));

                }
            }
        }

        /// <summary>
        /// Turns the Java map-ready callback into a .NET event; it extends Java.Lang.Object so that
        /// Android can call it.
        /// </summary>
        private class NorvevexOnMapReady : Java.Lang.Object, IOnMapReadyCallback
        {
            public GoogleMap Map { get; private set; }

            public event EventHandler MapReady;

            public void OnMapReady(GoogleMap googleMap)
            {
                Map = googleMap;

                // fire event
                var handler = MapReady;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}
