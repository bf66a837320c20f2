/*
 * A MvvmCross fragment inflates the language settings with binding and preselects the radio button
 * that matches the view model's language code. Only after that does it listen to the radio group,
 * and from then on it writes the chosen language back into the view model.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    public class ConfigurationView : MvxFragment
    {
		private RadioGroup _lang;
		private RadioButton _nl;
		private RadioButton _en;
		private Button _save;

		private ConfigurationViewModel _model;
		
		public ConfigurationView ()
        {
        }
        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			var ignored = base.OnCreateView (inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.ConfigurationView, null);

			_lang = view.FindViewById<RadioGroup> (Resource.Id.languageGroup);
			_en = view.FindViewById<RadioButton>(Resource.Id.languageEn);
			_nl = view.FindViewById<RadioButton>(Resource.Id.languageNl);
			_save = view.FindViewById<Button>(Resource.Id.saveButton);

			// When the ViewModel is not a ConfigurationViewModel, _model is null, so no button is
			// preselected and later selection changes are ignored.
			_model = this.ViewModel as ConfigurationViewModel;
            if (_model != null)
            {
                // Any code other than enUS or nlNL leaves both buttons as the layout defines them.
                switch (_model.LocalizedLanguageCode)
                {
                    case ELocalizedLanguageCode.enUS:
                        _en.Checked = true;
                        _nl.Checked = false;
                        break;
                    case ELocalizedLanguageCode.nlNL:
                        _en.Checked = false;
                        _nl.Checked = true;
                        break;
                }
			}

			// The handler is attached after the initial Checked values are set, so preselecting a
			// button does not write the same language back into the model.
			_lang.CheckedChange += CheckChange;

			return view;
        }

        private void CheckChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (_model != null)
            {
                // Checked IDs other than the two language buttons, such as -1 when the group is
                // cleared, leave the language unchanged.
                if (e.CheckedId == Resource.Id.languageNl)
                {
					_model.LocalizedLanguageCode = ELocalizedLanguageCode.nlNL;
				} else if (e.CheckedId == Resource.Id.languageEn) {
					_model.LocalizedLanguageCode = ELocalizedLanguageCode.enUS;
				}
            }
        }
    }
}
