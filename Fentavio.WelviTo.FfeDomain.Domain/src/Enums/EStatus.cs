/*
 * The tens digit separates deletion states from publication states; the leading zeros do not
 * change the values 0 and 1.
 */
namespace Fentavio.WelviTo.FfeDomain.Domain.Enums
{
	public enum EStatus
	{
		NotApplicable = 00,
		Deleted = 01,

		NotPublished = 10,
		Published = 11
	}
}
