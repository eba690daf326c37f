/*
 * Implements ICollectionView over any sequence by filtering the source again on every enumeration.
 * The current item is only an index into that filtered sequence, and no change event ever fires.
 * Grouping and sorting are not supported.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace ZALRIREN.Plugins.PortfolioPanorama.Tests
{
    /// <summary>
    /// A filtered view over a list, standing in for the WPF collection view that does not load
    /// under Mono.
    /// </summary>
    internal class FilteredView : ICollectionView
    {
        private readonly IEnumerable _source;

        public FilteredView(IEnumerable source, Predicate<object> filter)
        {
            _source = source;
            Filter = filter;
        }

        public Predicate<object> Filter { get; set; }

        /// <summary>
        /// -1 means there is no current item; IsCurrentBeforeFirst reads this value.
        /// </summary>
        public int CurrentPosition { get; private set; } = -1;

        /// <summary>
        /// Evaluated lazily on each call, so edits to the source or a new Filter show up without
        /// Refresh.
        /// </summary>
        public IEnumerator GetEnumerator() => _source.Cast<object>().Where(x => Filter == null || Filter(x)).GetEnumerator();

        public bool MoveCurrentToPosition(int position)
        {
            // Takes any position without a range check and always reports success.
            CurrentPosition = position;
            return true;
        }

        public bool CanFilter => true;
        public bool CanGroup => false;
        public bool CanSort => false;
        public CultureInfo Culture { get; set; }
        /// <summary>
        /// The position indexes the filtered sequence, not the source. ElementAtOrDefault gives
        /// null when the position is out of range.
        /// </summary>
        public object CurrentItem => this.Cast<object>().ElementAtOrDefault(CurrentPosition);
        public ObservableCollection<GroupDescription> GroupDescriptions => null;
        public ReadOnlyObservableCollection<object> Groups => null;
        public bool IsCurrentAfterLast => false;
        public bool IsCurrentBeforeFirst => CurrentPosition < 0;
        public bool IsEmpty => !GetEnumerator().MoveNext();
        public SortDescriptionCollection SortDescriptions => null;
        public IEnumerable SourceCollection => _source;
        /// <summary>
        /// Adding or removing handlers does nothing, so subscribers are never notified.
        /// </summary>
        public event EventHandler CurrentChanged { add { } remove { } }
        public event CurrentChangingEventHandler CurrentChanging { add { } remove { } }
        public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { } }
        public bool Contains(object item) => this.Cast<object>().Contains(item);
        /// <summary>
        /// Throws NotSupportedException, so code under test must not call it.
        /// </summary>
        public IDisposable DeferRefresh() => throw new NotSupportedException();
        /// <summary>
        /// An item that is not in the view gives IndexOf -1, which leaves no current item.
        /// </summary>
        public bool MoveCurrentTo(object item) => MoveCurrentToPosition(this.Cast<object>().ToList().IndexOf(item));
        public bool MoveCurrentToFirst() => MoveCurrentToPosition(0);
        public bool MoveCurrentToLast() => MoveCurrentToPosition(this.Cast<object>().Count() - 1);
        public bool MoveCurrentToNext() => MoveCurrentToPosition(CurrentPosition + 1);
        public bool MoveCurrentToPrevious() => MoveCurrentToPosition(CurrentPosition - 1);
        public void Refresh() { }
    }
}
