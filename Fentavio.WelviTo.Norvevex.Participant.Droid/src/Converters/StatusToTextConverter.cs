using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Localization;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Converters
{
	/// <summary>
	/// Converter to convert the participant status to a text
	/// </summary>
	public class StatusToTextConverter : MvxValueConverter<EParticipantStatus, string>
    {
        /// <summary>
        /// Convert a status enumerator to a text
        /// </summary>
        /// <param name="value">Enumerator</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Assocatiated text</returns>
        protected override string Convert(
            EParticipantStatus value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Every status other than Resigned gives an empty string.
            string resulttext = string.Empty;

            if (value == EParticipantStatus.Resigned)
            {
                // The text is looked up under the "NORVEVEX" namespace and the FriendOverviewViewModel
                // type key.
                var textSource = new MvxLanguageBinder(
                    "NORVEVEX",
                    "FriendOverviewViewModel");

                resulttext = textSource.GetText("Resigned");
            }

            return resulttext;
        }
	}
}
