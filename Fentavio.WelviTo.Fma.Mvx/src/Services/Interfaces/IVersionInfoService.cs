/*
 * Declares an internal client given a service URI and security context, which fetches version
 * information for a REST argument.
 */
namespace Fentavio.WelviTo.Fma.Mvx.Services.Interfaces
{
    using System.Threading.Tasks;
    using FfeDomain.Domain;
    using Melrivan.Uncommon.Security;

    internal interface IVersionInfoService
    {
        void InitializeServiceEndpoint(string versionServiceUri, ISecurityContext versionSecurityContext);

        Task<VersionInformation> RetrieveVersionInfo(string restArgument);
    }
}
