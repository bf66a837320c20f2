namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	/// <summary>
	/// ISO2 countrycode uppercase + ISO3 lowercase
	/// </summary>
	public enum ELocalizedLanguageCode
	{
		/// <summary>
		/// Dutch
		/// </summary>
		nlNL,
		/// <summary>
		/// English
		/// </summary>
		enUS,
		frFR
	}

}
