/*
 * Edits a grid layout template: the list of column entries, each with a header, a field name and a
 * visibility flag. On first load it copies the selected template's entries into GridTextCollection
 * and registers each one as a search field. The four move commands reorder the selected entry
 * through a strategy chosen by comparing the collection with the grid's visible rows. Save writes
 * the edited entries into the template dictionary shared through the DataService, and switching
 * templates pairs the new template's entries with the edited ones by position.
 */
using DevExpress.Xpf.Grid;
using Alnonex.Framework.Api;
using Alnonex.Framework.Utility;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Components;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Strings = ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings.zh_Hans.Resources;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    /// <summary>
    /// 组合概览布局模板VM
    /// </summary>
    public class LayoutGridViewModel : LayoutSettingViewModel
    {
        /// <summary>
        /// The grid is only read for its VisibleItems count, which decides the move strategy.
        /// </summary>
        private readonly GridControl _datagrid;
        private readonly ICommand _upCommand;
        private readonly ICommand _downCommand;
        private readonly ICommand _topCommand;
        private readonly ICommand _bottomCommand;

        private readonly Func<int, int, bool> _upMoveFunc;
        private readonly Func<int, int, bool> _downMoveFunc;

        private readonly CollectionViewSource _view;

        private ObservableCollection<GridTextInfo> _gridTextCollection;        
        private GridTextInfo _selectedField;
        private readonly SearchFieldProvider _searchProvider;

        /// <summary>
        /// The service supplies the stored template name and the shared template dictionary.
        /// </summary>
        protected DataService _service;

        protected override void OnLoaded()
        {
            if (_contentLoaded)
            {
                return;
            }

            // CreateCollections is called with the stored template name and the shared dictionary
            // before SelectedTemplate is read below.
            CreateCollections(_service.CatalogueLayoutData.TemplateName, Collection);

            var template = SelectedTemplate;
            if (template != null && template.TextCollection != null)
            {
                foreach (var x in template.TextCollection)
                {
                    // Each entry is added as a Clone() of the template's item rather than as the
                    // item itself.
                    GridTextCollection.Add((GridTextInfo)x.Clone());
                    //从GridTextCollection获取类型后，拼出FieldDefinition,填充到SearchProvider 的 SearchItems
                    FieldDefinition fd = new FieldDefinition();
                    fd.Header = x.Header;
                    fd.FieldName = x.FieldName;
                    SearchProvider.AddItem(fd);
                }
            }

            // The flag is set last, so any later call returns at once. Without it, a second load
            // would add every entry to GridTextCollection and the search provider again.
            _contentLoaded = true;
        }

        /// <summary>
        /// 增加集合
        /// </summary>
        /// <param name="newTemplateName"></param>
        protected override void AddToCollection(string newTemplateName)
        {
            GetOrAdd(newTemplateName, Collection);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        protected override bool Save()
        {

            // At most 9 entries may be visible. With 10 checked, the user gets a warning and
            // nothing is stored.
            if (GridTextCollection.Count(x => x.IsVisible == true) > 9)
            {
                ZalrirenMessageBox.Show(Strings.MaxIndicatorTip, Strings.Hint, Buttons.Ok, Images.Warning);
                return false;
            }

            // A template name not yet in the dictionary gets a new TemplateInfo built from the
            // edited entries. An existing name keeps its TemplateInfo object, whose entries are
            // refreshed in place by position.
            Collection.AddOrUpdate(SelectedTemplate.TemplateName,
                                   addKey => new TemplateInfo
                                   {
                                       TemplateName = addKey,
                                       TextCollection = BuildColection(GridTextCollection)
                                   },
                                   (key, updateValue) =>
                                   {
                                       Clone(GridTextCollection.ToList<ITextInfo>(), updateValue.TextCollection);
                                       return updateValue;
                                   });

            return true;
        }

        protected override void ProcessTemplateChanged()
        {
            // ToList builds a new list, but its elements are the same objects the grid shows, so
            // per-item changes reach the displayed rows.
            Clone(SelectedTemplate.TextCollection, GridTextCollection.ToList<ITextInfo>());
            SelectedField = null;
        }
        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void Clone(IList<ITextInfo> source, IList<ITextInfo> target)
        {
            // Items are paired by index, so target must hold at least as many items as source or
            // target[i] throws. Every item must be a GridTextInfo for the casts to succeed.
            for (var i = 0; i < source.Count; i++)
            {
                var targetItem = (GridTextInfo)target[i];
                var item = (GridTextInfo)source[i];
                targetItem.CloneTo(item);
            }
        }
        /// <summary>
        /// 上移一行
        /// </summary>
        private void UpRow()
        {
            // The second lambda turns the current index and row count into the target index: one
            // less here, 0 for top, and count - 1 for bottom.
            MoveStrategy.Move(_upMoveFunc, (moveindex, count) => --moveindex, SelectedField, GridTextCollection, GridTextViewCollection.View);
        }
        /// <summary>
        /// 下移一行
        /// </summary>
        private void DownRow()
        {
            MoveStrategy.Move(_downMoveFunc, (moveindex, count) => ++moveindex, SelectedField, GridTextCollection, GridTextViewCollection.View);
        }
        /// <summary>
        /// 置顶
        /// </summary>
        private void TopRow()
        {
            MoveStrategy.Move(_upMoveFunc, (_, _1) => 0, SelectedField, GridTextCollection, GridTextViewCollection.View);
        }
        /// <summary>
        /// 置底
        /// </summary>
        private void BottomRow()
        {
            // Bottom moves use the down guard. With 6 rows, the target index is 5.
            MoveStrategy.Move(_downMoveFunc, (_, count) => count - 1, SelectedField, GridTextCollection, GridTextViewCollection.View);
        }

        /// <summary>
        /// 表格布局模板VM 构造
        /// </summary>
        /// <param name="loggerContext"></param>
        /// <param name="service"></param>
        /// <param name="gridControl"></param>
        public LayoutGridViewModel(ILoggerContext loggerContext, IPortfolioService service, GridControl gridControl)
                                : base(loggerContext, service)
        {
            _datagrid = gridControl;
            // The cast needs the concrete DataService; any other IPortfolioService implementation
            // throws InvalidCastException here.
            _service = (DataService)service;
            _searchProvider = new SearchFieldProvider();

            _upCommand = new RelayCommand(UpRow);
            _downCommand = new RelayCommand(DownRow);
            _topCommand = new RelayCommand(TopRow);
            _bottomCommand = new RelayCommand(BottomRow);

            // Range guards passed to the move strategy. With 5 rows, the up guard is true at index
            // 0, where there is no row above, and at index 5 or more.
            _upMoveFunc = (moveindex, count) => moveindex < 1 || moveindex > count - 1;
            // With 5 rows, the down guard is true below 0 and at index 4 or more, where there is
            // no row below.
            _downMoveFunc = (moveindex, count) => moveindex < 0 || moveindex > count - 2;

            _gridTextCollection = new ObservableCollection<GridTextInfo>();
            // The view source wraps the collection created just above. The move commands pass its
            // View to the strategy together with that collection.
            _view = new CollectionViewSource { Source = GridTextCollection };
        }

        /// <summary>
        /// 列表布局集合
        /// </summary>
        public ObservableCollection<GridTextInfo> GridTextCollection
        {
            get => _gridTextCollection;
            set => SetProperty(ref _gridTextCollection, value);
        }
        /// <summary>
        /// 选择绑定对象
        /// </summary>
        public GridTextInfo SelectedField
        {
            get => _selectedField;
            set => SetProperty(ref _selectedField, value);
        }

        public CollectionViewSource GridTextViewCollection => _view;

        /// <summary>
        /// 向上移动命令
        /// </summary>
        public ICommand UpCommand => _upCommand;
        /// <summary>
        /// 向下移动命令
        /// </summary>
        public ICommand DownCommand => _downCommand;
        /// <summary>
        /// 置顶移动命令
        /// </summary>
        public ICommand TopCommand => _topCommand;
        /// <summary>
        /// 置底移动命令
        /// </summary>
        public ICommand BottomCommand => _bottomCommand;

        private IMove MoveStrategy
        {
            get
            {
                // A count that differs from the grid's visible rows means positions in the grid
                // and in the collection no longer match one to one, for instance when rows are
                // filtered out. That case uses GetDiff.
                if (GridTextCollection.Count != _datagrid.VisibleItems.Count)
                {
                    return MoveBuilder.GetDiff();
                }

                return MoveBuilder.GetDefault();
            }
        }
        
        /// <summary>
        /// This is the service's live dictionary, not a copy, so Save and AddToCollection change
        /// data that every other holder of CatalogueLayoutData sees.
        /// </summary>
        public ConcurrentDictionary<string, TemplateInfo> Collection => _service.CatalogueLayoutData.Collection;

        /// <summary>
        /// 筛选条件提供者
        /// </summary>
        public SearchFieldProvider SearchProvider => _searchProvider;

    }
}
