// Stand-in for the DevExpress WPF grid (not served here): the members this project calls, keeping
// columns, summaries, selection and rows as data. Rows are shown by a WPF DataGrid that the grid holds;
// summaries are kept but not shown, and unbound columns show their header only: DevExpress unbound
// expressions are not evaluated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Xpf.Editors.Settings;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public class TextEditSettings
    {
        /// <summary>A .NET format such as "N2".</summary>
        public string DisplayFormat { get; set; }
    }
}

namespace DevExpress.Mvvm
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// In this stub CanExecuteChanged keeps no handlers and CanExecute always returns true, so
        /// bound controls never change their enabled state; DevExpress's DelegateCommand can take a
        /// canExecute function and raises CanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute((T)parameter);
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute) : base(_ => execute())
        {
        }
    }
}

namespace DevExpress.Xpf.Grid
{
    public class GridColumn : DependencyObject
    {
        public string FieldName { get; set; }

        public object Header { get; set; }

        public bool Visible { get; set; } = true;

        public UnboundColumnType UnboundType { get; set; }

        public string UnboundExpression { get; set; }

        /// <summary>
        /// This stub only stores this flag; in DevExpress it lets users open the expression editor
        /// from the column's menu.
        /// </summary>
        public bool AllowUnboundExpressionEditor { get; set; }

        public TextEditSettings EditSettings { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn> { }

    public class GridSummaryItem
    {
        public string FieldName { get; set; }

        public string DisplayFormat { get; set; }

        public SummaryItemType SummaryType { get; set; }
    }

    public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem> { }

    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(GridControl),
                new PropertyMetadata((d, e) => ((GridControl)d).ShowItems()));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(GridControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(GridControl));

        private readonly DataGrid _table = new DataGrid { CanUserAddRows = false, CanUserDeleteRows = false };

        private TableView _view;

        public GridControl()
        {
            Content = _table;
            _table.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });
            _table.SelectionChanged += (sender, args) =>
            {
                if (SelectedItems == null) { return; }
                SelectedItems.Clear();
                foreach (var item in _table.SelectedItems) { SelectedItems.Add(item); }
            };
            Columns.CollectionChanged += (sender, args) => ShowColumns();
        }

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public GridSummaryItemCollection TotalSummary { get; } = new GridSummaryItemCollection();

        public GridSummaryItemCollection GroupSummary { get; } = new GridSummaryItemCollection();

        /// <summary>The view; it takes the grid's data context.</summary>
        public TableView View
        {
            get => _view;
            set
            {
                if (_view != null)
                {
                    RemoveLogicalChild(_view);
                }
                _view = value;
                AddLogicalChild(value);
                value.Grid = this;
            }
        }

        /// <summary>The rows the items source shows now (after a view's filter).</summary>
        public IList VisibleItems => (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>Adds a column for each field of the rows that has none yet.</summary>
        public void PopulateColumns()
        {
            var fields = ItemsSource is ITypedList typed ? typed.GetItemProperties(null)
                : VisibleItems.Count > 0 ? TypeDescriptor.GetProperties(VisibleItems[0]) : PropertyDescriptorCollection.Empty;
            foreach (PropertyDescriptor field in fields)
            {
                if (!Columns.Any(x => x.FieldName == field.Name))
                {
                    Columns.Add(new GridColumn { FieldName = field.Name, Header = field.DisplayName });
                }
            }
        }

        private void ShowItems()
        {
            _table.ItemsSource = ItemsSource as IEnumerable;
            ShowColumns();
        }

        /// <summary>One table column per visible grid column; with none, the table makes them from the rows.</summary>
        private void ShowColumns()
        {
            _table.AutoGenerateColumns = false;
            _table.Columns.Clear();
            var fields = ((IItemProperties)_table.Items).ItemProperties;
            foreach (var column in Columns.Where(x => x.Visible))
            {
                var header = column.Header ?? column.FieldName;
                var type = fields?.FirstOrDefault(x => x.Name == column.FieldName)?.PropertyType;
                if (!string.IsNullOrEmpty(column.UnboundExpression))
                {
                    _table.Columns.Add(new DataGridTextColumn { Header = header, IsReadOnly = true });
                }
                else if (type == typeof(bool) || type == typeof(bool?))
                {
                    var box = new FrameworkElementFactory(typeof(CheckBox));
                    box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(column.FieldName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    _table.Columns.Add(new DataGridTemplateColumn { Header = header, CellTemplate = new DataTemplate { VisualTree = box } });
                }
                else
                {
                    var binding = new Binding(column.FieldName) { Mode = BindingMode.OneWay, StringFormat = column.EditSettings?.DisplayFormat };
                    // Text cells are read-only in this stub, while DevExpress grid cells can be
                    // edited unless editing is turned off.
                    _table.Columns.Add(new DataGridTextColumn { Header = header, Binding = binding, IsReadOnly = true });
                }
            }
            _table.AutoGenerateColumns = Columns.Count == 0;
        }

        /// <summary>This stand-in keeps no grouping, so there is none to clear.</summary>
        public void ClearGrouping()
        {
        }
    }

    public class TableView : FrameworkElement
    {
        public static readonly DependencyProperty ShowGroupPanelProperty =
            DependencyProperty.Register(nameof(ShowGroupPanel), typeof(bool), typeof(TableView));

        public static readonly DependencyProperty ShowTotalSummaryProperty =
            DependencyProperty.Register(nameof(ShowTotalSummary), typeof(bool), typeof(TableView));

        /// <summary>
        /// Both flags are only stored here; this stub shows neither a group panel nor a summary
        /// row, which DevExpress's TableView shows when they are true.
        /// </summary>
        public bool ShowGroupPanel { get => (bool)GetValue(ShowGroupPanelProperty); set => SetValue(ShowGroupPanelProperty, value); }

        public bool ShowTotalSummary { get => (bool)GetValue(ShowTotalSummaryProperty); set => SetValue(ShowTotalSummaryProperty, value); }

        public GridControl Grid { get; internal set; }

        /// <summary>A small dialog that edits the column's expression; OK writes it back.</summary>
        public void ShowUnboundExpressionEditor(GridColumn column)
        {
            var text = new TextBox { Text = column.UnboundExpression, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 120 };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = column.FieldName });
            panel.Children.Add(text);
            panel.Children.Add(ok);
            var dialog = new Window { Title = "Expression Editor", Content = panel, Width = 420, SizeToContent = SizeToContent.Height, Owner = Grid == null ? null : Window.GetWindow(Grid) };
            ok.Click += (sender, args) => dialog.DialogResult = true;
            if (dialog.ShowDialog() == true)
            {
                column.UnboundExpression = text.Text;
            }
        }
    }
}
