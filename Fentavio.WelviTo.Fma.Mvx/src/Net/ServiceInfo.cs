/*
 * Holds version information fetched from a version service and turns endpoint keys into URIs.
 * InitializeDefault builds the shared Default instance and points its resolved version service at
 * the given URI. RetrieveVersionInfo then fetches the data, records the server clock offset and
 * signals a reset event. HasEndpointsAvailable waits on that event, so it returns only after a
 * retrieval has finished, and both GetEndpoint overloads need VersionInformation to be set.
 */
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Fentavio.WelviTo.FfeDomain.Domain;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Fma.Mvx.Net
{
    public class ServiceInfo
    {

        protected string Version { get; set; }

        protected string Platform { get; set; }

        internal IVersionInfoService VersionInfoService { get; set; }

        public TimeSpan ServerTimeDifference { get; set; }

        /// <summary>
        /// Starts unset and is never reset here, so once one retrieval completes, every later wait
        /// returns at once.
        /// </summary>
        protected ManualResetEvent Mre { get; set; }

        public bool RetrievedInfoSuccessFully
        {
            get { return VersionInformation != null; }
        }

        public static bool IsInitialized { get { return Default != null; } }

        public static ServiceInfo Default { get; protected set; }

        public static void InitializeDefault(string versionServiceUri, string version, string platform = "", ISecurityContext versionSecurityContext = null)
        {
            // Each call replaces Default, so references taken earlier keep the old instance.
            Default = new ServiceInfo(version, platform);
            Default.VersionInfoService = Cirrious.CrossCore.Mvx.Resolve<IVersionInfoService>();
            Default.VersionInfoService.InitializeServiceEndpoint(versionServiceUri, versionSecurityContext);
        }

        protected ServiceInfo(string version, string platform = "")
        {
            Version = version;
            Platform = platform;
            Mre = new ManualResetEvent(false);
        }

        public VersionInformation VersionInformation { get; set; }

        public string GetEndpoint(string key)
        {
            var endpoint = string.Empty;
            // A missing key gives an empty string; VersionInformation must be non-null here.
            if (VersionInformation.Endpoints.ContainsKey(key))
                endpoint = VersionInformation.Endpoints[key];

            return endpoint;
        }

        public virtual async Task<ServiceInfo> RetrieveVersionInfo()
        {
            // Version "v" and Platform "p" give "v/p"; a blank platform gives just "v".
            var args = "";
            args += this.Version;
            if (!string.IsNullOrWhiteSpace(this.Platform))
                args += "/" + this.Platform;

            return await ProcessVersionInfo(args).ConfigureAwait(false);
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        protected async Task<ServiceInfo> ProcessVersionInfo(string argument)
        {
            VersionInformation = await VersionInfoService.RetrieveVersionInfo(argument).ConfigureAwait(false);
            // Positive when the server clock is ahead: server 12:00:05 against local 12:00:00 UTC
            // gives five seconds.
            ServerTimeDifference = VersionInformation.ServerTime - DateTime.UtcNow;

            Mre.Set();

            return this;
        }

        private bool WaiterHandler()
        {
            return Mre.WaitOne();
        }

        public async Task<bool> HasEndpointsAvailable()
        {
            // The blocking WaitOne runs on a separate task so the caller's thread is not held; its
            // result is ignored.
            await Task.Factory.StartNew(WaiterHandler).ConfigureAwait(false);
            if (VersionInformation != null && VersionInformation.Endpoints.Any()) return true;
            return false;
        }

        public string GetEndpoint(string key, string method, params object[] args)
        {
            string endpointUri = GetEndpoint(key);
            // An empty or whitespace endpoint is returned unchanged, with no method or arguments
            // appended.
            if (string.IsNullOrWhiteSpace(endpointUri))
            {
                return endpointUri;
            }

            var endpointBuilder = new StringBuilder(endpointUri);
            // Arguments are appended only after a method. Endpoint "svc", method "list" and args 5
            // and "a" give "svc/list/5/a", while a null method returns "svc" alone.
            if (!String.IsNullOrEmpty(method))
            {
                endpointBuilder.Append('/');
                endpointBuilder.Append(method);

                foreach (var arg in args)
                {
                    endpointBuilder.Append('/');
                    endpointBuilder.Append(arg);
                }
            }
            endpointUri = endpointBuilder.ToString();

            return endpointUri;
        }
    }
}
