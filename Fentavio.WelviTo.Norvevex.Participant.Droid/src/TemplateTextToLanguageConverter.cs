using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Localization;
using Fentavio.WelviTo.Fma.Mvx.Language;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Converter to convert text to language in templates
    /// </summary>
	public class TemplateTextToLanguageConverter :
		MvxValueConverter<string, string>
	{
		/// <summary>
		/// Convert the text to the corresponding language
		/// </summary>
		/// <param name="value">Value to convert</param>
		/// <param name="targetType">Target type</param>
		/// <param name="parameter">Parameter</param>
		/// <param name="culture">Culture</param>
		/// <returns>The localized text</returns>
	    protected override string Convert(
			string value, 
			Type targetType, 
			object parameter, 
			CultureInfo culture)
		{
		    string result;

			// The texts of the message screen, looked up as its view model's TextSource does; building
			// that view model here would reload the messages and refill the list being bound.
			var textSource = new MvxLanguageBinder(FmaTextProvider.GeneralNamespace, typeof(LbmOverviewViewModel).Name);

		    // A null parameter throws here. Keys are case-sensitive, and any other key gives an
		    // empty string. The bound value is never used.
		    if (parameter.ToString() == "from")
		    {
		        result = textSource.GetText("From");
		    }
		    else if (parameter.ToString() == "fromstart")
		    {
		        result = textSource.GetText("FromStart");
		    }
		    else if (parameter.ToString() == "received")
		    {
		        result = textSource.GetText("Received");
		    }
		    else
		    {
		        result = string.Empty;
		    }

		    return result;
		}
	}
}
