/*
 * An MvvmCross fragment shows a participant's dashboard and switches its panels by whether the
 * event has started, whether the participant has started and the participant's status.
 * OnCreateView inflates the layout with bindings, caches the views, wires the clicks and
 * subscribes PrepareDashboard to the view model's PropertyChanged. OnResume also subscribes
 * PrepareDashboard to the participant observable, and OnPause removes that subscription.
 * PrepareDashboard sets panel visibility and texts, then calls BuildStartedVisuals, which maps
 * progress onto the seek bar and places a pin along its track.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

using Cirrious.MvvmCross.Droid.Fragging.Fragments;

using Android.Graphics;
using Android.Views;
using Android.Net;
using Android.Locations;
using Android.Graphics.Drawables;

using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;


using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;

using Fentavio.WelviTo.Norvevex.Participant.Droid.Services;


namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
	/// <summary>
	/// As its own touch listener, the fragment consumes every touch on the seek bar, so the bar
	/// shows progress but cannot be dragged.
	/// </summary>
	public class DashboardOverviewView : MvxFragment, View.IOnTouchListener
	{
		//Participant.
		private SeekBar _progressBar;
		private RelativeLayout _progressLayout;
		private MvxImageView _progressImage;
		private ImageView _progressPin;
		private ImageView _manualRefresh;
		private RelativeLayout _news;
		private LinearLayout _dashboard;
		private ImageView _overlay;
		private TextView _tv_notStarted;
		private TextView _tv_startblock;

		private RelativeLayout _extendedDashboard;
		private RelativeLayout _watkanik;
		private RelativeLayout _participantNotStarted;
		private RelativeLayout _layout_startblock;
		private RelativeLayout _relativeLayout_dashRightBottomFinish;

		/// <summary>
		/// Set once IsGpsUp has raised the alert, so later resumes of the same instance do not
		/// raise it again; nothing in this class resets it.
		/// </summary>
		public bool HasShownGpsError = false;





		public DashboardOverviewView()
		{
		}

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base call's view is discarded; the layout in use comes from BindingInflate with
			// no parent, so MvvmCross bindings attach to it.
			var ignored = base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.view_dashboardoverview, null);

			//Core
			_progressBar = view.FindViewById<SeekBar>(Resource.Id.progressBar);
			_progressLayout = view.FindViewById<RelativeLayout>(Resource.Id.progressLayout);
			_progressImage = view.FindViewById<MvxImageView>(Resource.Id.imageView_progress);
			_progressPin = view.FindViewById<ImageView>(Resource.Id.imageView_progress_pin);
			_dashboard = view.FindViewById<LinearLayout>(Resource.Id.linearLayout_dashboard);
			_overlay = view.FindViewById<ImageView>(Resource.Id.imageView_overlay);

			_news = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_btn_dashRightOben);
			
			_tv_startblock = view.FindViewById<TextView>(Resource.Id.tv_startblock);

			_tv_notStarted = view.FindViewById<TextView>(Resource.Id.textview_not_started);
		

			_relativeLayout_dashRightBottomFinish = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_dashRightBottomFinish);
			_watkanik = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_watkanik);
			_extendedDashboard = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_extendedDashboard);
			_participantNotStarted = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_participantNotStarted);
			_layout_startblock = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_startblock);
		
			_progressBar.SetOnTouchListener(this);

			_watkanik.Click += delegate { ToggleDashboard(); };
            
			_overlay.Click += delegate { ToggleDashboard(); };

			// The refresh click goes through the host activity to MainViewModel's
			// ManualRefreshCommand rather than through this fragment's view model.
			_manualRefresh = view.FindViewById<ImageView>(Resource.Id.imageView_manual_refresh);
			_manualRefresh.Click += delegate { StartManualRefresh(); };

			// Start Background Service
			if (ViewModel != null)
			{
				// A view made again for the same view model replaces its handler, not adds one.
				(ViewModel as DashboardOverviewViewModel).PropertyChanged -= PrepareDashboard;
				(ViewModel as DashboardOverviewViewModel).PropertyChanged += PrepareDashboard;

				// The service hook is set up only on a running event day, not when the day is
				// Day0 (before the walk) or Day5.
				if ((ViewModel as DashboardOverviewViewModel).CurrentNorvevexDay != ENorvevexDay.Day0 && (ViewModel as DashboardOverviewViewModel).CurrentNorvevexDay != ENorvevexDay.Day5)
				{
					// This only attaches a handler that logs when the app raises
					// LocationServiceConnected.
					StartBackgroundService();
				}
			}
				
			// Only Dutch and French have their own overlay image; any other language keeps the
			// image the layout sets.
			switch (SessionState.LocalizedLanguageCode)
			{
				case ELocalizedLanguageCode.nlNL:
					_overlay.SetImageResource(Resource.Drawable.help_overlay_nl);
					break;
				case ELocalizedLanguageCode.frFR:
					_overlay.SetImageResource(Resource.Drawable.help_overlay_fr);
					break;
			}

			return view;
		}

		private void StartManualRefresh()
		{
			// Activity is null while the fragment is detached, so a click then does nothing.
			if (this.Activity != null)
			{
				((this.Activity as MainView).ViewModel as MainViewModel).ManualRefreshCommand.Execute(null);
			}
		}

		private void StartApp()
		{
		}

		private void ToggleDashboard()
		{
			// Gone means the overlay is hidden, so this branch shows it: dashboard dimmed to 30%,
			// overlay at 70%, both the watkanik and news panels disabled, and the view model's
			// CloseHelpOverlay command run.
			if (_overlay.Visibility == ViewStates.Gone)
			{
				_dashboard.Alpha = 0.3f;
				_overlay.Visibility = ViewStates.Visible;
				_overlay.Alpha = 0.7f;
				_watkanik.Enabled = false;
				_news.Enabled = false;

				if (ViewModel != null)
				{
					(ViewModel as DashboardOverviewViewModel).CloseHelpOverlay.Execute(null);
				}

			}
			else 
			{
				// Undoes every change of the branch above, leaving the dashboard at alpha 1, which
				// BuildStartedVisuals reads as "overlay not shown".
				_dashboard.Alpha = 1f;
				_overlay.Visibility = ViewStates.Gone;
				_overlay.Alpha = 0f;
				_watkanik.Enabled = true;
				_news.Enabled = true;
			}
		}

		private void StartBackgroundService()
		{
			App.Current.LocationServiceConnected += (object sender, ServiceConnectedEventArgs e) =>
			{
				Android.Util.Log.Debug("App", "ServiceConnected Event Raised");
			};
		}

		private bool IsNetworkUp()
		{
			bool isOnline = false;

			var connectivityManager = (ConnectivityManager)this.Activity.GetSystemService(Context.ConnectivityService);

			NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;

			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				isOnline = true;
			}

			return isOnline;
		}


		private void IsGpsUp()
		{
			LocationManager locationManager = (LocationManager)this.Activity.GetSystemService(Context.LocationService);

			// Only the "gps" provider counts, and the flag is set only when the alert is actually
			// raised, so a null view model leaves a later call free to show it.
			bool isGpsUp = locationManager.IsProviderEnabled("gps");

			if (!isGpsUp && !HasShownGpsError)
			{
				if (ViewModel != null)
				{
					HasShownGpsError = true;
					(ViewModel as DashboardOverviewViewModel).ShowNoLocationProviderAlert();
				}
			}
		}

		/// <summary>
		/// Serves as handler for both the view model and the participant observable, and OnResume
		/// calls it with null arguments. Event not started shows the watkanik panel; event started
		/// but participant not started shows the not-started panel and start block; participant
		/// started shows the extended dashboard, or the finish panel for the statuses checked
		/// below.
		/// </summary>
		private void PrepareDashboard(object sender, EventArgs e)
		{
			if (ViewModel != null)
			{
				//NorvevexStarted --> norvevex started yet
				if ((ViewModel as DashboardOverviewViewModel).NorvevexStarted)
				{
					//Prepare Dashboard After NorvevexStart
					if ((ViewModel as DashboardOverviewViewModel).ParticipantStarted)
					{
						_watkanik.Visibility = ViewStates.Gone;
						_participantNotStarted.Visibility = ViewStates.Gone;
						_extendedDashboard.Visibility = ViewStates.Visible;

						_layout_startblock.Visibility = ViewStates.Gone;

						_progressBar.Visibility = ViewStates.Visible;

						// A resigned or seriously injured participant sees the finish panel in
						// place of the extended dashboard, which the lines above had just made visible.
						if ((ViewModel as DashboardOverviewViewModel).ParticipantObservable.Status == EParticipantStatus.Resigned
						   || (ViewModel as DashboardOverviewViewModel).ParticipantObservable.Status == EParticipantStatus.SeriouslyInjured)
						{
							_relativeLayout_dashRightBottomFinish.Visibility = ViewStates.Visible;
							_extendedDashboard.Visibility = ViewStates.Gone;
						}
						else
						{
							_relativeLayout_dashRightBottomFinish.Visibility = ViewStates.Gone;
							_extendedDashboard.Visibility = ViewStates.Visible;
						}

					}
					else
					{
						_participantNotStarted.Visibility = ViewStates.Visible;
						_watkanik.Visibility = ViewStates.Gone;
						_extendedDashboard.Visibility = ViewStates.Gone;
						_layout_startblock.Visibility = ViewStates.Visible;

						_progressBar.Visibility = ViewStates.Gone;

					}
				}
				else
				{
					//Prepare Dashboard Before NorvevexStart
					_watkanik.Visibility = ViewStates.Visible;
					_participantNotStarted.Visibility = ViewStates.Gone;
					_extendedDashboard.Visibility = ViewStates.Gone;
					_layout_startblock.Visibility = ViewStates.Gone;

					_progressBar.Visibility = ViewStates.Gone;
				}






				// This text choice depends only on status, not on start state: Disqualified gets
				// the "YouAreResigned" text and hides the start-block text, and every other status
				// gets "StartScanNotReceived" with that text shown.
				if ((ViewModel as DashboardOverviewViewModel).ParticipantObservable.Status == EParticipantStatus.Disqualified)
				{
					_tv_notStarted.Text = (ViewModel as DashboardOverviewViewModel).TextSource.GetText("YouAreResigned");
					_tv_startblock.Visibility = ViewStates.Gone;
				}
				else
				{
					_tv_notStarted.Text = (ViewModel as DashboardOverviewViewModel).TextSource.GetText("StartScanNotReceived");
					_tv_startblock.Visibility = ViewStates.Visible;

				}
			}
			// Runs even when ViewModel is null, because BuildStartedVisuals checks the view model
			// itself and can still place the pin.
			BuildStartedVisuals();
		}

		public override void OnResume()
		{
			base.OnResume();

			// Called once directly so the panels match the current state before any change event
			// arrives.
			PrepareDashboard(null, null);

			(ViewModel as DashboardOverviewViewModel).ParticipantObservable.PropertyChanged += PrepareDashboard;

			IsGpsUp();

		}

		public override void OnPause()
		{
			(ViewModel as DashboardOverviewViewModel).ParticipantObservable.PropertyChanged -= PrepareDashboard;
			base.OnPause();

		}

		/// <summary>
		/// Returning true marks each event as handled, so the seek bar never processes it.
		/// </summary>
		public bool OnTouch(View v, MotionEvent e)
		{
			return true;
		}

		private void BuildStartedVisuals()
		{

			if (ViewModel != null)
			{
				// The alpha check keeps an overlay that is already shown (alpha 0.3) from being
				// toggled off by a later refresh.
				if ((ViewModel as DashboardOverviewViewModel).ShowHelpOverlay && _dashboard.Alpha == 1f)
				{
					ToggleDashboard();
				}

				//SET VALUES FROM PARTICIPANTOBSERVABLE
			
				if ((ViewModel as DashboardOverviewViewModel).ParticipantObservable != null)
				{
					// Progress is CalculatedProgress times ten, with secondary progress 5 ahead:
					// 42 gives 420 and 425. The pin code below treats 1000 as the end of the
					// track.
					_progressBar.Progress = (ViewModel as DashboardOverviewViewModel).ParticipantObservable.CalculatedProgress * 10;
					_progressBar.SecondaryProgress = _progressBar.Progress + 5;
				}


			}

			if (this.Activity != null)
			{
				// Width and density must be non-zero because density divides the width in the
				// track formula.
				if (this.Resources != null && this.Resources.DisplayMetrics != null && this.Resources.DisplayMetrics.WidthPixels != 0 && this.Resources.DisplayMetrics.Density != 0)
				{
					//Stel dat view 0 - 1000 is
					//en scherm ongeveer 15 + 970 + 15 = 1000

					double trackWidth = ((this.Resources.DisplayMetrics.WidthPixels / this.Resources.DisplayMetrics.Density - 30) * this.Resources.DisplayMetrics.Density + 2);
					// The track width converts the screen width to dp, removes 30 dp of margin (15
					// per side), converts back to pixels and adds 2. For example, 1080 px at
					// density 3 gives (360 − 30) × 3 + 2 = 992; progress 500 then puts the pin at
					// x = 496.
					double progressFraction = _progressBar.Progress / 1000.0;
					_progressPin.SetX((float)(trackWidth * progressFraction));
				}
			}
		}

	}
}
