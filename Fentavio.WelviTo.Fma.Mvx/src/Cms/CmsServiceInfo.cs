/*
 * Holds one shared CMS service description that lets callers ask for API and file endpoint
 * addresses by name. InitializeDefault builds the Default instance, takes an IVersionInfoService
 * from the MvvmCross container and points that service at the version service address.
 * RetrieveVersionInfo then builds a version key and hands it to the base class's
 * ProcessVersionInfo. IsInitialized reports true only when Default exists and
 * RetrievedInfoSuccessFully is set, so initialization alone is not enough.
 */
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Net;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public class CmsServiceInfo : ServiceInfo
    {
        private readonly string _cmsIdentifier;
        private const string ApiEndpoint = "ApiEndpoint";
        private const string FileEndpoint = "FileEndpoint";

        /// <summary>
        /// Replaced each time InitializeDefault runs, and stays null until the first call.
        /// </summary>
        public static CmsServiceInfo Default { get; protected set; }

        protected CmsServiceInfo(string version, string platform = "", string cmsIdentifier = "")
            : base(version,platform)
        {
            _cmsIdentifier = cmsIdentifier;
        }

        /// <summary>
        /// Initializes the default object, and should be done before using this object/service
        /// </summary>
        public static void InitializeDefault(string versionServiceUri, string version, string platform = "", string cmsIdentifier = "", ISecurityContext versionSecurityContext = null)
        {
            Default = new CmsServiceInfo(version,platform,cmsIdentifier);
            // The service is assigned before the next line because that line configures it through
            // Default.
            Default.VersionInfoService = Cirrious.CrossCore.Mvx.Resolve<IVersionInfoService>();
            Default.VersionInfoService.InitializeServiceEndpoint(versionServiceUri, versionSecurityContext);
        }

        /// <summary>
        /// Whether the CmsServiceInfo default has been initialized or not
        /// </summary>
        public static bool IsInitialized
        {
            get { return Default != null && Default.RetrievedInfoSuccessFully; }
        }

        public string GetApiEndpoint()
        {
            return GetEndpoint(ApiEndpoint);
        }

        /// <summary>
        /// The method name and arguments go unchanged to the base GetEndpoint along with the API
        /// endpoint key.
        /// </summary>
        public string GetApiEndpoint(string method, params object[] args)
        {
            return GetEndpoint(ApiEndpoint, method, args);
        }

        public string GetFileEndpoint()
        {
            return GetEndpoint(FileEndpoint);
        }

        public string GetFileEndpoint(string arg)
        {
            return GetEndpoint(FileEndpoint, arg);
        }

        /// <summary>
        /// Retrieves the Version Info using the VersionInfoService, and processing it accordingly.
        /// Also appending any cms identifier.
        /// </summary>
        public override async Task<ServiceInfo> RetrieveVersionInfo()
        {
            string versionInfo = "";
            // A whitespace-only identifier or platform is treated as absent: identifier "news",
            // version "2.1", platform "ios" gives "news/2.1/ios", while an empty identifier and
            // platform give just "2.1".
            if (!string.IsNullOrWhiteSpace(_cmsIdentifier))
            {
                versionInfo = _cmsIdentifier + "/";
            }
            versionInfo = versionInfo + Version;
            if (!string.IsNullOrWhiteSpace(Platform))
            {
                versionInfo = versionInfo + "/" + Platform;
            }
            return await ProcessVersionInfo(versionInfo).ConfigureAwait(false);
        }
    }
}
