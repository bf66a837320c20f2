// Stand-in for the maker's utility library Melrivan.Uncommon: observable collections, plain and
// kept sorted by a comparer.
namespace Melrivan.Uncommon.Collections
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;

    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }

    public interface ISortedObservableCollection<T> : IObservableCollection<T>
    {
        void InsertItem(T item);
    }

    public class UncommonObservableCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        public UncommonObservableCollection(IEnumerable<T> items) : base(items)
        {
        }
    }

    public class UncommonSortedObservableCollection<T> : ObservableCollection<T>, ISortedObservableCollection<T>
    {
        private readonly IComparer<T> _comparer;

        public UncommonSortedObservableCollection(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        /// <summary>Inserts after the items that compare equal, so equal items keep their arrival order.</summary>
        public void InsertItem(T item)
        {
            var index = 0;
            while (index < Count && _comparer.Compare(this[index], item) <= 0)
            {
                index++;
            }

            InsertItem(index, item);
        }
    }
}
