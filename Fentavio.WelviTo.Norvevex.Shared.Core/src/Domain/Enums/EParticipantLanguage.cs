namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	/// <summary>
	/// ISO3166-1 alpha-2 Language
	/// </summary>
	public enum EParticipantLanguage
	{
		/// <summary>
		/// The member names are the codes themselves, so renaming one changes its code.
		/// </summary>
		NL,
		EN
	}

}
