/*
 * Android screen where the user picks one of four days, drags a seek bar to a point along a route
 * and saves through the action bar. The bar's progress, read as parts per thousand, drives both
 * the model's KmFromStart and the horizontal position of a pin image. Both are computed once at
 * creation and again each time the user releases the bar. Day buttons push their choice into
 * SendLbmViewModel and leave only the clicked button selected, and a progress dialog bound to
 * IsBusy stays up while the model works.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// Locked to portrait, so the screen width used for the pin position does not change while the
    /// screen is open.
    /// </summary>
    [Activity(Label = "SendLbmView", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.Vierdaagse", Icon = "@drawable/ic_launcher")]
    public class SendLbmView : MvxActionBarActivity, View.IOnClickListener
    {
        private SeekBar _progressBar;
        private MvxImageView _progressImage;
        private ImageView _progressPin;
        private TextView _sendLocation;
        private BindableProgressDialog _dialog;
        /// <summary>
        /// The view model cast once in OnCreate. It is null when ViewModel is not a
        /// SendLbmViewModel, and the view lookups and handlers all check it before touching views.
        /// </summary>
        private SendLbmViewModel _model;
        private Button _day1Button;
        private Button _day2Button;
        private Button _day3Button;
        private Button _day4Button;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SendLbmView);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);

            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.Title = (ViewModel as SendLbmViewModel).TextSource.GetText("Title");

            _model = ViewModel as SendLbmViewModel;

            if (_model != null)
            {
                _progressBar = FindViewById<SeekBar>(Resource.Id.ProgressBar);
                _progressImage = FindViewById<MvxImageView>(Resource.Id.ProgressImage);
                _progressPin = FindViewById<ImageView>(Resource.Id.ProgressPin);
                _sendLocation = FindViewById<TextView>(Resource.Id.SendLocation);
                // StopTrackingTouch fires only when the finger lifts, so distance and pin update
                // on release and not during the drag.
                _progressBar.StopTrackingTouch += StoppedTouch;

                // Starts hidden. It appears only once the binding below sets Visible from IsBusy.
                _dialog = new BindableProgressDialog(this, _model.TextSource.GetText("Loading"));

                _day1Button = FindViewById<Button>(Resource.Id.day_1_button);
                _day1Button.Text = (ViewModel as SendLbmViewModel).TextSource.GetText("Day1");
                // Pre-selects the button for the day the model already holds. If the model holds
                // none of the four days, no button starts selected.
                if (_model.SelectedNorvevexDay == ENorvevexDay.Day1)
                {
                    _day1Button.Selected = true;
                }
                // The activity handles the clicks of all four buttons in its OnClick, keyed by
                // view id.
                _day1Button.SetOnClickListener(this);

                _day2Button = FindViewById<Button>(Resource.Id.day_2_button);
                _day2Button.Text = (ViewModel as SendLbmViewModel).TextSource.GetText("Day2");
                if (_model.SelectedNorvevexDay == ENorvevexDay.Day2)
                {
                    _day2Button.Selected = true;
                }

                _day2Button.SetOnClickListener(this);

                _day3Button = FindViewById<Button>(Resource.Id.day_3_button);
                _day3Button.Text = (ViewModel as SendLbmViewModel).TextSource.GetText("Day3");
                if (_model.SelectedNorvevexDay == ENorvevexDay.Day3)
                {
                    _day3Button.Selected = true;
                }
                _day3Button.SetOnClickListener(this);

                _day4Button = FindViewById<Button>(Resource.Id.day_4_button);
                _day4Button.Text = (ViewModel as SendLbmViewModel).TextSource.GetText("Day4");
                if (_model.SelectedNorvevexDay == ENorvevexDay.Day4)
                {
                    _day4Button.Selected = true;
                }
                _day4Button.SetOnClickListener(this);


                var bindingSet = this.CreateBindingSet<SendLbmView, SendLbmViewModel>();
                // Each IsBusy change toggles the dialog: true creates and shows it, false
                // dismisses it.
                bindingSet.Bind(_dialog).For(p => p.Visible).To(vm => vm.IsBusy);
                bindingSet.Apply();
                // KmFromStart is seeded from the bar's initial progress before the pin is first
                // placed.
                UpdateKmFromStart();
                BuildVisuals();
            }
        }


        public void OnClick(View v)
        {
            // All four buttons are cleared first, so after the switch only the clicked one is
            // selected.
            ResetButtonBackground();
            switch(v.Id)
            {
                case Resource.Id.day_1_button:
                    (ViewModel as SendLbmViewModel).SelectedNorvevexDay = ENorvevexDay.Day1;
                    _day1Button.Selected = true;
                    break;
                case Resource.Id.day_2_button:
                    (ViewModel as SendLbmViewModel).SelectedNorvevexDay = ENorvevexDay.Day2;
                    _day2Button.Selected = true;
                    break;
                case Resource.Id.day_3_button:
                    (ViewModel as SendLbmViewModel).SelectedNorvevexDay = ENorvevexDay.Day3;
                    _day3Button.Selected = true;
                    break;
                case Resource.Id.day_4_button:
                    (ViewModel as SendLbmViewModel).SelectedNorvevexDay = ENorvevexDay.Day4;
                    _day4Button.Selected = true;
                    break;

            }
        }

        private void ResetButtonBackground()
        {
            _day1Button.Selected = false;
            _day2Button.Selected = false;
            _day3Button.Selected = false;
            _day4Button.Selected = false;
        }

        /// <summary>
        /// Closes this activity before the base up-navigation handling runs.
        /// </summary>
        public override bool OnNavigateUp()
        {
            Finish();
            return base.OnNavigateUp();
        }

        /// <summary>
        /// Finds the save item by its "Save" text from OnCreateOptionsMenu; any other item, such as
        /// the home arrow, closes the screen. It returns true in every case, which marks the
        /// selection as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ToString() == "Save")
            {
                // A tap is skipped while IsBusy is set, so repeated taps during a send don't start
                // another.
                if (!(ViewModel as SendLbmViewModel).IsBusy)
                {
                    (ViewModel as SendLbmViewModel).SendLbmCommand.Execute(null);
                }          
            }
            else
            {
                Finish();
            }
            
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The title also serves as the key that OnOptionsItemSelected tests, so renaming it
            // disconnects the save action.
            IMenuItem menuItem = menu.Add("Save");
            menuItem.SetShowAsAction(ShowAsAction.Always);
            menuItem.SetIcon(Resource.Drawable.ic_action_save);
            return true;
        }

        /// <summary>
        /// On release, moves the pin to the new progress and recomputes KmFromStart from it.
        /// </summary>
        private void StoppedTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {

            if (_model != null)
            {
                var value = _progressBar.Progress;


                if (value < _model.FriendObservable.CalculatedProgress * 10)
                {
                    BuildVisuals();

                    UpdateKmFromStart();
                }
                else
                {
                    BuildVisuals();
                    UpdateKmFromStart();
                }
            }
        }

        private void UpdateKmFromStart()
        {
            if (_model != null)
            {
                // Progress is read as parts per thousand. Progress 250 with RouteDistance 40 gives
                // 0.25 × 40 = 10 km, and the int cast truncates, so 10.9 would become 10.
                var value = (double)_progressBar.Progress/1000;
                // Keeps the secondary progress 5 steps ahead of the thumb.
                _progressBar.SecondaryProgress = _progressBar.Progress + 5;
                _model.KmFromStart = (int)(value * _model.RouteDistance);
            }
        }

        private void BuildVisuals()
        {
            if (_model != null)
            {
                if (_model.FriendObservable != null)
                {
                    _progressBar.SecondaryProgress = _progressBar.Progress + 5;
                }

                if (Resources != null)
                {
                    // Worked example: a screen 1080 px wide at density 3 gives (360 − 90) × 3 + 2
                    // = 812 px of usable track width.
                    var x = (((Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density) - (30 * Resources.DisplayMetrics.Density)) * Resources.DisplayMetrics.Density) + 2; // hardcoded margin + density
                    var progress = (double)_progressBar.Progress/1000;
                    // The pin's X is that width times the fraction, so progress 500 on the screen
                    // above places it at 406 px.
                    _progressPin.SetX((float)(x * progress));
                }
            }
        }

        
    }
}
