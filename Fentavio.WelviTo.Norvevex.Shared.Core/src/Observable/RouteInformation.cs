/*
 * A bindable holder for a route information item's title and image, each stored through
 * SetProperty under its property name. Both start non-null: an empty title and a new CmsFile, so
 * bindings can read them before any value is assigned.
 */
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class RouteInformation : ObservableBase<Business.RouteInformation>
    {
        #region Fields

        private string _title = string.Empty;
        private CmsFile _image =  new CmsFile();

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetProperty(ref _title, value,"Title");
            }
        }
        public CmsFile Image
        {
            get
            {
                return _image;
            }
            set
            {
                SetProperty(ref _image, value,"Image");
            }
        }

        #endregion

    }
}
