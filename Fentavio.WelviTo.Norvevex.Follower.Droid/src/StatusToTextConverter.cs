using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Cirrious.MvvmCross.Localization;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// Only Resigned produces text; every other status maps to an empty string, which leaves the
    /// bound label blank.
    /// </summary>
    public class StatusToTextConverter : MvxValueConverter<EParticipantStatus, string>
    {
        protected override string Convert(EParticipantStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            string result=string.Empty;
            switch (value)
            {
                case EParticipantStatus.Resigned:
                    // Text is looked up in the "NORVEVEX" namespace under the FriendOverviewViewModel
                    // type key, so the Resigned string must stay defined there.
                    var languageBinder = new MvxLanguageBinder("NORVEVEX", "FriendOverviewViewModel");
                    result = languageBinder.GetText("Resigned"); 
                    break; 
            }
            return result;
        }
               
    }
}
