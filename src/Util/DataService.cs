/*
 * Loads the portfolio panorama's configuration and demo data from Excel or CSV files under the
 * application's Resource\Config folder and serves it through IPortfolioService. The constructor
 * starts ReadExcel on a background task. That task fills the detail tables by date, the column
 * definitions and default layout, the portfolio tree, the indicator groups, the overview values by
 * key and date, and the calendar's blackout dates. Callers should await EnsureInit before
 * querying, because the query methods read state that the load is still writing.
 */
using Alnonex.Framework.Api;
using ZALRIREN.Framework.Components;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using Alnonex.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.Util
{
    public class DataService : IPortfolioService
    {
        /// <summary>
        /// Name given to the generated default layouts of both the detail grid and the overview.
        /// </summary>
        public const string SystemDefault = "系统默认";
        private readonly Dictionary<DateTime, List<PortfolioDetail>> _table;
        private readonly ILoggerContext _loggerContext;
        /// <summary>
        /// Completed by ReadExcel; EnsureInit hands its task to callers.
        /// </summary>
        private readonly TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Calendar days with no detail rows, filled by AddToBlackoutDate.
        /// </summary>
        private List<DateTime> _blackoutDates;
        /// <summary>
        /// Overview values: row key from the overview sheet's first column, then date, then display
        /// text.
        /// </summary>
        private readonly Dictionary<string, SortedList<DateTime, string>> _overview;
        /// <summary>
        /// Raw "Show" cell per overview key, taken from the key's first row; GetDefault treats "1"
        /// as visible.
        /// </summary>
        private readonly Dictionary<string, string> _overviewVisibility;
        /// <summary>
        /// Column definitions by field name, where the first occurrence in the format sheet wins;
        /// read by GetOneField.
        /// </summary>
        private readonly Dictionary<string, FieldDefinition> _columnsDict;
        /// <summary>
        /// Detail sheet rows grouped by their parsed date, each group in its own table with the
        /// sheet's column names.
        /// </summary>
        private readonly Dictionary<DateTime, DataTable> _detailTable;
        private readonly ICollection<UnBoundTemplate> _unBoundExpressionCollection;
        public ICollection<UnBoundTemplate> UnBoundExpressionCollection => LayoutData.UnBoundExpressionCollection;
        private PortfolioNode _portfolioRoot;
        /// <summary>
        /// Set once the first leaf node has been auto-checked, so only one node in the tree starts
        /// checked.
        /// </summary>
        private bool _isFirstCheck;

        public DataService(ILoggerContext loggerContext)
        {
            _loggerContext = loggerContext;
            _table = new Dictionary<DateTime, List<PortfolioDetail>>();
            _tcs = new TaskCompletionSource<bool>();
            _blackoutDates = new List<DateTime>();
            _overview = new Dictionary<string, SortedList<DateTime, string>>();
            _overviewVisibility = new Dictionary<string, string>();
            _columnsDict = new Dictionary<string, FieldDefinition>();
            _detailTable = new Dictionary<DateTime, DataTable>();
            _unBoundExpressionCollection = new List<UnBoundTemplate>();
            _portfolioRoot = new PortfolioNode();
            LayoutData= new DetailLayout();
            CatalogueLayoutData=new CatalogueLayout();
            // Loading runs off the caller's thread, so LayoutData and CatalogueLayoutData are
            // created first; the load writes into both.
            Task.Run(ReadExcel);
        }

        /// <summary>
        /// Returns the live dictionary itself, so the caller sees the same tables that ReadExcel
        /// filled.
        /// </summary>
        public Dictionary<DateTime, DataTable> GetRawData() => _detailTable;

        private DataTable GenerateTable(DataColumnCollection columnCollection)
        {
            // Copies only the column names. Columns added by name alone are string-typed, so the
            // new table keeps no source column types or constraints.
            var tab = new DataTable();
            foreach (DataColumn column in columnCollection)
            {
                tab.Columns.Add(column.ColumnName);
            }
            return tab;
        }

        private void AddRow(DataTable tab, DataRow row)
        {
            // Copies each value by column name, so the source row must have every column of the
            // target table.
            var dataRow = tab.NewRow();
            foreach (DataColumn column in tab.Columns)
            {
                dataRow[column.ColumnName] = row[column.ColumnName];
            }
            tab.Rows.Add(dataRow);
        }

        private void ReadExcel()
        {
            // Steps run in order: the field config is read after the detail sheet loads, and the
            // blackout dates need the finished detail tables. A missing or unreadable detail sheet
            // or format sheet ends the load early, with nothing else read.
            try
            {
                //1.读取明细表格源数据
                if (!GetDataTable("组合全景明细表格数据.xlsx", out var dtDetail))
                    return;
                var result = ReadFieldConfig(dtDetail);
                if (result == null)
                    return;
                AddToDetail(dtDetail);
                LayoutData.GeneratorDefault(result, SystemDefault);

                //2.读取组合树
                ReadPortfolioTree();
                //3.读取"组合全景指标"表格
                ReadIndicator();
                //4.读取概览的表格数据
                ReadCatalogue();
                //6.两个表格均有的日期确定不可见范围
                AddToBlackoutDate();
            }
            catch (Exception e)
            {
                // The exception is logged and stored in the task, so awaiting EnsureInit rethrows
                // it; the TrySetResult in finally then has no effect.
                _loggerContext.Logger.Error(e);
                _tcs.TrySetException(e);
            }
            finally
            {
                // Also runs after an early return, so a missing file still completes EnsureInit
                // with true.
                _tcs.TrySetResult(true);
            }
        }

        private void ReadPortfolioTree()
        {
            // Builds the tree from the tree sheet by column position. Column 0 names the root and
            // column 1 a top-level group. Column 2 is a child of the last group, and column 4 a
            // leaf under the last group and child. Column 3 and blank cells are skipped but still
            // advance the position.
            if (!GetDataTable("风控组合树.xlsx", out var dt))
                return;

            _portfolioRoot.IsTopNode = true;
            string parentHeader = string.Empty;
            string header = string.Empty;
            foreach (DataRow row in dt.Rows)
            {
                // Example: rows ("R"), ("", "G"), ("", "", "S"), ("", "", "", "", "L") give the
                // tree R > G > S > L, with L checked as the first leaf.
                var cellIndex = 0;
                foreach (DataColumn column in dt.Columns)
                {
                    var rowData = row.Field<string>(column);
                    if (string.IsNullOrWhiteSpace(rowData))
                    {
                        cellIndex++;
                        continue;
                    }

                    if (cellIndex == 0)
                    {
                        _portfolioRoot.Header = rowData;
                        // A value in column 0 replaces the root's child list, so it must come
                        // before any group rows or those groups are dropped.
                        _portfolioRoot.Nodes = new ObservableCollection<PortfolioNode>();
                    }
                    else if (cellIndex == 1)
                    {
                        _portfolioRoot.Nodes.Add(CreateNode(rowData, true));
                        parentHeader = rowData;
                    }
                    else if (cellIndex == 2)
                    {
                        header = rowData;
                        // Second-level nodes are also created as top nodes; only column 4 leaves
                        // pass false and can be auto-checked.
                        AddNode(_portfolioRoot.Nodes, parentHeader, rowData, true);
                    }
                    else if (cellIndex == 4)
                    {
                        AddTreeNode(_portfolioRoot.Nodes, parentHeader, header, rowData);
                    }

                    cellIndex++;
                }
            }
        }

        private PortfolioNode CreateNode(string rowData, bool isTopNode)
        {
            var node = new PortfolioNode
            {
                Header = rowData,
                IsTopNode = isTopNode,
                Nodes = new ObservableCollection<PortfolioNode>()
            };
            // Only non-top nodes qualify, and only the first one created by this service instance.
            if (!isTopNode && !_isFirstCheck)
            {
                node.IsChecked = true;
                _isFirstCheck = true;
            }
            return node;
        }

        private void AddNode(ICollection<PortfolioNode> nodes, string header, string rowData, bool isTopNode)
        {
            // With repeated headers the first match is used; an unknown parent header adds
            // nothing.
            var nodeObj = nodes.FirstOrDefault(x => x.Header == header);
            nodeObj?.Nodes.Add(CreateNode(rowData, isTopNode));
        }

        private void AddTreeNode(ICollection<PortfolioNode> nodes, string headerTwo, string headerThree, string rowData)
        {
            var nodeObj = nodes.FirstOrDefault(t => t.Header == headerTwo);
            if (nodeObj != null) AddNode(nodeObj.Nodes, headerThree, rowData, false);
        }

        private void AddToBlackoutDate()
        {
            // The first and last entries in dictionary enumeration order are taken as the latest
            // and earliest dates, so the loop runs only when detail rows arrived in descending
            // date order. Each day in between without a detail table becomes a blackout date. For
            // example, entries for the 5th and the 2nd with nothing on the 3rd and 4th black out
            // those two days. With one date nothing is added; with none, both keys default and
            // DateTime.MinValue is added once.
            var firstEntry = _detailTable.FirstOrDefault();
            var lastEntry = _detailTable.LastOrDefault();
            var maxTime = firstEntry.Key;
            var minTime = lastEntry.Key;
            for (var time = minTime; time <= maxTime; time = time.AddDays(1))
            {
                if (!_detailTable.TryGetValue(time, out _))
                {
                    _blackoutDates.Add(time);
                }
            }
        }

        private void ReadIndicator()
        {
            if (!GetDataTable("组合全景指标.xlsx", out var dtIndicator))
                return;
            var tabcols = dtIndicator.Columns;
            var indicatorNames = new List<string>();
            foreach (DataColumn col in tabcols)
            {
                // Every column with a header that is not blank and does not start with "Column" is
                // an indicator group.
                if (string.IsNullOrWhiteSpace(col.ColumnName) || col.ColumnName.StartsWith("Column"))
                    continue;
                indicatorNames.Add(col.ColumnName);
            }
            var indiDic = LayoutData.Indicators;
            foreach (DataRow row in dtIndicator.Rows)
            {
                foreach (var colName in indicatorNames)
                {
                    var rowData = row.Field<string>(colName);
                    if (string.IsNullOrWhiteSpace(rowData))
                        continue;
                    // Each non-blank cell is appended to its group's list in sheet order, with
                    // duplicates kept.
                    if (indiDic.TryGetValue(colName, out var indiList))
                    {
                        indiList.Add(rowData);
                    }
                    else
                    {
                        indiList = new List<string> { rowData };
                        indiDic.Add(colName, indiList);
                    }
                }
            }
        }

        private void AddToDetail(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                // A date that fails to parse leaves DateTime.MinValue, so all such rows are
                // grouped under that key.
                DateTime.TryParse(row.Field<string>("日期"), out var date);
                if (_detailTable.TryGetValue(date, out var table))
                {
                    AddRow(table, row);
                }
                else
                {
                    table = GenerateTable(dt.Columns);
                    AddRow(table, row);
                    _detailTable.Add(date, table);
                }
            }
        }

        //格式定义表格读取
        private List<FieldDefinition> ReadFieldConfig(DataTable dt)
        {
            // Reads the format sheet. Each row's first cell names a field, and later cells set its
            // options by column position.
            var partResult = GetDataTable("demo指标数据格式定义.xlsx", out var dataTableRes);
            if (dataTableRes == null || !partResult)
                return null;
            //可能重复的字段，只保存指标字段信息
            Dictionary<string, FieldDefinition> checkCollection = new Dictionary<string, FieldDefinition>();
            //给列默认显示指标的结果
            List<FieldDefinition> layoutResult = new List<FieldDefinition>();

            //处理excel表格数据
            foreach (DataRow config in dataTableRes.Rows)
            {
                var cellIndex = 0;
                // Rows with the same name share one FieldDefinition in checkCollection, so a later
                // duplicate row adds to the settings of the earlier one.
                string columnName = config[0].ToString();

                foreach (DataColumn col in dataTableRes.Columns)
                {
                    var colName = col.ColumnName;
                    if (!checkCollection.TryGetValue(columnName, out _))
                    {
                        checkCollection[columnName] = new FieldDefinition();
                    }
                    // Columns whose header is blank or contains "Column" are skipped but still
                    // counted, so cellIndex stays the absolute column position.
                    if (string.IsNullOrWhiteSpace(colName) || colName.Contains("Column"))
                    {
                        cellIndex++;
                        continue;
                    }
                    var rowData = config.Field<string>(colName);
                    if (string.IsNullOrWhiteSpace(rowData))
                    {
                        cellIndex++;
                        continue;
                    }

                    if (checkCollection.TryGetValue(columnName, out var definition))
                    {
                        // Columns 1 and 2 are true only for "√", and column 3 is ignored. Column 4
                        // takes a whole number, e.g. "2" gives TextSetting "N2Setting" plus the
                        // lightweight cell style. Column 5 sets CellStyle to its raw text,
                        // overriding column 4's style because it is processed later.
                        switch (cellIndex)
                        {
                            case 1:
                                definition.IsTotalSum = "√" == rowData;
                                break;
                            case 2:
                                definition.IsGroupSum = "√" == rowData;
                                break;
                            case 3:
                                break;
                            case 4:
                                if (int.TryParse(rowData, out var position))
                                {
                                    definition.TextSetting = $"N{position}Setting";
                                    definition.CellStyle = "LyLightweightCell";
                                }
                                break;
                            case 5:
                                definition.CellStyle = rowData;
                                break;
                        }
                    }
                    cellIndex++;
                }
                //处理查重结果,填充了默认列表。这个默认列表的顺序和Excel中的顺序是一致的。
                if (checkCollection.TryGetValue(columnName, out var findResult))
                {
                    // Each row adds its own clone, so a repeated field appears once per occurrence
                    // in the default layout, while _columnsDict keeps only the first clone.
                    var newDefinition = findResult.Clone();
                    // Two field names get a slash in their header, e.g. "总损益杠杆前规模" shows as
                    // "总损益/杠杆前规模"; other headers equal the field name.
                    newDefinition.Header=(columnName== "总损益杠杆前规模")? "总损益/杠杆前规模" : (columnName== "总损益杠杆后规模")? "总损益/杠杆后规模" : columnName;
                    newDefinition.FieldName= columnName;
                    layoutResult.Add(newDefinition);
                    if (!_columnsDict.TryGetValue(columnName, out _))
                    {
                        _columnsDict.Add(columnName, newDefinition);
                    }
                }
            }
            return layoutResult;
        }

        private void ReadCatalogue()
        {
            // Reads the overview sheet. Column 0 holds the row key, "Show" the visibility and
            // "Formmat" an optional number format. Every header that parses as an integer is a
            // date column.
            if (!GetDataTable("总览看板demo数据.xlsx", out var overView))
                return;
            var tabcols = overView.Columns;
            var colNameList = new List<string>();
            foreach (DataColumn col in tabcols)
            {
                if (string.IsNullOrWhiteSpace(col.ColumnName) || col.ColumnName.StartsWith("Column"))
                    continue;
                colNameList.Add(col.ColumnName);
            }

            var baseDate = new DateTime(1899, 12, 30);
            foreach (DataRow row in overView.Rows)
            {
                var keyName = row[0].ToString();
                // Rows with a blank key are skipped; for a repeated key the first row's visibility
                // is kept.
                if(string.IsNullOrWhiteSpace(keyName)) continue;
                if (!_overviewVisibility.TryGetValue(keyName, out _))
                    _overviewVisibility.Add(keyName, row.Field<string>("Show"));
                foreach (var colName in colNameList)
                {
                    var format = row.Field<string>("Formmat");
                    var s = row.Field<string>(colName);
                    // A non-blank format applies only when the cell parses as a float, e.g. format
                    // "F2" turns "3.14159" into "3.14"; otherwise the raw cell text is stored.
                    var result = (!string.IsNullOrWhiteSpace(format) && float.TryParse(s, out var f)) ? f.ToString(format) : s;
                    // Integer headers count days from baseDate, so header 10 maps to ten days
                    // after it. Other columns are formatted but never stored.
                    if (int.TryParse(colName, out var day))
                    {
                        var outerDate = baseDate.AddDays(day);
                        SortedList<DateTime, string> comInner = null;
                        if (_overview.TryGetValue(keyName, out comInner))
                        {
                            // SortedList.Add throws on a date already present for this key;
                            // ReadExcel's catch logs it and faults EnsureInit.
                            comInner.Add(outerDate, result);
                        }
                        else
                        {
                            comInner = new SortedList<DateTime, string> { { outerDate, result } };
                            _overview.Add(keyName, comInner);
                        }
                    }
                }
            }
            // Builds the default overview layout from the collected keys, so it must run after the
            // loop.
            CatalogueLayoutData.GeneratorDefault(GetDefault(), SystemDefault);
        }

        private bool GetDataTable(string excelName, out DataTable dt)
        {
            // Files are looked up in Resource\Config under the application base directory.
            var path = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,Path.Combine("Resource", "Config\\"));
            //读取表格
            var dataTableRes = ExcelUtil.ExcelOrCsvToDataTable(out dt, Path.Combine(path, excelName));
            // False when the helper reports failure or yields no table.
            if (dt == null || !dataTableRes)
            {
                return false;
            }
            return true;
        }

        private PortfolioDetail CreatePortfolioDetail(DataRow row)
        {
            // Maps one detail row to a PortfolioDetail by the sheet's column names; date and
            // numeric columns go through ExcelUtil helpers, and text columns are read as strings.
            return new PortfolioDetail
            {
                //日期	债券代码	债券简称	交易场所简称	证券细类	是否城投	发行期限	剩余期限	行业	企业性质	修正久期	DV01	内部评级-主体	内部评级-债项	估值收益率(到期)	全价估值	净价估值	票面利率	全价成本	名义本金	可用面额(T+0)	可用面额(T+1)
                Day = ExcelUtil.Date(row, "日期"),
                StockCode = row.Field<string>("债券代码"),
                StockName = row.Field<string>("债券简称"),
                Market = row.Field<string>("交易场所简称"),
                AccountingType = row.Field<string>("证券细类"),
                IsUrbanInvestment = row.Field<string>("是否城投"),
                IssueTerm = ExcelUtil.Field(row, "发行期限"),
                RemainingTerm = ExcelUtil.Field(row, "剩余期限"),
                Industry = row.Field<string>("行业"),
                BusinessNature = row.Field<string>("企业性质"),
                CorrectedDuration = ExcelUtil.Field(row, "修正久期"),
                PVBP = ExcelUtil.Field(row, "PVBP"),
                DV01 = ExcelUtil.Field(row, "DV01"),
                InternalRatingsMain = row.Field<string>("内部评级-主体"),
                InternalRatingsDebt = row.Field<string>("内部评级-债项"),
                ValuationYieldMaturity = ExcelUtil.Field(row, "估值收益率（到期）"),
                FullPriceValuation = ExcelUtil.Field(row, "全价估值"),
                NetPriceValuation = ExcelUtil.Field(row, "净价估值"),
                CouponRate = ExcelUtil.Field(row, "票面利率"),
                FullPriceCost = ExcelUtil.Field(row, "全价成本"),
                NotionalPrincipal = ExcelUtil.Field(row, "名义本金"),
                AvailableT0 = ExcelUtil.Field(row, "可用面额（T+0）"),
                AvailableT1 = ExcelUtil.Field(row, "可用面额（T+1）"),
            };
        }

        public Task<bool> EnsureInit()
        {
            // Completes when ReadExcel finishes: true even when a file was missing, and faulted
            // only when loading threw.
            return _tcs.Task;
        }

        /// <summary>
        /// 第一次加载总览
        /// </summary>
        /// <returns></returns>
        private IEnumerable<GridTextInfo> GetDefault()
        {
            // Numbers overview keys 1, 2, 3 and so on in dictionary enumeration order. Every key
            // in _overview has a visibility entry, because ReadCatalogue stores it before any
            // values. Only a "Show" value of exactly "1" makes a key visible.
            var result = new List<GridTextInfo>(_overview.Count);
            var position = 0;
            foreach (var temp in _overview)
            {
                var key = temp.Key;
                if (_overviewVisibility.TryGetValue(key, out var isVisible))
                {
                    result.Add(BuildGridText(key, position + 1, isVisible == "1"));
                }
                position++;
            }
            return result;
        }

        private GridTextInfo BuildGridText(string header, int index, bool visible)
        {
            return new GridTextInfo()
            {
                Header = header,
                No = index,
                IsVisible = visible
            };
        }

        public string GetBlockValue(string dictKey, DateTime time)
        {
            // Returns an empty string, never null, for a null key, an unknown key or a date with
            // no value.
            if (dictKey != null)
            {
                if (_overview.TryGetValue(dictKey, out var comInner))
                {
                    if (comInner.TryGetValue(time, out var result))
                    {
                        return result;
                    }
                }
            }
            return string.Empty;
        }

        public IList<CalendarDateRange> GetBlackoutDates()
        {
            // One single-day range per blackout date, suited to a Calendar's BlackoutDates.
            var result = new List<CalendarDateRange>(_blackoutDates.Count);
            foreach (var time in _blackoutDates)
            {
                result.Add(new CalendarDateRange(time));
            }
            return result;
        }

        /// <summary>
        /// 获得一个列，表格的实时数据需要使用c#代码显示
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public FieldDefinition GetOneField(string columnName)
        {
            // Null for a null name or a name not found in the format sheet.
            if (columnName == null)
                return null;
            if (_columnsDict.TryGetValue(columnName, out FieldDefinition value))
                return value;
            return null;
        }

        public PortfolioNode RootNode => _portfolioRoot;
        public IDetailData LayoutData { get; set; }
        public IDetailData CatalogueLayoutData { get; set; }
    }
}
