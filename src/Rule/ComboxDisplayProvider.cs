/*
 * Supplies the search-box framework with BoxInfo items. The provider compares boxes and filters
 * them by Name. The formatter shows, inserts and searches each box by its Name as well.
 */
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using System.Collections.Generic;
using System.Linq;

namespace ZALRIREN.Plugins.PortfolioPanorama.Rule
{
    internal class ComboxDisplayProvider : SourceFilter<BoxInfo>
    {
        public override ISearchItemFormatter Formatter => new BoxInfoFormatter();

        protected override bool AreEqual(BoxInfo item, BoxInfo comparedItem)
        {
            return item.Name == comparedItem.Name;
        }

        protected override IEnumerable<BoxInfo> Filter(string text, IEnumerable<BoxInfo> exists)
        {
            // Case-insensitive substring match on Name using the invariant culture, so "ab" finds
            // "XaBy". An empty text matches every box, because IndexOf returns 0 for it.
            return exists.Where(x => x.Name.IndexOf(text, System.StringComparison.InvariantCultureIgnoreCase) >= 0);
        }
    }

    internal class BoxInfoFormatter : SearchItemFormatter<BoxInfo>
    {
        protected override string GetDisplayText(BoxInfo item)
        {
            return item.Name;
        }

        protected override string GetItemText(BoxInfo item)
        {
            return item.Name;
        }

        protected override string GetSearchText(BoxInfo item)
        {
            return item.Name;
        }
    }
}
