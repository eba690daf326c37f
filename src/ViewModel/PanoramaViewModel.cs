/*
 * View model for a portfolio overview screen. It loads dated raw data from DataService, builds a
 * portfolio tree with search filtering and tracking of checked headers, and fills two views from
 * named layout templates: a catalogue of value blocks and a position-detail table. OnLoaded runs
 * the setup once: it initialises the service, picks the date range, builds the tree and template
 * lists, and renders the selected catalogue template. The detail table is rebuilt when the
 * detail-template or query command runs. Layout dialogs share the same DataService and report the
 * chosen template back through its TemplateName, after which UpdateBox rebuilds the ordered
 * template list. The GridControl and date picker passed in by the view are changed directly, while
 * PortfolioDetailTable is refilled in place.
 */
using DevExpress.Xpf.Grid;
using Alnonex.Framework.Api;
using Alnonex.Framework.PluginBase;
using Alnonex.Framework.Utility;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Components;
using ZALRIREN.Framework.Configuration;
using ZALRIREN.Framework.Configuration.Management;
using ZALRIREN.Framework.DataCenter;
using ZALRIREN.Framework.FCClientInfrastructure.Wpf;
using ZALRIREN.Plugins.PortfolioPanorama.Extensions;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Rule;
using ZALRIREN.Plugins.PortfolioPanorama.Util;
using ZALRIREN.Plugins.PortfolioPanorama.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    public partial class PanoramaViewModel : FCViewModelBase
    {
        #region constructor
        /// <summary>
        /// Only stores the view's controls and services and creates empty collections; no data is
        /// loaded here, that happens in OnLoaded. Each command is bound to a private handler, and
        /// the two generic ones receive the PortfolioNode given as the command parameter.
        /// </summary>
        public PanoramaViewModel(ILoggerContext loggerContext,
                                 IDataCenterContext dataCenterContext,
                                 IConfigurationProvider configurationProvider,
                                 GridControl gridControl,
                                 ZalrirenDatePicker datePicker,
                                 Plugin plugin) : base(loggerContext)
        {
            _plugin = plugin;
            _dataCenterContext = dataCenterContext;
            _configurationProvider = configurationProvider;
            _datePicker = datePicker;
            _searchProvider = new SearchFieldProvider();
            _titles = new List<string>();
            _boxinfoProvider = new ComboxDisplayProvider();
            _service = new DataService(loggerContext);
            _treeItemChangedCmd = new RelayCommand<PortfolioNode>(TreeSelectItemChange);
            _catalogueCollection = new ObservableCollection<IDisplayBlock>();
            _portfolioDetailCollection = new ObservableCollection<PortfolioDetail>();
            _catalogueLayoutCommand = new RelayCommand(HandleCatalogueLayout);
            _openPopupCmd = new RelayCommand(HandleOpenGroupPanel);
            _detailLayoutCommand = new RelayCommand(HandleDetailLayout);
            _closedPositionCommand = new RelayCommand(HandleClosePosition);
            _subjectJumpCommand = new RelayCommand(HandleSubjectJump);
            _startPortfolioCommand = new RelayCommand(HandleStartPortfolio);
            _catalogueTemplateChanged = new RelayCommand(HandleTemplateChanged);
            _detailTemplateChanged = new RelayCommand(HandleDetailChanged);
            _queryCommand = new RelayCommand(HandleQuery);
            _summaryCommand = new RelayCommand(HandleSummary);
            _toggleTopNodeCommand = new RelayCommand<PortfolioNode>(ToggleTopNode);
            _gridControl = gridControl;

            _treeSource = new ObservableCollection<PortfolioNode>();
            _catalogueBoxInfo = new ObservableCollection<BoxInfo>();
            _detailBoxInfo = new ObservableCollection<BoxInfo>();
            _businessBoxInfo = new ObservableCollection<BoxInfo>();
            _businessBoxInfo.Add(new BoxInfo { Name = "债券", Value = "1" });
            _blackoutDates = new ObservableCollection<CalendarDateRange>();
            _columnDefs = new Dictionary<string, FieldDefinition>();
            _defaultColumns = new ObservableCollection<FieldDefinition>();
            _datatable = new System.Data.DataTable();
            _selectRowItems = new ObservableCollection<DataRowView>();
        }

        #endregion

        #region properties

        /// <summary>
        /// 投资组合搜索列表
        /// </summary>
        public SearchFieldProvider SearchProvider { get => _searchProvider; }

        /// <summary>
        /// 子页展示使用的数据源
        /// </summary>
        public ISourceProvider BoxInfoProvider { get => _boxinfoProvider; }


        /// <summary>
        /// 树节点切换时触发
        /// </summary>
        public ICommand TreeItemChangedCmd => _treeItemChangedCmd;

        /// <summary>
        /// 目录布局调整
        /// </summary>
        public ICommand CatalogueLayoutCommand => _catalogueLayoutCommand;

        /// <summary>
        /// 目录列表页弹窗
        /// </summary>
        public ICommand OpenPopupCmd { get => _openPopupCmd; }

        /// <summary>
        /// 明细布局调整
        /// </summary>
        public ICommand DetailLayoutCommand => _detailLayoutCommand;

        /// <summary>
        /// 包含已平仓持仓
        /// </summary>
        public ICommand ClosedPositionCommand => _closedPositionCommand;

        /// <summary>
        /// 主体穿透
        /// </summary>
        public ICommand SubjectJumpCommand => _subjectJumpCommand;

        /// <summary>
        /// 目录页模版切换命令
        /// </summary>
        public ICommand CatalogueTemplateChanged => _catalogueTemplateChanged;
        /// <summary>
        /// 明细页切换命令
        /// </summary>
        public ICommand DetailTemplateChanged => _detailTemplateChanged;

        /// <summary>
        /// Runs HandleQuery, which rebuilds the detail table from the selected detail template.
        /// </summary>
        public ICommand QueryCommand => _queryCommand;

        /// <summary>
        /// 是否包含平仓持仓
        /// </summary>
        public ICommand SummaryCommand => _summaryCommand;

        /// <summary>
        /// 切换顶级节点
        /// </summary>
        public ICommand ToggleTopNodeCommand => _toggleTopNodeCommand;

        /// <summary>
        /// 开始组合构建
        /// </summary>
        public ICommand StartPortfolioCommand => _startPortfolioCommand;
        /// <summary>
        /// 投资组合选中的项目内容
        /// </summary>
        public List<string> Titles { get => _titles; }

        /// <summary>
        /// Titles always returns the same List instance, so bindings see changes to it only when
        /// this raises PropertyChanged; AddTitles calls it after each add or remove.
        /// </summary>
        public void NotifyTitles()
        {
            OnPropertyChanged(nameof(Titles));
        }
        private DateTime? _viewDate;
        public DateTime? ViewDate
        {
            get => _viewDate;
            set => SetProperty(ref _viewDate, value);
        }
        private bool _isOpen;
        /// <summary>
        /// 是否有新通知
        /// </summary>
        public bool IsOpen
        {
            get => _isOpen;
            set => SetProperty(ref _isOpen, value);
        }


        /// <summary>
        /// 目录页展示列表
        /// </summary>
        public ObservableCollection<IDisplayBlock> CatalogueCollection => _catalogueCollection;

        /// <summary>
        /// 持仓明细展示列表
        /// </summary>
        public ObservableCollection<PortfolioDetail> PortfolioDetailCollection => _portfolioDetailCollection;

        /// <summary>
        /// 投资组合左侧树
        /// </summary>
        public ObservableCollection<PortfolioNode> TreeSource => _treeSource;


        /// <summary>
        /// 目录页默认布局格式
        /// </summary>
        public ConcurrentDictionary<string, TemplateInfo> Catalogue => _service.CatalogueLayoutData.Collection;

        /// <summary>
        /// 明细页默认布局格式
        /// </summary>
        public ConcurrentDictionary<string, TemplateInfo> Detail => _service.LayoutData.Collection;

        private ObservableCollection<FieldDefinition> _defaultColumns;
        public ObservableCollection<FieldDefinition> DefaultColumns
        {
            get => _defaultColumns;
            set => SetProperty(ref _defaultColumns, value);
        }

        private string _searchText;
        /// <summary>
        /// 搜索框
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // ShowNode runs on every assignment, even when SetProperty found the value
                // unchanged, and reapplies the filter to the whole tree.
                ShowNode();
            }
        }


        private DateTime? _viewStartDate;

        /// <summary>
        /// 估值日期(开始时间)
        /// </summary>
        public DateTime? ViewStartDate
        {
            get => _viewStartDate;
            set => SetProperty(ref _viewStartDate, value);
        }

        private DateTime? _viewEndDate;

        /// <summary>
        /// 获取估值日期（结束时间）
        /// </summary>
        public DateTime? ViewEndDate
        {
            get => _viewEndDate;
            set => SetProperty(ref _viewEndDate, value);
        }

        /// <summary>
        /// 目录页展示倍序
        /// </summary>
        public ObservableCollection<BoxInfo> CatalogueBoxInfo => _catalogueBoxInfo;
        /// <summary>
        /// 明细页展示排序
        /// </summary>
        public ObservableCollection<BoxInfo> DetailBoxInfo => _detailBoxInfo;

        public ObservableCollection<BoxInfo> BusinessBoxInfo => _businessBoxInfo;

        private BoxInfo _selectedCatalogueInfo;

        /// <summary>
        /// 目录页被选中的项
        /// </summary>
        public BoxInfo SelectedCatalogueInfo
        {
            get => _selectedCatalogueInfo;
            set => SetProperty(ref _selectedCatalogueInfo, value);
        }

        private BoxInfo _selectedDetailInfo;

        /// <summary>
        /// 明细页被选中的项目
        /// </summary>
        public BoxInfo SelectedDetailInfo
        {
            get => _selectedDetailInfo;
            set => SetProperty(ref _selectedDetailInfo, value);
        }

        public ObservableCollection<CalendarDateRange> BlackoutDates => _blackoutDates;

        private bool _isDataLoading;
        /// <summary>
        /// 是否正在加载数据
        /// </summary>
        public bool IsDataLoading
        {
            get => _isDataLoading;
            set => SetProperty(ref _isDataLoading, value);
        }
        private bool _isMenuOpen;
        /// <summary>
        /// 是否开启侧边栏
        ///  持仓明细侧边菜单项是否可见
        /// </summary>
        public bool IsMenuOpen
        {
            get => _isMenuOpen;
            set => SetProperty(ref _isMenuOpen, value);
        }
        /// <summary>
        /// Starts true, so summary display is selected before any user action.
        /// </summary>
        private bool _isSummaryChecked = true;

        /// <summary>
        /// 持仓明细侧边菜单汇总显示是否选中
        /// </summary>
        public bool IsSummaryChecked
        {
            get => _isSummaryChecked;
            set => SetProperty(ref _isSummaryChecked, value);
        }

        private bool _isClosedPositionChecked;

        /// <summary>
        /// 是否包含已经平仓持仓
        /// </summary>
        public bool IsClosedPositionChecked
        {
            get => _isClosedPositionChecked;
            set => SetProperty(ref _isClosedPositionChecked, value);
        }

        private string _filterString;

        /// <summary>
        /// 搜索框文本
        /// </summary>
        public string FilterString
        {
            get => _filterString;
            set
            {
                SetProperty(ref _filterString, value);
            }
        }

        private bool _showGroupPanel;

        /// <summary>
        /// 弹出分组面板
        /// </summary>
        public bool ShowGroupPanel
        {
            get
            {
                return _showGroupPanel;
            }
            set
            {
                SetProperty(ref _showGroupPanel, value);
            }
        }

        private bool _hideNextRemind;

        /// <summary>
        /// 下次不再提示
        /// </summary>
        public bool HideNextRemind
        {
            get => _hideNextRemind;
            set => SetProperty(ref _hideNextRemind, value);
        }

        private bool _isExpanded;

        /// <summary>
        /// 树节点展开时不活动快捷杠
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        private ListBoxItem _menuSelectedItem;

        /// <summary>
        /// 侧边菜单选中项
        /// </summary>
        public ListBoxItem MenuSelectedItem
        {
            get => _menuSelectedItem;
            set
            {
                SetProperty(ref _menuSelectedItem, value);
                if (value != null)
                {
                    // The menu code comes from the item's Tag; HandleOpenMenu runs only when a
                    // code was read, but the selection is cleared either way.
                    var menuCode = value?.Tag?.ToString();
                    if (!menuCode.IsNull())
                    {
                        HandleOpenMenu(menuCode);
                    }
                    // 异步清空选中项
                    Application.Current?.Dispatcher?.InvokeAsync(()=> {
                        // Setting null re-enters this setter, which then only stores null;
                        // clearing the selection lets the same item be picked again and reopen its
                        // menu.
                        MenuSelectedItem = null;
                    });
                }
            }
        }

        #endregion

        #region 重写基方法
        /// <summary>
        /// As an async void override, the exception rethrown in the catch goes to the UI
        /// synchronization context rather than to whoever raised OnLoaded.
        /// </summary>
        protected async override void OnLoaded()
        {
            // Loading runs only once per view model. A failed load leaves _contentLoaded false, so
            // the next OnLoaded retries it. FillTreeSource and CreateBoxInfo append and do not
            // clear, so a retry runs them only while the tree is still empty.
            if (_contentLoaded)
            {
                return;
            }
            IsDataLoading = true;
            try
            {
                // Awaited first, so that the raw data, tree root, templates and blackout dates
                // read below come after the service has initialised.
                await _service.EnsureInit();
                var data = _service.GetRawData();
                if (data.Count > 0)
                {
                    // The first entry becomes the end date and the last the start, so the raw data
                    // is taken to be ordered newest first; entries for days 10, 9 and 8 give start
                    // 8 and end 10. With no entries all three dates stay null.
                    var endDate = data.FirstOrDefault();
                    var startDate = data.LastOrDefault();
                    ViewStartDate = startDate.Key;
                    ViewEndDate = endDate.Key;
                    ViewDate = ViewEndDate;
                }
                if (TreeSource.Count == 0)
                {
                    FillTreeSource();
                    CreateBoxInfo();
                }
                // Must follow CreateBoxInfo, which sets the SelectedCatalogueInfo read here, and
                // the ViewDate assignment, since block values are read for ViewDate; with no
                // catalogue templates nothing is rendered.
                HandleTemplateChanged();
                // Blackout ranges go straight to the date picker control given to the constructor.
                _datePicker.BlackoutDates.UpdateEx<CalendarDateRange>(_service.GetBlackoutDates());
            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }
            finally
            {
                IsDataLoading = false;
            }
            _contentLoaded = true;
        }
        /// <summary>
        /// Appends one entry per template name in the order the ConcurrentDictionary enumerates,
        /// which is not VisibleIndex order; UpdateBox later rebuilds the lists sorted by
        /// VisibleIndex. The first entry becomes the selection, or null when a dictionary is empty.
        /// </summary>
        private void CreateBoxInfo()
        {
            ////加载目录格式
            foreach (var item in Catalogue)
            {
                CatalogueBoxInfo.Add(new BoxInfo { Name = item.Key });
            }
            SelectedCatalogueInfo = CatalogueBoxInfo.FirstOrDefault();
            //加载明细格式
            foreach (var item in Detail)
            {
                DetailBoxInfo.Add(new BoxInfo { Name = item.Key });
            }
            SelectedDetailInfo = DetailBoxInfo.FirstOrDefault();

        }

        protected override void OnUnLoaded()
        {
        }

        #endregion

        private void TreeSelectItemChange(PortfolioNode item)
        {
        }

        /// <summary>
        /// 处理目录布局命令
        /// </summary>
        private void HandleCatalogueLayout()
        {
            try
            {
                // Without a selection there is no template to edit, so the dialog is not opened.
                if (SelectedCatalogueInfo == null)
                {
                    return;
                }
                // The selected name reaches the layout dialog through the shared DataService and
                // is read back from it after the dialog closes, so the name used afterwards can
                // differ from the one sent or be null.
                _service.CatalogueLayoutData.TemplateName = SelectedCatalogueInfo.Name;
                var layoutControl = new LayoutGridControl();
                LayoutGridViewModel layoutVM = new LayoutGridViewModel(LoggerContext, _service, layoutControl.gridcontrol);
                var dialog = new LSWndBuilder().BuildWith(layoutControl, layoutVM);
                dialog.Owner = Window.GetWindow(_gridControl);
                // The size is fixed at 882 by 540, and the equal maxima stop the window from
                // growing past it.
                dialog.Width = 882;
                dialog.Height = 540;
                dialog.MaxWidth = 882;
                dialog.MaxHeight = 540;
                // Only when Exce returns true is the template list rebuilt with the returned name
                // selected.
                if (dialog.Exce())
                {
                    var templateName = _service.CatalogueLayoutData.TemplateName;
                    if (templateName == null)
                    {
                        return;
                    }
                    UpdateBox(PageType.Catalogue, templateName);
                }

            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }
        }

        private void HandleDetailLayout()
        {
            try
            {
                if (SelectedDetailInfo == null)
                {
                    return;
                }
                // Same flow as the catalogue layout, but through the detail LayoutData and a
                // dialog built by the other BuildWith overload.
                _service.LayoutData.TemplateName = SelectedDetailInfo.Name;
                var dialog = new LSWndBuilder().BuildWith(LoggerContext, _service);
                dialog.Owner = Window.GetWindow(_gridControl);
                if (dialog.Exce())
                {
                    var templateName = _service.LayoutData.TemplateName;
                    if (templateName == null)
                    {
                        return;
                    }
                    UpdateBox(PageType.Detail, templateName);
                }

            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }
        }
        private void HandleSaveClick(string templateName)
        {
            try
            {
                UpdateBox(PageType.Detail, templateName);
            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Definitions of the current detail columns keyed by header, each stored as a clone;
        /// ColumnInit rebuilds it, keeping the first field seen for a header and skipping later
        /// ones with the same header.
        /// </summary>
        private Dictionary<string, FieldDefinition> _columnDefs;

        /// <summary>
        /// Rebuilds the detail table from a template's field list. UpdateColumn first replaces the
        /// grid and table columns, then every raw row for ViewDate is copied field by field into a
        /// new table row. The service's definition for a field name takes precedence over the
        /// template's own, and fields absent from the raw table leave their cell empty. Expects raw
        /// data to exist for ViewDate.
        /// </summary>
        private void ColumnInit(ICollection<ITextInfo> collection)
        {
            try
            {
                _columnDefs.Clear();
                UpdateColumn(collection);
                var raw = GetPortfolioDetailDataSource();
                var detailTable = PortfolioDetailTable;
                // UpdateColumn has already cleared the columns, so clearing the rows leaves an
                // empty table that is refilled from scratch on each call.
                detailTable.Rows.Clear();
                //同步列
                foreach (DataRow item in raw.Rows)
                {
                    var row = detailTable.NewRow();
                    foreach (FieldDefinition field in collection)
                    {

                        var pDef = _service.GetOneField(field.FieldName);
                        if (pDef == null)
                        {
                            pDef = field;
                        }
                        if (!_columnDefs.TryGetValue(pDef.Header, out _))
                        {
                            _columnDefs.Add(pDef.Header, pDef.Clone());
                        }
                        // Decimal fields go through GetDecimalField, so the double-typed table
                        // column receives a parsed number instead of the raw string.
                        if (pDef.IsDecimal())
                        {
                            if (raw.Columns.Contains(pDef.FieldName))
                            {
                                row[pDef.FieldName] = GetDecimalField(pDef, item);
                            }
                        }
                        else
                        {
                            if (raw.Columns.Contains(pDef.FieldName))
                            {
                                var value = item[pDef.FieldName];
                                row[pDef.FieldName] = value;
                            }
                        }
                    }
                    detailTable.Rows.Add(row);
                }
                _gridControl.PopulateColumns();
            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Columns and summaries are cleared before BeginInit, and the additions are wrapped in
        /// BeginInit and EndInit. Afterwards the grid and PortfolioDetailTable hold columns in
        /// template order, and CreateColumn builds each grid column.
        /// </summary>
        private void UpdateColumn(ICollection<ITextInfo> collection)
        {
            _gridControl.Columns.Clear();
            _gridControl.TotalSummary.Clear();
            _gridControl.GroupSummary.Clear();
            _gridControl.BeginInit();
            var detailTable = PortfolioDetailTable;
            detailTable.Columns.Clear();
            foreach (FieldDefinition field in collection)
            {
                var pDef = _service.GetOneField(field.FieldName);    //Grid自定义列获取元数据的自定义表达式
                if (pDef == null)
                {
                    pDef = field;  //自定义的时候直接使用
                }
                _gridControl.Columns.Add(CreateColumn(pDef));
                if (!pDef.IsUnbound())
                {
                    // Unbound columns are computed by the grid from an expression, so they get a
                    // grid column but no backing table column. Decimal fields are stored as double,
                    // everything else as string.
                    detailTable.Columns.Add(new DataColumn(pDef.FieldName, pDef.IsDecimal() ? typeof(double) : typeof(string)));
                }
            }
            _gridControl.EndInit();
        }

        /// <summary>
        /// 添加汇总信息
        /// </summary>
        /// <param name="field"></param>
        /// <param name="summary"></param>
        private void AddSummaryColumn(FieldDefinition field, GridSummaryItemCollection summary)
        {
            // Sum summaries show two decimals only for the exact setting name N2Setting and four
            // for anything else; a total of 1234.5 shows as 1,234.50 or 1,234.5000, with group
            // separators following the current culture.
            GridSummaryItem item = new GridSummaryItem()
            {
                FieldName = field.FieldName,
                DisplayFormat = field.TextSetting == "N2Setting" ? "{0:N2}" : "{0:N4}",
                SummaryType = DevExpress.Data.SummaryItemType.Sum,
            };
            summary.Add(item);
        }

        /// <summary>
        /// 加载小数
        /// </summary>
        /// <param name="field"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private double GetDecimalField(FieldDefinition field, DataRow row)
        {
            // Yields 0 for non-decimal fields and whenever parsing fails: "12.5" gives 12.5, while
            // null, empty or "abc" leave TryParse's output at 0. Parsing uses the current culture,
            // and row.Field<string> expects the raw column to hold strings.
            double result = 0;
            if (field.IsDecimal())
            {
                double.TryParse(row.Field<string>(field.FieldName), out result);
            }
            return result;
        }

        private void HandleBlockSaveClick(string templateName)
        {
            try
            {
                UpdateBox(PageType.Catalogue, templateName);
            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }
        }

        private void ChangeCatalogueTemplate(ICollection<ITextInfo> collection)
        {
            try
            {
                // Builds one block per visible template entry, valued by the service for that
                // header and ViewDate, and replaces the catalogue with the whole list in one
                // UpdateEx call. A null ViewDate is passed on as DateTime.MinValue. The foreach
                // casts each entry to GridTextInfo, so any other ITextInfo type throws
                // InvalidCastException.
                var temp = new List<IDisplayBlock>();

                foreach (GridTextInfo item in collection)
                {
                    if (item.IsVisible == true)
                    {
                        IDisplayBlock display = new DisplayBlock();
                        display.BlockName = item.Header;
                        display.BlockValue = _service.GetBlockValue(display.BlockName, ViewDate.GetValueOrDefault());
                        temp.Add(display);
                    }
                }
                CatalogueCollection.UpdateEx(temp);
            }
            catch (Exception ex)
            {
                LoggerContext.Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Captures a grid column's header, field name, position and visibility as a template
        /// entry; a null header becomes an empty string.
        /// </summary>
        private GridTextInfo BuildGridText(GridColumn column, int index)
        {
            return new GridTextInfo()
            {
                Header = column.Header?.ToString() ?? string.Empty,
                FieldName = column.FieldName,
                No = index,
                IsVisible = column.Visible
            };
        }
        /// <summary>
        /// Header-only variant; FieldName stays unset.
        /// </summary>
        private GridTextInfo BuildGridText(string header, int index, bool visible)
        {
            return new GridTextInfo()
            {
                Header = header,
                No = index,
                IsVisible = visible
            };
        }

        /// <summary>
        /// 清仓点击
        /// </summary>
        private void HandleClosePosition()
        {
            // This handler only opens or closes the side menu and reads no other state.
            IsMenuOpen = !IsMenuOpen;
        }

        /// <summary>
        /// 主体穿透触发
        /// </summary>
        private void HandleSubjectJump()
        {
            // The editor receives the grid's view as a TableView, which is null if the view is of
            // another type.
            var dialog = new EditorEntranceWindow(_gridControl.View as TableView, LoggerContext);
            dialog.Owner = Window.GetWindow(_gridControl);
            var result = dialog.ShowDialog();
            if (result == true)
            {
                // Once the editor is accepted, custom column definitions are fetched from the
                // shared data service instance; a null or empty result adds nothing.
                var uTemplates = PortfolioPanoramaDataService.Instance.SelectCustomColumns();
                if (uTemplates == null || uTemplates.Count <= 0) { return; }
                uTemplates.ForEach(c =>
                {
                    // A definition whose UnBoundName already matches a grid column's FieldName is
                    // skipped, so accepting the editor repeatedly does not duplicate columns; the
                    // return only leaves the lambda for that item.
                    if (_gridControl.Columns.Any(d => d.FieldName == c.UnBoundName)) { return; }
                    _gridControl.Columns.Add(new GridColumn()
                    {
                        FieldName = c.UnBoundName,
                        UnboundType = DevExpress.Data.UnboundColumnType.String,
                        UnboundExpression = c.UnBoundExpression,
                        AllowUnboundExpressionEditor = true,
                    });
                });

            }
        }

        /// <summary>
        /// Wraps the service's root node under a synthetic top node, so the tree has a single top
        /// entry, then registers nodes for search and titles. It appends, so a second call would
        /// add a second top node; OnLoaded runs it only while the tree is empty.
        /// </summary>
        private void FillTreeSource()
        {
            var topItem = new PortfolioNode()
            {
                Header = "Portfolio",
                IsTopNode = true,
                Nodes = new ObservableCollection<PortfolioNode>()

            };
            topItem.Nodes.Add(_service.RootNode);
            TreeSource.Add(topItem);
            FindLeafNode(topItem.Nodes);

        }
        /// <summary>
        /// 获取所有树节点添加的搜索列表中
        /// </summary>
        /// <param name="nodes"></param>
        private void FindLeafNode(ICollection<PortfolioNode> nodes)
        {
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    // A node is registered when it has no children or is not a top node; only top
                    // nodes with children are descended into. If the service root is not marked as
                    // top, the root alone is registered and none of its children are.
                    if (node.Nodes == null || node.Nodes.Count <= 0 || !node.IsTopNode)
                    {
                        FieldDefinition def = new FieldDefinition();
                        def.Header = node.Header;
                        SearchProvider.AddItem(def);
                        AddTitles(node);
                    }
                    else
                    {
                        FindLeafNode(node.Nodes);
                    }
                }
            }
        }


        /// <summary>
        /// With no search text, every node in the subtree becomes visible. With text, top nodes
        /// stay visible and their children are filtered, while a non-top node is visible only if
        /// its header contains the text, ordinal and case-sensitive, and its descendants keep their
        /// previous visibility. The text "A1" shows "Fund A1" and hides "Fund B2"; an empty string
        /// matches every header.
        /// </summary>
        private void TreeFilter(PortfolioNode node)
        {
            if (SearchText == null)
            {
                node.IsVisible = true;
                LoopNode(node.Nodes);
            }
            else
            {
                if (!node.IsTopNode)
                {
                    node.IsVisible = node.Header.Contains(SearchText);
                }
                else
                {
                    LoopNode(node.Nodes);
                    node.IsVisible = true;
                }
            }
        }
        private void LoopNode(ICollection<PortfolioNode> nodes)
        {
            if (nodes != null)
            {
                foreach (var item in nodes)
                {
                    TreeFilter(item);
                }
            }
        }
        private void ShowNode()
        {
            foreach (var node in TreeSource)
            {
                TreeFilter(node);
            }
        }

        /// <summary>
        /// Returns the raw table stored for ViewDate, or null when ViewDate is unset or has no
        /// entry, because TryGetValue then leaves raw at its default.
        /// </summary>
        private DataTable GetPortfolioDetailDataSource()
        {
            var data = _service.GetRawData();
            if (ViewDate.HasValue)
            {
                var dateKey = ViewDate.Value;
                data.TryGetValue(dateKey, out var raw);
                return raw;
            }
            return null;
        }


        /// <summary>
        /// 切换目录所使用的布局格式
        /// </summary>
        private void HandleTemplateChanged()
        {
            // Looks up the selected catalogue template by name and re-renders the blocks; with no
            // selection or no matching name, the current blocks stay as they are.
            var template = SelectedCatalogueInfo;
            if (template != null)
            {
                var key = template.Name;
                if (Catalogue.TryGetValue(key, out TemplateInfo info))
                {
                    ChangeCatalogueTemplate(info.TextCollection);
                }
            }
        }

        /// <summary>
        /// 更新布局格式显示顺序
        /// </summary>
        /// <param name="type"></param>
        /// <param name="templateName"></param>
        private void UpdateBox(PageType type, string templateName)
        {
            // Rebuilds the template list as new BoxInfo objects sorted by VisibleIndex and selects
            // the one named templateName. With A, B and C at VisibleIndex 2, 0 and 1 and
            // templateName C, the list becomes B, C, A with C selected. When no name matches, the
            // previous selection object is assigned again, even though it is not an item of the
            // rebuilt list.
            var source = type == PageType.Catalogue ? Catalogue : Detail;
            var temp = new List<BoxInfo>(source.Count);
            var selectBoxInfo = type == PageType.Catalogue ? SelectedCatalogueInfo : SelectedDetailInfo;
            foreach (var item in source.OrderBy(o => o.Value.VisibleIndex))
            {
                var info = new BoxInfo { Name = item.Key };
                if (info.Name == templateName)
                {
                    selectBoxInfo = info;
                }
                temp.Add(info);
            }
            if (type == PageType.Catalogue)
            {
                CatalogueBoxInfo.UpdateEx(temp);
                SelectedCatalogueInfo = selectBoxInfo;
                return;
            }
            if (type == PageType.Detail)
            {
                DetailBoxInfo.UpdateEx(temp);
                SelectedDetailInfo = selectBoxInfo;
            }

        }

        /// <summary>
        /// 同步明细选中列
        /// </summary>
        private void HandleDetailChanged()
        {
            // Rebuilds the detail table from the selected detail template; with no selection or no
            // matching name, nothing happens.
            var template = SelectedDetailInfo;
            if (template != null)
            {
                var key = template.Name;
                if (Detail.TryGetValue(key, out TemplateInfo info))
                {
                    ColumnInit(info.TextCollection);
                }
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void HandleQuery()
        {
            // The loading flag is cleared in finally, so an exception from the rebuild still
            // resets it before propagating; the rebuild itself runs synchronously on the calling
            // thread.
            IsDataLoading = true;
            try
            {
                HandleDetailChanged();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IsDataLoading = false;
            }
        }

        /// <summary>
        /// 汇总
        /// </summary>
        private void HandleSummary()
        {
        }

        #region 组合构建
        private ObservableCollection<PortfolioNode> _treeSource;
        /// <summary>
        /// One DataService shared with the layout dialogs; its TemplateName properties carry the
        /// chosen template to the dialog and back.
        /// </summary>
        private readonly DataService _service;
        private readonly ObservableCollection<BoxInfo> _catalogueBoxInfo;
        private readonly ObservableCollection<BoxInfo> _detailBoxInfo;
        private readonly ObservableCollection<BoxInfo> _businessBoxInfo;
        private readonly ObservableCollection<CalendarDateRange> _blackoutDates;
        private readonly ZalrirenDatePicker _datePicker;
        private readonly SearchFieldProvider _searchProvider;
        private readonly ISourceProvider _boxinfoProvider;
        private readonly ICommand _treeItemChangedCmd;
        private readonly ICommand _catalogueLayoutCommand;
        private readonly ICommand _openPopupCmd;
        private readonly ICommand _detailLayoutCommand;
        private readonly ICommand _closedPositionCommand;
        private readonly ICommand _subjectJumpCommand;
        private readonly ICommand _catalogueTemplateChanged;
        private readonly ICommand _detailTemplateChanged;
        private readonly ICommand _queryCommand;
        private readonly ICommand _summaryCommand;
        private readonly ICommand _toggleTopNodeCommand;
        private readonly ICommand _startPortfolioCommand;
        private ObservableCollection<IDisplayBlock> _catalogueCollection;
        private readonly ObservableCollection<PortfolioDetail> _portfolioDetailCollection;
        /// <summary>
        /// Set only after a load completes without an exception; once it is true, OnLoaded returns
        /// immediately.
        /// </summary>
        private bool _contentLoaded;
        /// <summary>
        /// The view's grid, changed directly for columns, summaries and grouping, and used to find
        /// the owner window for dialogs.
        /// </summary>
        private readonly GridControl _gridControl;
        /// <summary>
        /// Headers of checked nodes, filled by FindLeafNode and ToggleTopNode through AddTitles and
        /// exposed as the same instance through Titles.
        /// </summary>
        private readonly List<string> _titles;
        #endregion

        #region 持仓明细

        /// <summary>
        /// UpdateColumn and ColumnInit change this one instance in place rather than assigning a
        /// new table, so no PropertyChanged is raised for the table when its contents change.
        /// </summary>
        private DataTable _datatable;
        private readonly ObservableCollection<DataRowView> _selectRowItems;

        /// <summary>
        /// 持仓明细数据源
        /// </summary>
        public DataTable PortfolioDetailTable
        {
            get => _datatable;
            set => SetProperty(ref _datatable, value);
        }

        /// <summary>
        /// Returns the DefaultView of whichever table is current and raises no change notification
        /// of its own.
        /// </summary>
        public DataView PortfolioDetailView => PortfolioDetailTable.DefaultView;

        /// <summary>
        /// 被选中的行item
        /// </summary>
        public ObservableCollection<DataRowView> SelectRowItems => _selectRowItems;

        #endregion



        #region 启动和弹窗
        private readonly Plugin _plugin;

        private IDataCenterContext _dataCenterContext;
        private IConfigurationProvider _configurationProvider;

        /// <summary>
        /// 启动投资组合
        /// </summary>
        private void HandleStartPortfolio()
        {
            IsExpanded = true;
            var items = new List<string>(SelectRowItems.Count);
            foreach (var item in SelectRowItems)
            {
                if (!item.Row.Table.Columns.Contains("债券代码"))
                {
                    return;
                }
                var code = item.Row.Field<string>("债券代码");
                if (!string.IsNullOrWhiteSpace(code))
                {
                    items.Add(code);
                }
            }

        }

        /// <summary>
        /// 弹出目录列表树
        /// </summary>
        private void HandleOpenGroupPanel()
        {
            // Each call flips the group panel and clears any grouping on the grid, whether the
            // panel is opening or closing. IsOpen is flipped as well unless HideNextRemind is set,
            // in which case it keeps its last value.
            ShowGroupPanel = !ShowGroupPanel;
            _gridControl.ClearGrouping();
            if (HideNextRemind)
            {
                return;
            }
            IsOpen = !IsOpen;
        }
        /// <summary>
        /// 打开菜单
        /// </summary>
        private void HandleOpenMenu(string menuCode)
        {
            // With no data center, global data or matching menu, the method ends here. A null
            // config passes a null base URL, and a null plugin skips the open; the task from
            // OpenPluginAsync is not awaited here.
            var menu = _dataCenterContext?.GlobalData?.GetMenu(menuCode);
            if (menu == null)
            {
                return;
            }
            var webConfig = GetWebApplicationConfig();
            var item = PluginItem.CreatePluginItem(menu, webConfig?.WebApplicationBaseUrl);
            _plugin?.OpenPluginAsync(item);

        }
        private WebApplicationConfig _webApplicationConfig;

        private WebApplicationConfig GetWebApplicationConfig()
        {
            // The config is fetched on first use and cached; a null result is not cached, so the
            // provider is asked again on the next call.
            if (_webApplicationConfig == null)
            {
                _webApplicationConfig = _configurationProvider.GetConfig<WebApplicationConfig>();
            }
            return _webApplicationConfig;
        }
        #endregion

        /// <summary>
        /// 清空菜单选中项
        /// </summary>
        private void ResetMenuSelectedItem()
        {
            MenuSelectedItem = null;
        }

        /// <summary>
        /// 树展开项
        /// </summary>
        /// <param name="node"></param>
        private void ToggleTopNode(PortfolioNode node)
        {
            // Pushes a node's checked state down its subtree: each child gets the parent's
            // IsChecked, with null counting as false, and is then processed itself. A non-top node
            // with an empty child list updates Titles from its own state, while nodes whose Nodes
            // is null never reach Titles. Checking a top node whose two children have empty lists
            // adds both headers.
            var children = node.Nodes;
            if (children != null)
            {
                if (children.Count == 0)
                {
                    if (node.IsTopNode) return;
                    AddTitles(node);
                }
                foreach (var p in children)
                {
                    p.IsChecked = node.IsChecked.GetValueOrDefault();
                    ToggleTopNode(p);
                }
            }
        }


        /// <summary>
        /// Adds the header when the node is checked and removes it otherwise. Add does not look for
        /// an existing entry, so a node processed twice while checked appears twice, and Remove
        /// drops only the first match.
        /// </summary>
        private void AddTitles(PortfolioNode node)
        {
            if (node.IsChecked == true)
            {
                _titles.Add(node.Header);
            }
            else
            {
                _titles.Remove(node.Header);
            }
            NotifyTitles();
        }
    }
}
