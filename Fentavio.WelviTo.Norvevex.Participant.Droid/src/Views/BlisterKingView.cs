/*
 * Participant screen for the blister status, bound both ways to the view model through one radio
 * group. The usual layout and toolbar setup with an up arrow comes first. The initial check and
 * the change handler are then wired in that order.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    [Activity(Label = "BlisterKingView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class BlisterKingView : MvxActionBarActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.BlisterKingView);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The option of the current status is checked; picking a status sets it on the view model.
            var model = (BlisterKingViewModel)ViewModel;
            // This maps the status to its radio id, so Missing gives blister_missing. Any other
            // status value leaves 0, and then no option is checked.
            var current = model.BlisterStatus == EBlisterStatus.Collected ? Resource.Id.blister_collected : model.BlisterStatus == EBlisterStatus.Missing ? Resource.Id.blister_missing
                : model.BlisterStatus == EBlisterStatus.NotCollected ? Resource.Id.blister_not_collected : 0;
            if (current != 0)
            {
                // This check runs before the CheckedChange handler is attached, so restoring the
                // status does not write it back to the view model.
                FindViewById<RadioButton>(current).Checked = true;
            }

            // Any checked id other than collected or missing maps to NotCollected. That includes
            // -1, which RadioGroup reports when its check is cleared.
            FindViewById<RadioGroup>(Resource.Id.blister_status_group).CheckedChange += (sender, e) =>
                model.BlisterStatus = e.CheckedId == Resource.Id.blister_collected ? EBlisterStatus.Collected
                    : e.CheckedId == Resource.Id.blister_missing ? EBlisterStatus.Missing : EBlisterStatus.NotCollected;
        }

        public override bool OnNavigateUp()
        {
            Finish();
            return base.OnNavigateUp();
        }
    }
}
