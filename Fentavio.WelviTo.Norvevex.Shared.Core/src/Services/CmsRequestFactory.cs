using System.Threading.Tasks;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public static class CmsRequestFactory
    {
        public static CmsFileRequest RouteInformationImageRequest(Domain.RouteInformation routeInformation, string folder, string languageId)
        {
            return new CmsFileRequest(routeInformation.Image, folder, string.Format("{0}_{1}", routeInformation.ImageId, languageId));
        }
    }

    /// <summary>
    /// Downloads one CMS file into a local folder and keeps its record, with the local path, in
    /// the CMS file cache; a failed download throws UncommonRequestException.
    /// </summary>
    public class CmsFileRequest
    {
        private readonly CmsFile _cmsFile;
        private readonly string _folder;
        private readonly string _fileName;

        public CmsFileRequest(CmsFile cmsFile, string folder, string fileName)
        {
            _cmsFile = cmsFile;
            _folder = folder;
            _fileName = fileName;
        }

        /// <summary>
        /// Returns the local path of the file, or null when there is no file to fetch.
        /// </summary>
        public async Task<string> ProcessFileRequest()
        {
            if (_cmsFile == null || _cmsFile.Id == 0)
            {
                return null;
            }

            var response = await UncommonRequestHelper.ProcessRawGetRequestAsync(
                CmsServiceInfo.Default.GetFileEndpoint(_cmsFile.Id.ToString()),
                new UncommonRequestOptions { SecurityContext = SyncService.SecurityContext, Authorized = true }).ConfigureAwait(false);

            _cmsFile.LocalFileName = _fileName;
            _cmsFile.LocalLocator = await Mvx.Resolve<ILocalStorageService>().StoreFileAsync(_folder, _fileName, response.Result).ConfigureAwait(false);
            _cmsFile.FilesSynced = true;
            Fma.Mvx.Business.CmsFile.Save(_cmsFile);
            return _cmsFile.LocalLocator;
        }
    }
}
