namespace Fentavio.WelviTo.Fma.Mvx.Observable
{
    /// <summary>
    /// Observable of a business object; Id is the domain entity's id.
    /// </summary>
    public abstract class ObservableBase<TBusiness> : ObservableBase
    {
        private int _id;
        private TBusiness _business;

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public TBusiness Business
        {
            get { return _business; }
            set { SetProperty(ref _business, value); }
        }
    }
}
