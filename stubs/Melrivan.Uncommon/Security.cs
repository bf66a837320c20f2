// Stand-in for the maker's utility library Melrivan.Uncommon: the security context contract that
// feeds the request helper's Authorization header.
namespace Melrivan.Uncommon.Security
{
    public interface ISecurityContext
    {
        /// <summary>The whole Authorization header value, scheme included.</summary>
        string GenerateAuthorizationHeader();
    }
}
