using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Fentavio.WelviTo.Fma.Mvx.Business
{
    /// <summary>
    /// Used as a base for all business model classes.
    /// </summary>
    /// <typeparam name="TDomain">Domain model the business is constructed from.</typeparam>
    public abstract class BaseBusiness<TDomain>
    {
        public TDomain DomainEntity { get; set; }

        /// <summary>
        /// Static fields in a generic class exist once per closed type, so each TDomain has its own
        /// service.
        /// </summary>
        protected static IBaseService<TDomain> Service;

        private static IMvxMessenger _messenger;
        protected static IMvxMessenger Messenger
        {
            get
            {
                // Resolved on first access, so the messenger must already be registered with the
                // IoC container by then.
                if (_messenger == null)
                {
                    _messenger = Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>();
                }

                return _messenger;
            }
        }
    }
}
