/*
 * Observable progress state for one CMS file, pairing the file id with a message and raising a
 * change notice whenever either value changes.
 */
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public class FileSyncProgress : ObservableBase
    {
        private int _cmsFileId;
        private string _message;

        public int CmsFileId
        {
            get { return _cmsFileId; }
            // SetProperty raises PropertyChanged only when the new id differs.
            set { SetProperty(ref _cmsFileId, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }
    }
}
