/*
 * Two app kinds, Follower numbered 0 and Participant numbered 1.
 */
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	public enum EAppType
	{
		Follower,
		Participant
	}
}
