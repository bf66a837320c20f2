/*
 * Maps free-form language codes onto ELocalizedLanguageCode and turns enum names into "xx-YY"
 * culture tags. The string overload of SetLocalLanguage normalizes and parses the code through
 * CheckLanguageSupported, then the enum overload builds the tag and loads text resources through
 * the IMvxTextProviderBuilder resolved from the container. Id exposes the session's current
 * language as its numeric enum value.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.JsonLocalisation;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class Language
    {
        #region Static methods
        /// <summary>
        /// The number of the session's language.
        /// </summary>
        public static int Id
        {
            get { return (int)SessionState.LocalizedLanguageCode; }
        }

        public static void SetLocalLanguage(string languageCode, ELocalizedLanguageCode defaultLanguage = ELocalizedLanguageCode.nlNL)
        {
            var localizedLanguageCode = CheckLanguageSupported(languageCode, defaultLanguage);
            Language.SetLocalLanguage(localizedLanguageCode);
        }

        public static void SetLocalLanguage(ELocalizedLanguageCode languageCode)
        {
            // The tag is cut from the enum name: the first two characters, a hyphen, then the next
            // two, so enUS becomes "en-US".
            var culture = string.Format("{0}-{1}", languageCode.ToString("G").Substring(0, 2),
                languageCode.ToString("G").Substring(2, 2));

            var builder = Mvx.Resolve<IMvxTextProviderBuilder>();
            builder.LoadResources(culture);
        }

        public static ELocalizedLanguageCode CheckLanguageSupported(string languageCode, ELocalizedLanguageCode defaultLanguage = ELocalizedLanguageCode.nlNL)
        {
            try
            {
                // Separators are stripped so "nl_NL" and "nl-NL" both become "nlNL", which the
                // case-insensitive parse below matches against enum names.
                languageCode = languageCode.Replace("_", string.Empty).Replace("-", string.Empty);

                if (string.IsNullOrWhiteSpace(languageCode))
                    return defaultLanguage;

                var localizedLanguageCode = (ELocalizedLanguageCode)Enum.Parse(typeof(ELocalizedLanguageCode), languageCode, true);
                return localizedLanguageCode;
            }
            catch (Exception)
            {
                // A code that fails to parse but contains lower-case "en" anywhere falls back to
                // enUS; any other failure returns defaultLanguage.
                if (languageCode.Contains("en"))
                    return ELocalizedLanguageCode.enUS;

                return defaultLanguage;

            }
        }

        public static string GetLanguageTag(ELocalizedLanguageCode languageCode)
        {
            // This uses the same slicing as SetLocalLanguage, and WeatherService sends its result
            // as the Accept-Language header.
            var culture = string.Format("{0}-{1}", languageCode.ToString("G").Substring(0, 2), languageCode.ToString("G").Substring(2, 2));

            return culture;
        }
        #endregion
    }
}
