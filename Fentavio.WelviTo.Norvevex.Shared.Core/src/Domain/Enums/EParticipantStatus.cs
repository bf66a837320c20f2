namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	/// <summary>
	///     This enum contains all statuses a participant of the NORVEVEX event can have.
	/// </summary>
    public enum EParticipantStatus
    {
        /// <summary>
        /// The gaps between values leave room for new states while keeping the existing numbers.
        /// </summary>
        NotStarted = 0,

        AppStarted = 1,

        Started = 2,

		NearFinish = 9,

		AppFinished = 10,

		Finished = 11,

        /// <summary>
        /// Resigned and the states after it are numbered above the finishing states but are not
        /// finishing states.
        /// </summary>
        Resigned = 20,

        SeriouslyInjured = 21,

        Disqualified = 22
    }
}
