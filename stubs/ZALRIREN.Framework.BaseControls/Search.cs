// Stand-in for the host framework's search sources: a provider keeps the items it was given and
// filters them (and, where it has one, its own source) by the typed text.
using System.Collections.Generic;
using System.Linq;
using ZALRIREN.Framework.Components;

namespace ZALRIREN.Framework.BaseControls
{
    public interface ISearchItemFormatter
    {
        /// <summary>Text shown in the suggestion list.</summary>
        string GetDisplayText(object item);

        /// <summary>Text put into the box when the item is chosen.</summary>
        string GetItemText(object item);

        /// <summary>Text the typed text is matched against.</summary>
        string GetSearchText(object item);
    }

    public abstract class SearchItemFormatter<T> : ISearchItemFormatter
    {
        string ISearchItemFormatter.GetDisplayText(object item) => GetDisplayText((T)item);

        string ISearchItemFormatter.GetItemText(object item) => GetItemText((T)item);

        string ISearchItemFormatter.GetSearchText(object item) => GetSearchText((T)item);

        protected abstract string GetDisplayText(T item);

        protected abstract string GetItemText(T item);

        protected abstract string GetSearchText(T item);
    }

    public class DefaultSearchItemFormatter : SearchItemFormatter<object>
    {
        public static readonly ISearchItemFormatter Instance = new DefaultSearchItemFormatter();

        protected override string GetDisplayText(object item) => item?.ToString();

        protected override string GetItemText(object item) => item?.ToString();

        protected override string GetSearchText(object item) => item?.ToString();
    }

    public interface ISourceProvider
    {
        ISearchItemFormatter Formatter { get; }

        /// <summary>The matches among the added items, then the source's own matches not already found.</summary>
        IEnumerable<object> Search(string text);
    }

    public abstract class SourceProvider<T> : ISourceProvider
    {
        private readonly List<T> _searchItems = new List<T>();

        public abstract ISearchItemFormatter Formatter { get; }

        public void AddItem(T item)
        {
            _searchItems.Add(item);
        }

        public IEnumerable<object> Search(string text)
        {
            var result = Filter(text, _searchItems).ToList();
            result.AddRange(Filter(text).Where(x => !result.Any(r => AreEqual(r, x))));
            return result.Cast<object>();
        }

        protected abstract bool AreEqual(T item, T comparedItem);

        /// <summary>Matches from the source itself.</summary>
        protected abstract IEnumerable<T> Filter(string text);

        /// <summary>Matches among the added items.</summary>
        protected abstract IEnumerable<T> Filter(string text, IEnumerable<T> exists);
    }

    /// <summary>A provider without a source of its own: it only filters the added items.</summary>
    public abstract class SourceFilter<T> : SourceProvider<T>
    {
        protected override IEnumerable<T> Filter(string text) => Enumerable.Empty<T>();
    }

    /// <summary>Suggests fields whose header contains the typed text.</summary>
    public class SearchFieldProvider : SourceFilter<FieldDefinition>
    {
        public override ISearchItemFormatter Formatter { get; } = new FieldFormatter();

        protected override bool AreEqual(FieldDefinition item, FieldDefinition comparedItem) => item.Header == comparedItem.Header;

        protected override IEnumerable<FieldDefinition> Filter(string text, IEnumerable<FieldDefinition> exists)
        {
            return exists.Where(x => Formatter.GetSearchText(x)?.Contains(text) == true);
        }

        private class FieldFormatter : SearchItemFormatter<FieldDefinition>
        {
            protected override string GetDisplayText(FieldDefinition item) => item.Header;

            protected override string GetItemText(FieldDefinition item) => item.Header;

            protected override string GetSearchText(FieldDefinition item) => item.Header;
        }
    }
}
