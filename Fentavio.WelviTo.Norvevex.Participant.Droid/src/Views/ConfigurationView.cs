using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;

using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Android.Support.V4.App;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.BindingContext;



namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Activity that provides the settings overview
    /// Shown in the middle of the screen when the hamburger is selected and the settings is pressed
    /// </summary>
    [Activity(Label = "ConfigurationView")]
    public class ConfigurationView : MvxActivity
    {
        public ConfigurationView()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ConfigurationView);

            // The language buttons show the chosen language and set it when tapped.
            var model = (ConfigurationViewModel)ViewModel;
            FindViewById<RadioButton>(model.LocalizedLanguageCode == ELocalizedLanguageCode.enUS ? Resource.Id.languageEn : Resource.Id.languageNl).Checked = true;
            FindViewById<RadioGroup>(Resource.Id.languageGroup).CheckedChange += (sender, e) =>
                model.LocalizedLanguageCode = e.CheckedId == Resource.Id.languageEn ? ELocalizedLanguageCode.enUS : ELocalizedLanguageCode.nlNL;

            // The avatar list follows the avatars' order, so a place in it is the avatar's value.
            FindViewById<ListView>(Resource.Id.avatar_list).ItemClick += (sender, e) => model.SelectedAvatar = (EAvatar)e.Position;
        }
    }
}
