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

            // Picking a status sets it on the view model.
            var model = (BlisterKingViewModel)ViewModel;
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
