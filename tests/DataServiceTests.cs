/*
 * Tests DataService after EnsureInit has loaded its data: the date-keyed raw tables, the portfolio
 * tree, the grid and catalogue layout templates, the indicator groups and the formatted overview
 * block values. Each test builds its own service through LoadAsync, so no loaded state is shared
 * between tests. Every assertion pins an exact value, so any change to the loaded data must be
 * matched here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alnonex.Framework.Api;
using Xunit;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Util;

namespace ZALRIREN.Plugins.PortfolioPanorama.Tests
{
    public class DataServiceTests
    {
        /// <summary>
        /// Latest date in the loaded data, used as the key for GetRawData and GetBlockValue.
        /// </summary>
        private static readonly DateTime Newest = new DateTime(2022, 6, 28);

        private static async Task<DataService> LoadAsync()
        {
            var service = new DataService(new LoggerContext());
            // EnsureInit must report success before any other member is read, or every later
            // assertion would run on an unloaded service.
            Assert.True(await service.EnsureInit());
            return service;
        }

        [Fact]
        public async Task Load_GivesTablesTreeTemplatesIndicatorsAndOverview()
        {
            var service = await LoadAsync();

            var data = service.GetRawData();
            // Comparing arrays checks order as well, so the keys must come out newest first.
            Assert.Equal(new[] { Newest, new DateTime(2022, 6, 27), new DateTime(2022, 6, 24) }, data.Keys.ToArray());
            Assert.All(data.Values, table => Assert.Equal(3, table.Rows.Count));
            Assert.Equal("220205.IB", data[Newest].Rows[0]["债券代码"]);

            Assert.Equal("风控组合", service.RootNode.Header);
            Assert.Equal(new[] { "自营", "资管" }, service.RootNode.Nodes.Select(x => x.Header));

            var detail = service.LayoutData.Collection[DataService.SystemDefault];
            Assert.True(detail.IsSystemDefault);
            // The system default grid template holds one text entry per column of the newest
            // table, starting with the date column.
            Assert.Equal(data[Newest].Columns.Count, detail.TextCollection.Count);
            Assert.Equal("日期", detail.TextCollection[0].FieldName);
            // The catalogue template holds the six overview blocks that are checked in detail
            // further down.
            Assert.Equal(6, service.CatalogueLayoutData.Collection[DataService.SystemDefault].TextCollection.Count);

            Assert.Equal(new[] { "累计损益", "已实现损益", "到期收益率" }, service.LayoutData.Indicators["收益指标"]);
            Assert.Equal(new[] { "修正久期", "DV01" }, service.LayoutData.Indicators["风险指标"]);

            // Shows the overview format for this block: a thousands separator and two decimals.
            Assert.Equal("12,563.46", service.GetBlockValue("总资产", Newest));
        }

        [Fact]
        public async Task FieldDefinitions_ReadTickFlagsDecimalPlacesAndStyle()
        {
            var service = await LoadAsync();

            // Fields are looked up by their name in the loaded data.
            var principal = service.GetOneField("名义本金");
            Assert.True(principal.IsTotalSum);
            Assert.True(principal.IsGroupSum);
            Assert.Equal("N2Setting", principal.TextSetting);
            Assert.Equal("LyLightweightCell", principal.CellStyle);

            var valuation = service.GetOneField("全价估值");
            Assert.True(valuation.IsTotalSum);
            Assert.False(valuation.IsGroupSum);
            Assert.Equal("N4Setting", valuation.TextSetting);

            Assert.Equal("YellowLightweightCell", service.GetOneField("修正久期").CellStyle);

            var code = service.GetOneField("债券代码");
            Assert.False(code.IsTotalSum || code.IsGroupSum);
            Assert.Null(code.TextSetting);

            // An unknown name or a null name gives null and does not throw.
            Assert.Null(service.GetOneField("不存在"));
            Assert.Null(service.GetOneField(null));
        }

        [Fact]
        public async Task Overview_FormatsByFormmatAndShowsOnlyShowOne()
        {
            var service = await LoadAsync();

            // The number of decimals differs between blocks, four here against none for the count
            // below, so each block is formatted by its own setting.
            Assert.Equal("2.8123", service.GetBlockValue("到期收益率", Newest));
            Assert.Equal("3", service.GetBlockValue("持仓数量", Newest));
            // An older date gives that date's own value, not the newest one.
            Assert.Equal("12,487.05", service.GetBlockValue("总资产", new DateTime(2022, 6, 24)));

            var blocks = service.CatalogueLayoutData.Collection[DataService.SystemDefault].TextCollection.Cast<GridTextInfo>().ToList();
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, blocks.Select(x => x.No));
            // `!= true` counts both false and null as hidden, and only this one block is hidden.
            Assert.Equal(new[] { "杠杆率" }, blocks.Where(x => x.IsVisible != true).Select(x => x.Header));
        }

        [Fact]
        public async Task Overview_UnknownKeyOrDateGivesEmptyString()
        {
            var service = await LoadAsync();

            Assert.Equal(string.Empty, service.GetBlockValue("不存在", Newest));
            // This date falls between two loaded dates but is not a key, so no nearby date is used
            // instead.
            Assert.Equal(string.Empty, service.GetBlockValue("总资产", new DateTime(2022, 6, 25)));
            Assert.Equal(string.Empty, service.GetBlockValue(null, Newest));
        }

        [Fact]
        public async Task Tree_PutsLevelsUnderTheLastParentsAndChecksTheFirstLeaf()
        {
            var service = await LoadAsync();

            var own = service.RootNode.Nodes[0];
            // Only the second-level nodes directly under the root are top nodes; the leaves
            // checked below are not.
            Assert.True(own.IsTopNode);
            Assert.Equal(new[] { "固收投资", "权益投资" }, own.Nodes.Select(x => x.Header));
            Assert.Equal(new[] { "利率债组合", "信用债组合" }, own.Nodes[0].Nodes.Select(x => x.Header));
            Assert.Equal(new[] { "可转债组合" }, own.Nodes[1].Nodes.Select(x => x.Header));
            Assert.Equal(new[] { "专户一号", "专户二号" }, service.RootNode.Nodes[1].Nodes[0].Nodes.Select(x => x.Header));

            var leaves = service.RootNode.Nodes.SelectMany(x => x.Nodes).SelectMany(x => x.Nodes).ToList();
            Assert.All(leaves, x => Assert.False(x.IsTopNode));
            // Exactly one leaf starts checked, the first leaf of the first branch.
            Assert.Equal(new[] { "利率债组合" }, leaves.Where(x => x.IsChecked == true).Select(x => x.Header));
        }
    }
}
