/*
 * A bindable segment holding an id and a segment number, each stored through SetProperty with its
 * property name. Unlike the other observables here, it derives from the non-generic ObservableBase
 * and has no associated business type.
 */
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class Segment : ObservableBase
    {
        #region Fields

        private int _id;
        private int _segmentNumber;

        #endregion

        #region Properties

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                SetProperty(ref _id, value,"Id");
            }
        }
        public int SegmentNumber
        {
            get
            {
                return _segmentNumber;
            }
            set
            {
                SetProperty(ref _segmentNumber, value,"SegmentNumber");
            }
        }

        #endregion

    }
}
