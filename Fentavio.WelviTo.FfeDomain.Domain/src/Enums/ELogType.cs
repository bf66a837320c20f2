/*
 * Log severity levels numbered 0 to 4; Warning is 3, placed after Error.
 */
namespace Fentavio.WelviTo.FfeDomain.Domain.Enums
{
	public enum ELogType
	{
		Debug = 0,
		Info = 1,
		Error = 2,
		Warning = 3,
		Fatal = 4
	}
}
