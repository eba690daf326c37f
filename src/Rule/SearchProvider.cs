/*
 * String search provider for the search-box framework, using its default formatter. It offers no
 * suggestions of its own. When filtering existing items, it keeps only exact, case-sensitive
 * matches of the typed text.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZALRIREN.Plugins.PortfolioPanorama.Rule
{
    class SearchProvider: ZALRIREN.Framework.BaseControls.SourceProvider<string>
    {

        public override ZALRIREN.Framework.BaseControls.ISearchItemFormatter Formatter => ZALRIREN.Framework.BaseControls.DefaultSearchItemFormatter.Instance;

        protected override bool AreEqual(string item, string comparedItem)
        {
            return item == comparedItem;
        }

        protected override IEnumerable<string> Filter(string text)
        {
            return Enumerable.Empty<string>();
        }

        protected override IEnumerable<string> Filter(string text, IEnumerable<string> exists)
        {
            return exists.Where(x => x == text);
        }
    }
}
