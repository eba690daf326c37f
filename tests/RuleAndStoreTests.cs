/*
 * Four independent tests: substring search in the combo box provider, exact search in the plain
 * provider, the custom column store, and the pie items of the structural view model.
 */
using System.Linq;
using Alnonex.Framework.Api;
using Xunit;
using ZALRIREN.Framework.Components;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Rule;
using ZALRIREN.Plugins.PortfolioPanorama.View;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.Tests
{
    public class RuleAndStoreTests
    {
        [Fact]
        public void ComboxDisplayProvider_FindsNamesContainingTextIgnoringCase()
        {
            var provider = new ComboxDisplayProvider();
            provider.AddItem(new BoxInfo { Name = "债券" });
            provider.AddItem(new BoxInfo { Name = "Bond Fund" });
            provider.AddItem(new BoxInfo { Name = "基金" });

            // "bond" matches "Bond Fund" through case-insensitive containment. Neither of the
            // other names contains it.
            var found = provider.Search("bond").ToList();

            Assert.Equal(new[] { "Bond Fund" }, found.Select(provider.Formatter.GetDisplayText));
            Assert.Equal("Bond Fund", provider.Formatter.GetItemText(found[0]));
        }

        [Fact]
        public void SearchProvider_FindsOnlyExactMatchesWithCase()
        {
            var provider = new SearchProvider();
            provider.AddItem("Alpha");
            provider.AddItem("AlphaBeta");

            // Search is exact and case-sensitive, so neither a lowercase query nor the longer
            // "AlphaBeta" matches.
            Assert.Empty(provider.Search("alpha"));
            Assert.Equal(new object[] { "Alpha" }, provider.Search("Alpha"));
        }

        [Fact]
        public void CustomColumnStore_RefusesDuplicateNamesAndReturnsTheLiveList()
        {
            // A new store starts with no custom columns, so the name is free.
            IPortfolioPanoramaDataService store = new PortfolioPanoramaDataService();
            Assert.False(store.CheckCustomColumnName("自定义字段1"));

            var columns = store.SelectCustomColumns();
            Assert.True(store.AddCustomColumns(new UnBoundTemplate { UnBoundName = "自定义字段1", UnBoundExpression = "[名义本金]*2" }));
            // A second add with a name already present fails, even with a different expression.
            Assert.False(store.AddCustomColumns(new UnBoundTemplate { UnBoundName = "自定义字段1" }));

            // The same list instance comes back each time, so the list fetched before the add
            // already holds the new column.
            Assert.Same(columns, store.SelectCustomColumns());
            Assert.Equal("[名义本金]*2", columns.Single().UnBoundExpression);
            Assert.True(store.CheckCustomColumnName("自定义字段1"));
        }

        [Fact]
        public void StructuralViewModel_GivesSharesInPercentAndValuesInTenThousands()
        {
            // Built with a null second argument; the pie items come from the view model's own
            // data.
            var items = new StructuralViewModel(new LoggerContext(), null).PieItems;

            Assert.Equal(new[] { "债券1", "债券2", "债券3", "债券4", "债券5" }, items.Select(x => x.Name));
            // The rates sum to 100 within three decimals, so they are percentages.
            Assert.Equal(100, items.Sum(x => x.Rate), 3);
            Assert.Equal(49.32, items[2].Rate, 2);
            Assert.Equal(63.1359, items[2].Value, 4);
        }
    }
}
