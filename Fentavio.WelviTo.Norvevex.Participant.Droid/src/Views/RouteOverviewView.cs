/*
 * Displays a map with walking routes, points of interest and friends' positions, each group
 * switched on and off by its own image button. The map lives in a child MapFragment that is added
 * on resume and removed on destroy. OnMapReady hands back the GoogleMap, which the click handler
 * and every draw method need. The three visibility sets record what is switched on, and each Draw
 * method removes its old map objects and redraws from that set. A dimmed button (alpha 0.4) means
 * its layer is off and full alpha means it is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;

using Cirrious.MvvmCross.Binding.BindingContext;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Android.Gms.Maps.Model;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using Route = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Route;




namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    /// <summary>
    /// Fragment that provides the route overview
    /// Shown in the middle of the screen when the hamburger is selected
    /// </summary>
	public class RouteOverviewView : MvxFragment, View.IOnClickListener, IOnMapReadyCallback
    {
        /// <summary>
        /// Cast once in OnCreateView; supplies the routes, POIs, friends, the participant's own
        /// route type and the friend detail command.
        /// </summary>
        private RouteOverviewViewModel _model;

        /// <summary>
        /// Null until OnMapReady runs and again after DestroyMap; the click handler and every Draw
        /// method return early while it is null.
        /// </summary>
        private GoogleMap _map;
        /// <summary>
        /// Child fragment that hosts the map; it is created in SetupMapIfNeeded and removed in
        /// DestroyMap.
        /// </summary>
        private MapFragment _mapFragment;
        
        /// <summary>
        /// Route toggle buttons; their alpha shows whether the matching route is drawn.
        /// </summary>
        private ImageView T30Button;
        private ImageView T40Button;
        private ImageView T50Button;
        private ImageView M40Button;
        
        /// <summary>
        /// Toggle buttons for the three POI types, which map to EPoiType by the switch in OnClick.
        /// </summary>
        private ImageView Water;
        private ImageView Medical;
        private ImageView Toilet;
        
        /// <summary>
        /// Friends toggles the friend markers, and MyRoute shows only the participant's own route.
        /// </summary>
        private ImageView Friends;
        private RelativeLayout MyRoute;
        
        /// <summary>
        /// Line colours for each route type, chosen in DrawRoutes.
        /// </summary>
        private Android.Graphics.Color _color30kmRoute = Android.Graphics.Color.Blue;
        private Android.Graphics.Color _color40kmRoute = Android.Graphics.Color.Black;
        private Android.Graphics.Color _color50kmRoute = Android.Graphics.Color.Red;
        private Android.Graphics.Color _colorMilitary40kmRoute = Android.Graphics.Color.DarkGreen;
        
        /// <summary>
        /// Route types the user has switched on; DrawRoutes draws only routes whose type is in this
        /// list.
        /// </summary>
        private List<ERouteType> _visibleRoutes = new List<ERouteType> ();
        /// <summary>
        /// Polylines added to the map, removed at the start of each DrawRoutes.
        /// </summary>
        private List<Polyline> _polylines = new List<Polyline>();
        
        /// <summary>
        /// Switched-on POI types, and the markers currently placed for them.
        /// </summary>
        private List<EPoiType> _visiblePois = new List<EPoiType>();
        private List<PoiMarker> _poiMarkerList = new List<PoiMarker>();
        
        /// <summary>
        /// Whether friend markers are shown; the list pairs each placed marker with its friend so
        /// an info window click can find the friend.
        /// </summary>
        private bool _visibleFriends = false;
        private List<FriendMarker> _friendMarkerList = new List<FriendMarker>();
        

        public RouteOverviewView()
        {
            
        }

        /// <summary>
        /// Called on creation of the view
        /// </summary>
        /// <param name="inflater">The layout inflation to be used</param>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            
            var viewInflate = this.BindingInflate(Resource.Layout.RouteOverviewView, null);
            // An as-cast, so a view model of another type leaves _model null.
            _model = ViewModel as RouteOverviewViewModel;
            
            //Find all the buttons and set up there onClickEvents
            T30Button = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonT30);
            T40Button = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonT40);
            T50Button = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonT50);
            M40Button = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonM40);
            
            // The fragment itself is the listener, so every button goes through OnClick and is
            // told apart by its view id.
            T30Button.SetOnClickListener(this);
            T40Button.SetOnClickListener(this);
            T50Button.SetOnClickListener(this);
            M40Button.SetOnClickListener(this);
            
            Water = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonWater);
            Medical = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonMedical);
            Toilet = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonToilet);
            
            Water.SetOnClickListener(this);
            Medical.SetOnClickListener(this);
            Toilet.SetOnClickListener(this);

            Friends = viewInflate.FindViewById<ImageView>(Resource.Id.imagebuttonFriends);
            MyRoute = viewInflate.FindViewById<RelativeLayout>(Resource.Id.route_layout);

            Friends.SetOnClickListener(this);
            MyRoute.SetOnClickListener(this);
            

            return viewInflate;
        }

        
        /// <summary>
        /// The map is set up on each resume, since DestroyMap drops the map fragment.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // Not awaited, so OnResume returns before the delay in SetupMapIfNeeded has passed.
            SetupMapIfNeeded();
            
        }
        
        /// <summary>
        /// Removes the map fragment and clears the map references after the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            DestroyMap();
        }
        
        
        /// <summary>
        /// The onClick event for all the available buttons in the view
        /// </summary>
        /// <param name="v">The button that was clicked</param>
        public void OnClick (View v) {

            // Clicks before the map is ready are ignored, so the button alpha and the visibility
            // lists stay unchanged until something can be drawn.
            if (_map == null) {
                return;
            }
            
            switch (v.Id) {

                case Resource.Id.imagebuttonT30:
                    ToggleRoute (v, ERouteType.T30);
                    break;
                case Resource.Id.imagebuttonT40:
                    ToggleRoute (v, ERouteType.T40);
                    break;
                case Resource.Id.imagebuttonT50:
                    ToggleRoute (v, ERouteType.T50);
                    break;
                case Resource.Id.imagebuttonM40:
                    ToggleRoute (v, ERouteType.M40);
                    break;

                //----------------------//

                case Resource.Id.imagebuttonWater:
                    TogglePoi (v, EPoiType.Water);
                    break;
                case Resource.Id.imagebuttonMedical:
                    TogglePoi (v, EPoiType.Medical);
                    break;
                case Resource.Id.imagebuttonToilet:
                    TogglePoi (v, EPoiType.Toilet);
                    break;

                //----------------------//

                case Resource.Id.imagebuttonFriends:
                    ToggleFriends (v);
                    break;
                    
                case Resource.Id.route_layout:
                    // The participant's own route type decides which route button is switched on.
                    ToggleMyRoute (v, _model.ParticipantObservable.RouteType);
                    break;

                default:
                    break;
            }
            
        }
        
        
        /// <summary>
        /// Leaves only the participant's route visible. Example: T40 and T50 shown and own route
        /// T30; DisableAll removes T40 and T50 and dims their buttons, then ToggleRoute adds T30,
        /// flips its button alpha and redraws.
        /// </summary>
        private void ToggleMyRoute (View v, ERouteType type)
        {
            // Clearing all routes first makes the following ToggleRoute always add the route, so a
            // second tap keeps it on rather than turning it off.
            DisableAll ();
            
            // A route type not listed here leaves every route switched off.
            switch (type) {
                case ERouteType.T30:
                    ToggleRoute (T30Button, type); 
                    break;
                case ERouteType.T40:
                    ToggleRoute (T40Button, type); 
                    break;
                case ERouteType.T50:
                    ToggleRoute (T50Button, type); 
                    break;
                case ERouteType.M40:
                    ToggleRoute (M40Button, type); 
                    break;
            }
        }
        
        /// <summary>
        /// Removes all four route types and dims the buttons of those that were visible, then
        /// redraws so no polylines remain.
        /// </summary>
        private void DisableAll ()
        {
            DisableRoute (T30Button, ERouteType.T30);
            DisableRoute (T40Button, ERouteType.T40);
            DisableRoute (T50Button, ERouteType.T50);
            DisableRoute (M40Button, ERouteType.M40);
            
            DrawRoutes ();
        }
        
        /// <summary>
        /// Only a visible route is removed and has its button flipped; a hidden one is left alone
        /// so its button keeps its dimmed alpha.
        /// </summary>
        private void DisableRoute (View v, ERouteType type)
        {
            if (_visibleRoutes.Contains (type)) {
                _visibleRoutes.Remove (type);
                ToggleAlpha (v);
            }
        }
        
        
        /// <summary>
        /// Adds or removes the POI type, flips the button's alpha either way, then rebuilds all POI
        /// markers.
        /// </summary>
        private void TogglePoi (View v, EPoiType type)
        {
            if (_visiblePois.Contains (type)) {
                _visiblePois.Remove (type);
                ToggleAlpha (v);
                
            } else {
                _visiblePois.Add (type);
                ToggleAlpha (v);
                
            }
            
            DrawPois ();
        }
        
        /// <summary>
        /// Flips the friends flag and the button alpha together, then rebuilds the friend markers.
        /// </summary>
        private void ToggleFriends (View v)
        {
            if (_visibleFriends) {
                _visibleFriends = false;
                ToggleAlpha (v);
            } else {
                _visibleFriends = true;
                ToggleAlpha (v);
            }
            
            DrawFriends ();
        }
        
        
        /// <summary>
        /// Flips one route type in or out of the visible set and redraws every route, not only the
        /// one changed.
        /// </summary>
        private void ToggleRoute (View v, ERouteType type)
        {
            
            if (_visibleRoutes.Contains (type)) {
                _visibleRoutes.Remove (type);
                
            } else {
                _visibleRoutes.Add (type);
            }
            
            ToggleAlpha (v);
            DrawRoutes ();
        }

        /// <summary>
        /// Any alpha other than 1 counts as off and becomes 1; exactly 1 becomes 0.4. Example: 0.4
        /// gives 1, and 1 gives 0.4.
        /// </summary>
        private void ToggleAlpha (View v)
        {
            if (v.Alpha != 1) {
                v.Alpha = 1;
            } else {
                v.Alpha = 0.4f;
            }
        }
       
        
        /// <summary>
        /// Rebuilds all friend markers from the view model on each call, also when friends were
        /// just hidden, so old markers never stay on the map.
        /// </summary>
        private void DrawFriends ()
        {
            if (_map == null) {
                return;
            }


            // Old markers are removed from the map before the list is replaced.
            foreach (FriendMarker mMarker in _friendMarkerList) {
                mMarker.MarkerOfFriend.Remove ();
            }
            
            // Stays empty when friends are hidden, so the info window handler then finds no friend
            // markers.
            _friendMarkerList = new List<FriendMarker> ();
            
            if (_visibleFriends) {
                Friends.Alpha = 1;
                foreach (Friend f in _model.FriendObservables) {
                    MarkerOptions marker = new MarkerOptions ();
                    
                    // A friend with no last location is placed at the Nijmegen point used as the
                    // camera start.
                    if (f.LastParticipantLocation != null) {
                        marker.SetPosition (new LatLng(f.LastParticipantLocation.Lat, f.LastParticipantLocation.Lng));
                    } else {
                        marker.SetPosition (Nijmegen);
                    }
                    
                    // The nickname is the marker title, which the info window handler uses to tell
                    // friend markers from POI markers.
                    marker.SetTitle (f.Nickname);
                    
                    Marker placedMarker = _map.AddMarker (marker);
                    
                    // The icon follows the friend's route type; any other type keeps the default
                    // marker.
                    switch (f.RouteType) {
                        case ERouteType.T30:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markermy_route_30a));
                            break;

                        case ERouteType.T40:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markermy_route_40a));
                            break;
                            
                        case ERouteType.T50:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markermy_route_50a));
                            break;
                            
                        case ERouteType.M40:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markermy_route_40m));
                            break;
                    }


                    // Keeps the pairing of the friend and its marker for the info window lookup.
                    _friendMarkerList.Add (new FriendMarker () {
                        DataOfFriend = f,
                        MarkerOfFriend = placedMarker,
                    });
                }
            }
        }
        
        /// <summary>
        /// Draw the poi's on the map
        /// </summary>
        private void DrawPois ()
        {
            // Rebuilds all POI markers from the view model, placing only POIs whose type is
            // switched on.
            if (_map == null) {
                return;
            }
            
            // Old POI markers are removed and the list replaced before new ones are added.
            foreach (PoiMarker mMarker in _poiMarkerList) {
                mMarker.MarkerOfPoi.Remove ();
            }
            
            _poiMarkerList = new List<PoiMarker> ();
            
            foreach (var p in _model.PoiObservables) {
                
                if (_visiblePois.Contains (p.PoiType)) {
                    MarkerOptions marker = new MarkerOptions ();
                    marker.SetPosition (new LatLng (p.Coordinates.Lat, p.Coordinates.Lng));
                    // The title is the POI type name, which OnMapReady compares against to skip
                    // the friend lookup.
                    marker.SetTitle (p.PoiType.ToString ());

                    Marker placedMarker = _map.AddMarker (marker);
                                       
                    // The icon is chosen by type; any other POI type keeps the default marker.
                    switch (p.PoiType) {
                        case EPoiType.Medical:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markerhospital));
                            break;
                        case EPoiType.Toilet:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markerwc));
                            break;
                        case EPoiType.Water:
                            placedMarker.SetIcon (BitmapDescriptorFactory.FromResource (Resource.Drawable.markerwater));
                            break;
                    }
                    
                    _poiMarkerList.Add (new PoiMarker () {
                        DataOfPoi = p,
                        MarkerOfPoi = placedMarker,
                    });
                }
                
            }
            
        }
        
                
        /// <summary>
        /// Draw the routes
        /// </summary>
        private void DrawRoutes ()
        {
            
            // Removes the drawn polylines, then adds one 5-wide polyline for each route whose type
            // is visible.
            if (_map == null) {
                return;
            }

            foreach (Polyline p in _polylines) {
                p.Remove ();
            }
            
            // Every route of a visible type is drawn, so two routes of the same type both appear
            // in that type's colour.
            foreach (Route r in _model.RouteObservables) {

                if (_visibleRoutes.Contains (r.RouteType)) {
                    var options = new PolylineOptions ();
                    options.InvokeWidth (5);

                    switch (r.RouteType) {
                        case ERouteType.T30:
                            options.InvokeColor (_color30kmRoute);
                            
                            // A drawn route sets its button to full alpha, which keeps the button
                            // lit even if earlier toggles flipped it the other way.
                            T30Button.Alpha = 1;
                            
                            break;
                        case ERouteType.T40:
                            options.InvokeColor (_color40kmRoute);
                            
                            T40Button.Alpha = 1;
                            
                            break;
                        case ERouteType.T50:
                            options.InvokeColor (_color50kmRoute);
                            
                            T50Button.Alpha = 1;
                            
                            break;
                        case ERouteType.M40:
                            options.InvokeColor (_colorMilitary40kmRoute);
                            
                            M40Button.Alpha = 1;
                            
                            break;
                        default:
                            break;
                    }
                    
                    // Points are added in list order, which gives the order the line is drawn.
                    for (int i = 0; i < r.Coordinates.Count; i++) {
                        options.Add (new LatLng (r.Coordinates [i].Lat, r.Coordinates [i].Lng));
                    }

                    // The map returns the added Polyline, kept so the next draw can remove it.
                    _polylines.Add(_map.AddPolyline (options));
                }
            }
            
        }
        
        private void DestroyMap()
        {
            // Removes the child map fragment on destroy so that a new MapFragment is created when
            // the view is shown again.
            // The fragment may go before its map fragment was added, or after the activity saved
            // its state (a rotation or a finish), when only a commit that allows the state loss
            // is taken.
            if (_mapFragment != null)
            {
                FragmentTransaction ft = Activity.FragmentManager.BeginTransaction();
                ft.Remove(_mapFragment);
                ft.CommitAllowingStateLoss();
            }
            // Cleared also when no fragment existed, so the next resume builds a new fragment and
            // OnMapReady receives a new map.
            _mapFragment = null;
            _map = null;
        }
        
        /// <summary>
        /// Waits 200 ms, adds a MapFragment into map_container when none exists, then asks for its
        /// map, which arrives in OnMapReady.
        /// </summary>
        private async Task SetupMapIfNeeded()
        {
            await Task.Delay(200);

            // A fragment kept from an earlier resume is reused, and only its map is requested
            // again.
            if (_mapFragment == null)
            {
                _mapFragment = new MapFragment();
                // With no activity the new fragment is kept but never added to a container.
                if (Activity != null && Activity.FragmentManager != null)
                {
                    FragmentTransaction ft = Activity.FragmentManager.BeginTransaction();
                    ft.Add(Resource.Id.map_container, _mapFragment);
                    ft.Commit();
                }
            }
            
            // Always true at this point, since the branch above sets the field.
            if (_mapFragment != null)
            {
                _mapFragment.GetMapAsync(this);
            }
        }
        
        
        /// <summary>
        /// Starting point for the camera and fallback position for friends without a location.
        /// </summary>
        private static readonly LatLng Nijmegen = new LatLng(51.84, 5.86);
        
        /// <summary>
        /// Callback on map ready
        /// </summary>
        /// <param name="map">The google map that is placed</param>
        public void OnMapReady(GoogleMap map)
        {
            // A later resume hands the same map again; it keeps the click handler it got first.
            var isNewMap = _map != map;
            _map = map;

            // The camera is moved back to the starting point at zoom 11 on every OnMapReady, so a
            // resume resets the view.
            _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom (Nijmegen, 11));
            _map.MyLocationEnabled = true;
            
            // The info window handler is attached once per map instance, so a repeated callback
            // with the same map does not add a second handler.
            if (isNewMap)
            {
                _map.InfoWindowClick += (object sender, GoogleMap.InfoWindowClickEventArgs e) => {
                    Marker marker = e.Marker;

                    // Markers titled with a POI type name get no action; any other title is looked
                    // up among the friend markers, so a nickname equal to a POI type name also
                    // takes a POI branch.
                    if (marker.Title == EPoiType.Medical.ToString()) 
                    {   
                        //No action possible for medical poi's        
                    }
                    else if (marker.Title == EPoiType.Water.ToString())
                    {   
                        //No action possible for water poi's        
                    }
                    else if (marker.Title == EPoiType.Toilet.ToString())
                    {   
                        //No action possible for toilet poi's        
                    }
                    else
                    {   
                        //Show a detail view of the friend
                        Friend friend = this._friendMarkerList.Find (x => x.MarkerOfFriend.Equals(marker)).DataOfFriend;           
                        // Opens the friend's detail through the view model command.
                        _model.FriendDetailCommand.Execute (friend);
                    }
                };
            }
            

            // Restores full alpha for the POI buttons whose types were already switched on before
            // this map arrived.
            _visiblePois.ForEach (delegate(EPoiType item) {
                switch (item) {
                    case EPoiType.Medical:
                        Medical.Alpha = 1;
                        break;
                    case EPoiType.Toilet:
                        Toilet.Alpha = 1;
                        break;
                    case EPoiType.Water:
                        Water.Alpha = 1;
                        break;
                }
            });

            // Draws all three layers from the current visibility state, which restores them after
            // a new map is created.
            DrawRoutes ();
            DrawFriends ();
            DrawPois ();

            // Route and friend updates arrive off the UI thread; the map redraws on it.
            var activity = this.Activity;
            // The activity is captured now; a route update redraws both the routes and the POIs on
            // the UI thread, and a friend update redraws only the friends.
            _model.RoutesUpdatedAsyncCallback = routes => activity.RunOnUiThread(() => { DrawRoutes(); DrawPois(); });
            _model.FriendUpdateAsyncCallback = () => activity.RunOnUiThread(DrawFriends);
        }


        /// <summary>
        /// Object that contains the friend reference with the placed marker
        /// </summary>
        internal class FriendMarker
        {
            /// <summary>
            /// Links a friend to its placed marker, so a clicked marker can be mapped back to the
            /// friend.
            /// </summary>
            public Friend DataOfFriend { get; set; }
            public Marker MarkerOfFriend { get; set; }
        }
        /// <summary>
        /// Links a POI to its placed marker, so its marker can be removed on the next redraw.
        /// </summary>
        internal class PoiMarker
        {
            public Poi DataOfPoi { get; set; }
            public Marker MarkerOfPoi { get; set; }
        }
    }
}
